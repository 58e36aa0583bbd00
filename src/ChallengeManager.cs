/*
 * Tracks which challenges the player and the player's team have earned, and decides when to save
 * them. Gameplay code calls the Check methods at stage ends, gate crossings, tour-objective checks
 * and bike upgrades. Each Check method turns race data into a series of AchieveChallenge calls.
 * AchieveChallenge marks every matching challenge achieved, queues a notification and raises
 * SaveNextUpdate. Update later sees that flag and, once no stage is running or the stage has
 * finished, checks the challenge-completion meta challenges and saves the player. Cumulative
 * counts kept in the static ChallengesAdditionalData fields let repeated results unlock the "N
 * times" tiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Single shared instance reached through Singleton&lt;ChallengeManager&gt;.Instance; most checks
/// call through that instance rather than this, so they only behave as expected when this object is
/// the registered instance.
/// </summary>
public class ChallengeManager : Singleton<ChallengeManager>
{
	/// <summary>
	/// Every challenge definition with its achieved state, filled by Load; AchieveChallenge and the
	/// completion checks dereference it, so Load must run before any of them.
	/// </summary>
	public List<Challenge> ChallengesList;

	/// <summary>
	/// Guards Load so the challenge data is read from DataLoader only once per instance.
	/// </summary>
	private bool IsLoaded;

	/// <summary>
	/// Dirty flag raised by AchieveChallenge and cleared by Update after saving, so a burst of
	/// achievements during a stage leads to one save.
	/// </summary>
	private bool SaveNextUpdate;

	/// <summary>
	/// Value of Time.realtimeSinceStartup at the last save done by Update; this class writes it but
	/// never reads it.
	/// </summary>
	public float LastTimeChallengesSaved;

	/// <summary>
	/// Set once the bronze-tier completion challenge has been awarded, so
	/// CheckChallengesRelatedToChallenges stops rescanning the bronze teams.
	/// </summary>
	public bool COMPLETE_ALL_BRONZE_CHALLENGES_ACHIEVED;

	public bool COMPLETE_ALL_SILVER_CHALLENGES_ACHIEVED;

	public bool COMPLETE_ALL_GOLD_CHALLENGES_ACHIEVED;

	/// <summary>
	/// Same latch for the overall completion challenge, which is driven by player challenges rather
	/// than team ones.
	/// </summary>
	public bool COMPLETE_ALL_CHALLENGES_ACHIEVED;

	/// <summary>
	/// Protected so only the Singleton base and subclasses can construct the instance.
	/// </summary>
	protected ChallengeManager()
	{
	}

	/// <summary>
	/// Deferred save. Nothing happens until an achievement raised SaveNextUpdate. Then the save
	/// waits for a moment with no gameplay controller or a finished stage, so saving never lands
	/// mid-race.
	/// </summary>
	private void Update()
	{
		if (!SaveNextUpdate)
		{
			return;
		}
		// A null GameplayController covers menus and other screens outside a race; EtapeFinished
		// covers the end-of-stage screen.
		if (GameplayController.Instance == null || GameplayController.Instance.EtapeFinished)
		{
			// Runs before SavePlayer so that completion challenges earned here are written in the
			// same save. Any SaveNextUpdate they raise is then cleared by the next line instead of
			// causing a second save.
			CheckChallengesRelatedToChallenges();
			DataSaver.SavePlayer(false);
			// Cleared only after the save call, so achievements made while the stage is still
			// running keep the flag up until the stage finishes.
			SaveNextUpdate = false;
			LastTimeChallengesSaved = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// Loads the challenge list first and then the achieved state and the additional counters. The
	/// later two loads presumably fill data tied to the list, so this order should be kept.
	/// </summary>
	public void Load()
	{
		if (!IsLoaded)
		{
			// The flag is set before loading, so a second call returns at once even if the first
			// load did not complete.
			IsLoaded = true;
			ChallengesList = DataLoader.LoadChallenges();
			DataLoader.LoadAchievedChallenges();
			DataLoader.LoadChallengesAdditionalData();
		}
	}

	/// <summary>
	/// Awards every challenge whose ChallengeType equals type, since several entries may share one
	/// type. Player challenges are tracked under the key -1 and need no assignment. They are also
	/// reported to SocialManager. Team challenges are keyed by the player's team id, count only
	/// when assigned to that team, and are not reported. Already achieved entries are skipped, so
	/// repeated calls are cheap and produce no duplicate notifications.
	/// </summary>
	public void AchieveChallenge(ChallengeType type)
	{
		// FindAll returns an empty list when nothing matches, so an unknown type does nothing.
		List<Challenge> matchingChallenges = ChallengesList.FindAll((Challenge c) => c.ChallengeType == type);
		{
			foreach (Challenge item in matchingChallenges)
			{
				// Player challenges use -1 as their owner key for IsAchieved and Achieve; team
				// challenges use the team id further down.
				if (item.IsPlayerChallenge)
				{
					if (!item.IsAchieved(-1))
					{
						item.Achieve(-1);
						SaveNextUpdate = true;
						Singleton<NotificationManager>.Instance.QueueChallengeNotification(item);
						// Only player challenges reach the social reporting call; team challenge
						// achievements stay in-game.
						Singleton<SocialManager>.Instance.ReportAchievement(item.ChallengeType);
						continue;
					}
					continue;
				}
				// Read each iteration from the current player's team, so changing team changes
				// which team challenges can be earned.
				int teamId = Singleton<GameDataManager>.Instance.Player.Team.TeamId;
				// A team challenge counts only when it is assigned to the player's team and not
				// yet achieved for that team. An unassigned challenge is silently ignored.
				if (item.IsAssigned(teamId) && !item.IsAchieved(teamId))
				{
					item.Achieve(teamId);
					SaveNextUpdate = true;
					Singleton<NotificationManager>.Instance.QueueChallengeNotification(item);
				}
			}
		}
	}

	/// <summary>
	/// Clears the achieved state of every challenge. It does not raise SaveNextUpdate and leaves
	/// the four COMPLETE_ALL flags and the ChallengesAdditionalData counters untouched.
	/// </summary>
	public void ResetChallenges()
	{
		foreach (Challenge challenge in ChallengesList)
		{
			challenge.Reset();
		}
	}

	/// <summary>
	/// Live check during a stage for the virtual yellow jersey challenge. It applies only in a
	/// normal race on a tour stage after the first, excluding tutorials, time-trial modes and
	/// time-trial stages.
	/// </summary>
	public void CheckChallengesRelatedToCyclist(Cyclist cyclist)
	{
		// The cheap mode and stage checks come first, so IsVirtualYellowJersey is only evaluated
		// when the stage qualifies.
		if (!GameplayController.Instance.IsTutorial && !GameplayController.Instance.IsTimeTrial && 
		    GameplayController.Instance.Map.EtapeData.EtapeTourId > 1 && 
		    GameplayController.Instance.Map.EtapeData.Type != EtapeType.ETAPE_TIME_TRIAL && 
		    Singleton<StatisticsHelper>.Instance.IsVirtualYellowJersey(cyclist))
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.BE_VIRTUAL_YELLOW_JERSEY);
		}
	}

	/// <summary>
	/// Evaluates the per-cyclist results of a finished stage. All index arguments are zero-based
	/// ranks, with 0 meaning first. The whole-team caller maps "not ranked" to int.MaxValue, which
	/// fails every threshold. It covers jersey leads and their margins over the runner-up, and
	/// jersey-holding streaks kept on cyclistData. It also handles stage placings by finish type
	/// with cumulative counters, and the first-stage, last-stage, national, environment and
	/// end-of-tour combinations. It is called once per teammate, so one stage can add to a counter
	/// several times.
	/// </summary>
	public void CheckChallengesRelatedToFinishingStage(CyclistData cyclistData, int yellowIndex, int polkaIndex, int greenIndex, int whiteIndex, int stageIndex)
	{
		// Leading the yellow ranking after a stage also satisfies the virtual yellow challenge, so
		// both are awarded together.
		if (yellowIndex == 0)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.BE_VIRTUAL_YELLOW_JERSEY);
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.OBTAIN_YELLOW_JERSEY);
			// Sorting by TotalTime ascending and taking index 1 gives the runner-up, which assumes
			// this cyclist is the one at index 0. It needs at least two entries in
			// CyclistDataList.
			CyclistData secondYellow = (from cd in Singleton<GameDataManager>.Instance.CyclistDataList
				orderby cd.TotalTime
				select cd).ToList()[1];
			// The four margin checks are independent, not else-if, so a large gap awards every
			// smaller tier too. For example, a runner-up at 1000 and this cyclist at 690 gives a
			// gap of 310, which passes 300, 180, 60 and 30. A gap exactly equal to a threshold
			// also counts, because the test is <=.
			if (cyclistData.TotalTime <= secondYellow.TotalTime - 300f)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_YELLOW_RANKING_WITH_MORE_THAN_5_MIN_ADVANCE);
			}
			if (cyclistData.TotalTime <= secondYellow.TotalTime - 30f)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_YELLOW_RANKING_WITH_MORE_THAN_30_SEC_ADVANCE);
			}
			if (cyclistData.TotalTime <= secondYellow.TotalTime - 60f)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_YELLOW_RANKING_WITH_MORE_THAN_1_MIN_ADVANCE);
			}
			if (cyclistData.TotalTime <= secondYellow.TotalTime - 180f)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_YELLOW_RANKING_WITH_MORE_THAN_3_MIN_ADVANCE);
			}
			// On the final normal stage the same time gaps also award the
			// finish-the-tour-with-an-advance tiers, again cumulatively from largest to smallest.
			if (GameplayController.Instance.Map.EtapeData.EtapeTourId == Singleton<GameDataManager>.Instance.GetNumberOfNormalEtapes())
			{
				if (cyclistData.TotalTime <= secondYellow.TotalTime - 300f)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_MORE_THAN_5_MIN_ADVANCE);
				}
				if (cyclistData.TotalTime <= secondYellow.TotalTime - 180f)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_MORE_THAN_3_MIN_ADVANCE);
				}
				if (cyclistData.TotalTime <= secondYellow.TotalTime - 60f)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_MORE_THAN_1_MIN_ADVANCE);
				}
				if (cyclistData.TotalTime <= secondYellow.TotalTime - 30f)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_MORE_THAN_30_SEC_ADVANCE);
				}
			}
		}
		// A polka lead requires more than zero points, so a ranking where everyone is on zero does
		// not award the jersey.
		if (polkaIndex == 0 && cyclistData.PolkaPoints > 0)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.OBTAIN_POLKA_JERSEY);
			// Runner-up in polka points is the second entry when sorted by points descending. Ties
			// with this cyclist give a margin of 0, which passes none of the tiers.
			CyclistData secondPolka = (from cd in Singleton<GameDataManager>.Instance.CyclistDataList
				orderby cd.PolkaPoints descending
				select cd).ToList()[1];
			// Point margins stack like the time ones. For example, 40 points against a runner-up's
			// 12 gives a lead of 28, which passes 5, 10 and 25 but not 50 or 75.
			if (cyclistData.PolkaPoints >= secondPolka.PolkaPoints + 5)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_POLKA_RANKING_WITH_MORE_THAN_5_POINTS_ADVANCE);
			}
			if (cyclistData.PolkaPoints >= secondPolka.PolkaPoints + 10)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_POLKA_RANKING_WITH_MORE_THAN_10_POINTS_ADVANCE);
			}
			if (cyclistData.PolkaPoints >= secondPolka.PolkaPoints + 25)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_POLKA_RANKING_WITH_MORE_THAN_25_POINTS_ADVANCE);
			}
			if (cyclistData.PolkaPoints >= secondPolka.PolkaPoints + 50)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_POLKA_RANKING_WITH_MORE_THAN_50_POINTS_ADVANCE);
			}
			if (cyclistData.PolkaPoints >= secondPolka.PolkaPoints + 75)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_POLKA_RANKING_WITH_MORE_THAN_75_POINTS_ADVANCE);
			}
		}
		// Green follows the polka pattern, with a points-above-zero guard and the runner-up found
		// by points descending, but uses larger margins.
		if (greenIndex == 0 && cyclistData.GreenPoints > 0)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.OBTAIN_GREEN_JERSEY);
			CyclistData secondGreen = (from cd in Singleton<GameDataManager>.Instance.CyclistDataList
				orderby cd.GreenPoints descending
				select cd).ToList()[1];
			// Example: 180 points against 95 is a lead of 85, so the 50 and 65 tiers are awarded
			// but not 90, 100 or 125.
			if (cyclistData.GreenPoints >= secondGreen.GreenPoints + 50)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_GREEN_RANKING_WITH_MORE_THAN_50_POINTS_ADVANCE);
			}
			if (cyclistData.GreenPoints >= secondGreen.GreenPoints + 65)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_GREEN_RANKING_WITH_MORE_THAN_65_POINTS_ADVANCE);
			}
			if (cyclistData.GreenPoints >= secondGreen.GreenPoints + 90)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_GREEN_RANKING_WITH_MORE_THAN_90_POINTS_ADVANCE);
			}
			if (cyclistData.GreenPoints >= secondGreen.GreenPoints + 100)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_GREEN_RANKING_WITH_MORE_THAN_100_POINTS_ADVANCE);
			}
			if (cyclistData.GreenPoints >= secondGreen.GreenPoints + 125)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_GREEN_RANKING_WITH_MORE_THAN_125_POINTS_ADVANCE);
			}
		}
		// Unlike polka and green, the white jersey has no points guard; leading the white ranking
		// is enough.
		if (whiteIndex == 0)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.OBTAIN_WHITE_JERSEY);
			// The white runner-up is taken only from cyclists aged 25 or under. At least two such
			// cyclists must exist for the [1] index to succeed.
			List<CyclistData> youngCyclists = Singleton<GameDataManager>.Instance.CyclistDataList.Where((CyclistData cd) => cd.Age <= 25).ToList();
			CyclistData secondWhite = (from cd in youngCyclists
				orderby cd.TotalTime
				select cd).ToList()[1];
			// Same cumulative time tiers as yellow, measured against the second-fastest young
			// rider.
			if (cyclistData.TotalTime <= secondWhite.TotalTime - 300f)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_WHITE_RANKING_WITH_MORE_THAN_5_MIN_ADVANCE);
			}
			if (cyclistData.TotalTime <= secondWhite.TotalTime - 30f)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_WHITE_RANKING_WITH_MORE_THAN_30_SEC_ADVANCE);
			}
			if (cyclistData.TotalTime <= secondWhite.TotalTime - 60f)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_WHITE_RANKING_WITH_MORE_THAN_1_MIN_ADVANCE);
			}
			if (cyclistData.TotalTime <= secondWhite.TotalTime - 180f)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.LEAD_WHITE_RANKING_WITH_MORE_THAN_3_MIN_ADVANCE);
			}
		}
		// Streak counters stored on cyclistData count consecutive stages ending in the lead. They
		// grow by one while the jersey is held and drop to 0 as soon as it is lost, so they must
		// be updated before the defend checks below.
		cyclistData.StagesCountThatHadYellowJersey = ((yellowIndex == 0) ? (cyclistData.StagesCountThatHadYellowJersey + 1) : 0);
		// The polka and green streaks use the same points-above-zero guard as the lead checks, so
		// a zero-point "lead" breaks the streak.
		cyclistData.StagesCountThatHadPolkaJersey = ((polkaIndex == 0 && cyclistData.PolkaPoints > 0) ? (cyclistData.StagesCountThatHadPolkaJersey + 1) : 0);
		cyclistData.StagesCountThatHadGreenJersey = ((greenIndex == 0 && cyclistData.GreenPoints > 0) ? (cyclistData.StagesCountThatHadGreenJersey + 1) : 0);
		// The white streak advances for any cyclist leading the white ranking regardless of age;
		// the age filter is applied only when awarding.
		cyclistData.StagesCountThatHadWhiteJersey = ((whiteIndex == 0) ? (cyclistData.StagesCountThatHadWhiteJersey + 1) : 0);
		// Holding the jersey on N stages in a row counts as defending it N-1 times. So a counter
		// of 2 awards the 1-stage tier, and 11 awards the 10-stage tier. For example, a counter
		// going 1, 2, 3, 4 across four stages awards the 1-, 2- and 3-stage tiers on the second,
		// third and fourth stage respectively.
		if (cyclistData.StagesCountThatHadYellowJersey >= 2)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_YELLOW_JERSEY_1_STAGE);
		}
		if (cyclistData.StagesCountThatHadYellowJersey >= 3)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_YELLOW_JERSEY_2_STAGE);
		}
		if (cyclistData.StagesCountThatHadYellowJersey >= 4)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_YELLOW_JERSEY_3_STAGE);
		}
		if (cyclistData.StagesCountThatHadYellowJersey >= 6)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_YELLOW_JERSEY_5_STAGE);
		}
		if (cyclistData.StagesCountThatHadYellowJersey >= 11)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_YELLOW_JERSEY_10_STAGE);
		}
		if (cyclistData.StagesCountThatHadPolkaJersey >= 2)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_POLKA_JERSEY_1_STAGE);
		}
		if (cyclistData.StagesCountThatHadPolkaJersey >= 3)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_POLKA_JERSEY_2_STAGE);
		}
		if (cyclistData.StagesCountThatHadPolkaJersey >= 4)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_POLKA_JERSEY_3_STAGE);
		}
		if (cyclistData.StagesCountThatHadPolkaJersey >= 6)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_POLKA_JERSEY_5_STAGE);
		}
		if (cyclistData.StagesCountThatHadPolkaJersey >= 11)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_POLKA_JERSEY_10_STAGE);
		}
		if (cyclistData.StagesCountThatHadGreenJersey >= 2)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_GREEN_JERSEY_1_STAGE);
		}
		if (cyclistData.StagesCountThatHadGreenJersey >= 3)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_GREEN_JERSEY_2_STAGE);
		}
		if (cyclistData.StagesCountThatHadGreenJersey >= 4)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_GREEN_JERSEY_3_STAGE);
		}
		if (cyclistData.StagesCountThatHadGreenJersey >= 6)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_GREEN_JERSEY_5_STAGE);
		}
		if (cyclistData.StagesCountThatHadGreenJersey >= 11)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_GREEN_JERSEY_10_STAGE);
		}
		// White defend tiers are awarded only to riders aged 25 or under, even though the counter
		// above is kept for everyone.
		if (cyclistData.Age <= 25)
		{
			if (cyclistData.StagesCountThatHadWhiteJersey >= 2)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_WHITE_JERSEY_1_STAGE);
			}
			if (cyclistData.StagesCountThatHadWhiteJersey >= 3)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_WHITE_JERSEY_2_STAGE);
			}
			if (cyclistData.StagesCountThatHadWhiteJersey >= 4)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_WHITE_JERSEY_3_STAGE);
			}
			if (cyclistData.StagesCountThatHadWhiteJersey >= 6)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_WHITE_JERSEY_5_STAGE);
			}
			if (cyclistData.StagesCountThatHadWhiteJersey >= 11)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.DEFEND_WHITE_JERSEY_10_STAGE);
			}
		}
		// Flat-finish placing tiers. A better rank satisfies every looser bound, so a win
		// increments all four FINISH_n counters once. For example, stageIndex 2 advances the
		// top-3, top-10 and top-15 counters but not the win counter.
		if (GameplayController.Instance.Map.EtapeData.FinishType == EtapeFinishType.ETAPE_FINISH_FLAT)
		{
			// <= 0 rather than == 0 keeps the same shape as the other bounds; valid ranks are
			// never negative here.
			if (stageIndex <= 0)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_FINAL_SPRINT_FLAT_STAGE);
				// ChallengesAdditionalData holds cumulative counts across stages. Each increment
				// is checked right away against the 3, 5 and 10 thresholds, so crossing a
				// threshold awards it in the same call.
				ChallengesAdditionalData.FINISH_1_FINAL_SPRINT_FLAT_STAGE++;
				if (ChallengesAdditionalData.FINISH_1_FINAL_SPRINT_FLAT_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_FINAL_SPRINT_FLAT_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_1_FINAL_SPRINT_FLAT_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_FINAL_SPRINT_FLAT_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_1_FINAL_SPRINT_FLAT_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_FINAL_SPRINT_FLAT_STAGE_10_TIMES);
				}
			}
			// Top-3 bound, since ranks are zero-based: indices 0, 1 and 2 are the first three
			// places.
			if (stageIndex <= 2)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_FINAL_SPRINT_FLAT_STAGE);
				ChallengesAdditionalData.FINISH_3_FINAL_SPRINT_FLAT_STAGE++;
				if (ChallengesAdditionalData.FINISH_3_FINAL_SPRINT_FLAT_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_FINAL_SPRINT_FLAT_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_3_FINAL_SPRINT_FLAT_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_FINAL_SPRINT_FLAT_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_3_FINAL_SPRINT_FLAT_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_FINAL_SPRINT_FLAT_STAGE_10_TIMES);
				}
			}
			// Top-10 bound (indices 0 to 9). A non-finisher mapped to int.MaxValue fails this and
			// every other bound.
			if (stageIndex <= 9)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_FINAL_SPRINT_FLAT_STAGE);
				ChallengesAdditionalData.FINISH_10_FINAL_SPRINT_FLAT_STAGE++;
				if (ChallengesAdditionalData.FINISH_10_FINAL_SPRINT_FLAT_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_FINAL_SPRINT_FLAT_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_10_FINAL_SPRINT_FLAT_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_FINAL_SPRINT_FLAT_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_10_FINAL_SPRINT_FLAT_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_FINAL_SPRINT_FLAT_STAGE_10_TIMES);
				}
			}
			// Top-15 bound (indices 0 to 14), the loosest placing tier.
			if (stageIndex <= 14)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_FINAL_SPRINT_FLAT_STAGE);
				ChallengesAdditionalData.FINISH_15_FINAL_SPRINT_FLAT_STAGE++;
				if (ChallengesAdditionalData.FINISH_15_FINAL_SPRINT_FLAT_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_FINAL_SPRINT_FLAT_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_15_FINAL_SPRINT_FLAT_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_FINAL_SPRINT_FLAT_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_15_FINAL_SPRINT_FLAT_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_FINAL_SPRINT_FLAT_STAGE_10_TIMES);
				}
			}
		}
		// High-mountain finishes mirror the flat block exactly, with their own MOUNTAIN counters.
		if (GameplayController.Instance.Map.EtapeData.FinishType == EtapeFinishType.ETAPE_FINISH_HIGH_MOUNTAIN)
		{
			if (stageIndex <= 0)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_FINAL_SPRINT_MOUNTAIN_STAGE);
				ChallengesAdditionalData.FINISH_1_FINAL_SPRINT_MOUNTAIN_STAGE++;
				if (ChallengesAdditionalData.FINISH_1_FINAL_SPRINT_MOUNTAIN_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_FINAL_SPRINT_MOUNTAIN_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_1_FINAL_SPRINT_MOUNTAIN_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_FINAL_SPRINT_MOUNTAIN_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_1_FINAL_SPRINT_MOUNTAIN_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_FINAL_SPRINT_MOUNTAIN_STAGE_10_TIMES);
				}
			}
			if (stageIndex <= 2)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_FINAL_SPRINT_MOUNTAIN_STAGE);
				ChallengesAdditionalData.FINISH_3_FINAL_SPRINT_MOUNTAIN_STAGE++;
				if (ChallengesAdditionalData.FINISH_3_FINAL_SPRINT_MOUNTAIN_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_FINAL_SPRINT_MOUNTAIN_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_3_FINAL_SPRINT_MOUNTAIN_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_FINAL_SPRINT_MOUNTAIN_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_3_FINAL_SPRINT_MOUNTAIN_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_FINAL_SPRINT_MOUNTAIN_STAGE_10_TIMES);
				}
			}
			if (stageIndex <= 9)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_FINAL_SPRINT_MOUNTAIN_STAGE);
				ChallengesAdditionalData.FINISH_10_FINAL_SPRINT_MOUNTAIN_STAGE++;
				if (ChallengesAdditionalData.FINISH_10_FINAL_SPRINT_MOUNTAIN_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_FINAL_SPRINT_MOUNTAIN_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_10_FINAL_SPRINT_MOUNTAIN_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_FINAL_SPRINT_MOUNTAIN_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_10_FINAL_SPRINT_MOUNTAIN_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_FINAL_SPRINT_MOUNTAIN_STAGE_10_TIMES);
				}
			}
			if (stageIndex <= 14)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_FINAL_SPRINT_MOUNTAIN_STAGE);
				ChallengesAdditionalData.FINISH_15_FINAL_SPRINT_MOUNTAIN_STAGE++;
				if (ChallengesAdditionalData.FINISH_15_FINAL_SPRINT_MOUNTAIN_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_FINAL_SPRINT_MOUNTAIN_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_15_FINAL_SPRINT_MOUNTAIN_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_FINAL_SPRINT_MOUNTAIN_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_15_FINAL_SPRINT_MOUNTAIN_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_FINAL_SPRINT_MOUNTAIN_STAGE_10_TIMES);
				}
			}
		}
		// Medium-mountain finishes map to the BUMPY challenge types and counters. The three
		// finish-type blocks are separate ifs, but a stage has only one FinishType, so at most one
		// block runs.
		if (GameplayController.Instance.Map.EtapeData.FinishType == EtapeFinishType.ETAPE_FINISH_MEDIUM_MOUNTAIN)
		{
			if (stageIndex <= 0)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_FINAL_SPRINT_BUMPY_STAGE);
				ChallengesAdditionalData.FINISH_1_FINAL_SPRINT_BUMPY_STAGE++;
				if (ChallengesAdditionalData.FINISH_1_FINAL_SPRINT_BUMPY_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_FINAL_SPRINT_BUMPY_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_1_FINAL_SPRINT_BUMPY_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_FINAL_SPRINT_BUMPY_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_1_FINAL_SPRINT_BUMPY_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_FINAL_SPRINT_BUMPY_STAGE_10_TIMES);
				}
			}
			if (stageIndex <= 2)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_FINAL_SPRINT_BUMPY_STAGE);
				ChallengesAdditionalData.FINISH_3_FINAL_SPRINT_BUMPY_STAGE++;
				if (ChallengesAdditionalData.FINISH_3_FINAL_SPRINT_BUMPY_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_FINAL_SPRINT_BUMPY_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_3_FINAL_SPRINT_BUMPY_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_FINAL_SPRINT_BUMPY_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_3_FINAL_SPRINT_BUMPY_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_FINAL_SPRINT_BUMPY_STAGE_10_TIMES);
				}
			}
			if (stageIndex <= 9)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_FINAL_SPRINT_BUMPY_STAGE);
				ChallengesAdditionalData.FINISH_10_FINAL_SPRINT_BUMPY_STAGE++;
				if (ChallengesAdditionalData.FINISH_10_FINAL_SPRINT_BUMPY_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_FINAL_SPRINT_BUMPY_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_10_FINAL_SPRINT_BUMPY_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_FINAL_SPRINT_BUMPY_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_10_FINAL_SPRINT_BUMPY_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_FINAL_SPRINT_BUMPY_STAGE_10_TIMES);
				}
			}
			if (stageIndex <= 14)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_FINAL_SPRINT_BUMPY_STAGE);
				ChallengesAdditionalData.FINISH_15_FINAL_SPRINT_BUMPY_STAGE++;
				if (ChallengesAdditionalData.FINISH_15_FINAL_SPRINT_BUMPY_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_FINAL_SPRINT_BUMPY_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_15_FINAL_SPRINT_BUMPY_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_FINAL_SPRINT_BUMPY_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_15_FINAL_SPRINT_BUMPY_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_FINAL_SPRINT_BUMPY_STAGE_10_TIMES);
				}
			}
		}
		// First tour stage placings. These are one-off challenges with no counters, and the bounds
		// stack the same way.
		if (GameplayController.Instance.Map.EtapeData.EtapeTourId == 1)
		{
			if (stageIndex <= 0)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FIRST_ON_FIRST_STAGE);
			}
			if (stageIndex <= 2)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_ON_FIRST_STAGE);
			}
			if (stageIndex <= 9)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_ON_FIRST_STAGE);
			}
			if (stageIndex <= 14)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_ON_FIRST_STAGE);
			}
		}
		// A stage win with a rider whose nationality matches the stage's country. Both the rider
		// and the stage location must match.
		if (stageIndex == 0 && cyclistData.Nationality == Nationality.GREAT_BRITAIN && GameplayController.Instance.Map.EtapeData.Country == Nationality.GREAT_BRITAIN)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.WIN_ETAPE_IN_ENGLANG_WITH_ENGLISH_RIDER);
		}
		if (stageIndex == 0 && cyclistData.Nationality == Nationality.BELGIUM && GameplayController.Instance.Map.EtapeData.Country == Nationality.BELGIUM)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.WIN_ETAPE_IN_BELGIUM_WITH_BELGIUM_RIDER);
		}
		// Stages whose EnvironmentType equals 6 have their own placing tiers, stacking like the
		// others.
		if (GameplayController.Instance.Map.EtapeData.EnvironmentType == 6)
		{
			if (stageIndex <= 0)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.WIN_BRICK_ROAD_STAGE);
			}
			if (stageIndex <= 2)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_BRICK_ROAD_STAGE);
			}
			if (stageIndex <= 9)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_BRICK_ROAD_STAGE);
			}
			if (stageIndex <= 14)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_BRICK_ROAD_STAGE);
			}
		}
		// End-of-tour block. It runs when the current stage's tour id equals the number of normal
		// stages, which treats that stage as the last.
		if (GameplayController.Instance.Map.EtapeData.EtapeTourId == Singleton<GameDataManager>.Instance.GetNumberOfNormalEtapes())
		{
			if (stageIndex <= 0)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FIRST_ON_LAST_STATE);
			}
			if (stageIndex <= 2)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_ON_LAST_STAGE);
			}
			if (stageIndex <= 9)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_ON_LAST_STAGE);
			}
			if (stageIndex <= 14)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_ON_LAST_STAGE);
			}
			// Leader-only tiers on the overall rankings. Each ranking's bounds stack, so finishing
			// the tour in yellow also satisfies top 3, top 5 and top 10.
			if (cyclistData.IsLeader)
			{
				if (yellowIndex <= 0)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_LEADER_HAVING_YELLOW);
				}
				if (yellowIndex <= 2)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_LEADER_BEING_TOP3_YELLOW);
				}
				if (yellowIndex <= 4)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_LEADER_BEING_TOP5_YELLOW);
				}
				if (yellowIndex <= 9)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_LEADER_BEING_TOP10_YELLOW);
				}
				// The polka and green tiers again require points above zero, so an unranked
				// zero-point leader gets none of them.
				if (polkaIndex <= 0 && cyclistData.PolkaPoints > 0)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_LEADER_HAVING_POLKA);
				}
				if (polkaIndex <= 2 && cyclistData.PolkaPoints > 0)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_LEADER_BEING_TOP3_POLKA);
				}
				if (polkaIndex <= 4 && cyclistData.PolkaPoints > 0)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_LEADER_BEING_TOP5_POLKA);
				}
				if (polkaIndex <= 9 && cyclistData.PolkaPoints > 0)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_LEADER_BEING_TOP10_POLKA);
				}
				if (greenIndex <= 0 && cyclistData.GreenPoints > 0)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_LEADER_HAVING_GREEN);
				}
				if (greenIndex <= 2 && cyclistData.GreenPoints > 0)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_LEADER_BEING_TOP3_GREEN);
				}
				if (greenIndex <= 4 && cyclistData.GreenPoints > 0)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_LEADER_BEING_TOP5_GREEN);
				}
				if (greenIndex <= 9 && cyclistData.GreenPoints > 0)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_LEADER_BEING_TOP10_GREEN);
				}
			}
			// Tiers for a teammate aged 25 or under on the final white ranking. Unlike the leader
			// tiers, these apply to any teammate.
			if (cyclistData.Age <= 25)
			{
				// Needs both the white win and an age of exactly 25. A 24-year-old white winner
				// gets the other white tiers but not this one.
				if (whiteIndex <= 0 && cyclistData.Age == 25)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.WIN_WHITE_JERSEY_WITH_RIDER_EXACTLY_25_YEARS_OLD);
				}
				if (whiteIndex <= 0)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_TEAMMATE_HAVING_WHITE);
				}
				if (whiteIndex <= 2)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_TEAMMATE_BEING_TOP3_WHITE);
				}
				if (whiteIndex <= 4)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_TEAMMATE_BEING_TOP5_WHITE);
				}
				if (whiteIndex <= 9)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_TOUR_WITH_TEAMMATE_BEING_TOP10_WHITE);
				}
			}
			// The yellow winner must not be the team's designated leader for this one.
			if (!cyclistData.IsLeader && yellowIndex == 0)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.WIN_YELLOW_WITH_NOT_LEADER);
			}
			// Category is read from the player's team, not from the cyclist, so any yellow winner
			// in a silver team qualifies.
			if (yellowIndex == 0 && Singleton<GameDataManager>.Instance.Player.Team.Category == LeagueCategory.SILVER)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.WIN_TOUR_WITH_SILVER_TEAM);
			}
			// Any top-3 place in any of the four rankings counts for a bronze team. Unlike the
			// leader tiers, there is no points guard on polka or green here.
			if (Singleton<GameDataManager>.Instance.Player.Team.Category == LeagueCategory.BRONZE && (yellowIndex < 3 || greenIndex < 3 || polkaIndex < 3 || whiteIndex < 3))
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.GET_ANY_PODIUM_WITH_BRONZE_TEAM);
			}
			// Overall yellow win with a French rider, independent of the team's nationality.
			if (yellowIndex == 0 && cyclistData.Nationality == Nationality.FRANCE)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.WIN_TOUR_WITH_FRENCH_RIDER);
			}
		}
	}

	/// <summary>
	/// Stage-end pass over every cyclist of the player's team. It gathers each one's stage rank and
	/// jersey ranks, runs the per-cyclist checks and accumulates team-wide counts. The team
	/// challenges are decided after the loop. It reads from GameplayController and
	/// StatisticsHelper, so it must run while the finished stage's data is still live.
	/// </summary>
	public void CheckChallengesRelatedToFinishingStageForWholeTeam(GameplayControllerHandlerGeneric handler)
	{
		// Starts true and is AND-ed per cyclist, so a single teammate below the energy threshold
		// fails the whole team.
		bool allHaveEnergy = true;
		int top3Count = 0;
		int top5Count = 0;
		int jerseyTop3Count = 0;
		// Stage ranks of all teammates, sorted after the loop to look for neighbours in the
		// finishing order.
		List<int> stageRanks = new List<int>();
		// The best jersey indices start at int.MaxValue so that the first real rank replaces them.
		// A team with no ranked cyclists keeps MaxValue and fails the top-3 check.
		int bestYellowIndex = int.MaxValue;
		int bestGreenIndex = int.MaxValue;
		int bestPolkaIndex = int.MaxValue;
		foreach (CyclistData cyclistsData in Singleton<GameDataManager>.Instance.Player.Team.CyclistsDataList)
		{
			// The stage rank is the cyclist's position in GameplayController.Cyclists. IndexOf
			// gives -1 when the cyclist is not in that list.
			int stageIndex = GameplayController.Instance.Cyclists.IndexOf(GameplayController.Instance.GetCyclistById(cyclistsData.CyclistId));
			// A negative result becomes int.MaxValue, so an unranked cyclist compares as worse
			// than every real rank in all the < and <= tests. The same mapping is applied to each
			// jersey index below.
			stageIndex = ((stageIndex >= 0) ? stageIndex : int.MaxValue);
			// GetCyclistById is looked up again for each ranking; the same cyclist object is
			// passed to every StatisticsHelper call.
			int yellowIndex = Singleton<StatisticsHelper>.Instance.GetYellowIndex(GameplayController.Instance.GetCyclistById(cyclistsData.CyclistId));
			yellowIndex = ((yellowIndex >= 0) ? yellowIndex : int.MaxValue);
			int polkaIndex = Singleton<StatisticsHelper>.Instance.GetPolkaIndex(GameplayController.Instance.GetCyclistById(cyclistsData.CyclistId));
			polkaIndex = ((polkaIndex >= 0) ? polkaIndex : int.MaxValue);
			int greenIndex = Singleton<StatisticsHelper>.Instance.GetGreenIndex(GameplayController.Instance.GetCyclistById(cyclistsData.CyclistId));
			greenIndex = ((greenIndex >= 0) ? greenIndex : int.MaxValue);
			int whiteIndex = Singleton<StatisticsHelper>.Instance.GetWhiteIndex(GameplayController.Instance.GetCyclistById(cyclistsData.CyclistId));
			whiteIndex = ((whiteIndex >= 0) ? whiteIndex : int.MaxValue);
			// Compares raw Energy with 8000. Equal counts as enough.
			allHaveEnergy = allHaveEnergy && cyclistsData.Energy >= 8000f;
			top3Count += ((stageIndex < 3) ? 1 : 0);
			top5Count += ((stageIndex < 5) ? 1 : 0);
			// Adds at most one per cyclist even when they are top 3 in several rankings, so the
			// later >= 2 test needs two different teammates. Polka and green need points above
			// zero to count.
			jerseyTop3Count += ((yellowIndex < 3 || (polkaIndex < 3 && cyclistsData.PolkaPoints > 0) || (greenIndex < 3 && cyclistsData.GreenPoints > 0) || whiteIndex < 3) ? 1 : 0);
			stageRanks.Add(stageIndex);
			// Keeps the minimum index across teammates. The three best values may belong to
			// different cyclists.
			bestYellowIndex = ((bestYellowIndex > yellowIndex) ? yellowIndex : bestYellowIndex);
			bestGreenIndex = ((bestGreenIndex > greenIndex) ? greenIndex : bestGreenIndex);
			bestPolkaIndex = ((bestPolkaIndex > polkaIndex) ? polkaIndex : bestPolkaIndex);
			// Per-cyclist checks run inside the loop. Counters in ChallengesAdditionalData can
			// therefore rise once per qualifying teammate in a single stage.
			Singleton<ChallengeManager>.Instance.CheckChallengesRelatedToFinishingStage(cyclistsData, yellowIndex, polkaIndex, greenIndex, whiteIndex, stageIndex);
			// The team-ranking check sits inside the loop, so it repeats for every teammate.
			// AchieveChallenge skips challenges already achieved, so the repeats change nothing.
			if (GameplayController.Instance.Map.EtapeData.EtapeTourId == Singleton<GameDataManager>.Instance.GetNumberOfNormalEtapes())
			{
				// The best team is the first after sorting all teams by TotalTime ascending; the
				// dictionary must not be empty.
				TeamData bestTeam = (from team in Singleton<GameDataManager>.Instance.TeamDataDictionary.Values
					orderby team.TotalTime()
					select team).ToList()[0];
				if (Singleton<GameDataManager>.Instance.Player.Team.TeamId == bestTeam.TeamId && Singleton<GameDataManager>.Instance.Player.Team.Nationality == Nationality.FRANCE)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.WIN_TOUR_TEAM_RANKING_WITH_FRENCH_TEAM);
				}
			}
		}
		// Awarded only if every teammate met the energy threshold; an empty team would also pass,
		// since the flag starts true.
		if (allHaveEnergy)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_STAGE_WITH_ALL_TEAM_80_PERCENT_ENERGY);
		}
		if (top3Count >= 2)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_STAGE_TWO_TEAMMATES_TOP3_ON_ARRIVAL);
		}
		if (top5Count >= 3)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_STAGE_THREE_TEAMMATES_TOP5_ON_ARRIVAL);
		}
		if (jerseyTop3Count >= 2)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.AFTER_A_STAGE_TWO_TEAMMATES_TOP3_OF_ANY_JERSEY);
		}
		// After sorting, ranks that are adjacent in the finishing order sit next to each other.
		// Unranked MaxValue entries collect at the end, where they differ from each other by 0 and
		// never count as consecutive.
		stageRanks.Sort();
		// Reads indices 0 to 4, so the team must have at least five cyclists. Any adjacent pair
		// one place apart qualifies. For example, [3, 4, 9, 12, 20] passes through 3 and 4.
		if (Mathf.Abs(stageRanks[0] - stageRanks[1]) == 1 || Mathf.Abs(stageRanks[1] - stageRanks[2]) == 1 || Mathf.Abs(stageRanks[2] - stageRanks[3]) == 1 || Mathf.Abs(stageRanks[3] - stageRanks[4]) == 1)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.MAKE_YOUR_TEAMMATES_FINISH_STAGE_IN_2_CONSECUTIVE_POSITIONS);
		}
		// Requires all four gaps to be exactly 1, so five teammates in an unbroken run. For
		// example, [5, 6, 7, 8, 9] passes but [5, 6, 7, 8, 10] does not.
		if (Mathf.Abs(stageRanks[0] - stageRanks[1]) == 1 && Mathf.Abs(stageRanks[1] - stageRanks[2]) == 1 && Mathf.Abs(stageRanks[2] - stageRanks[3]) == 1 && Mathf.Abs(stageRanks[3] - stageRanks[4]) == 1)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.MAKE_YOUR_TEAMMATES_FINISH_STAGE_IN_5_CONSECUTIVE_POSITIONS);
		}
		// Needs a teammate in the top 3 of each of yellow, green and polka, though not necessarily
		// the same teammate.
		if (bestYellowIndex < 3 && bestGreenIndex < 3 && bestPolkaIndex < 3)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.AFTER_A_STAGE_TEAMMATE_TOP3_OF_YELLOW_GREEN_AND_POLKA);
		}
	}

	/// <summary>
	/// Runs when a player cyclist crosses a gate. rank is the zero-based crossing position and
	/// aquiredPolkaPoints is what this cyclist earned there. It handles a category-2 climb team
	/// challenge, the finish-line slow-pace and Spanish summit challenges, and cumulative
	/// intermediate-sprint placing tiers by finish type.
	/// </summary>
	public void CheckChallengesRelatedToGate(CyclistPlayer cyclist, EtapeGateData gateData, int rank, int aquiredPolkaPoints)
	{
		// Counts teammates other than this cyclist who also scored on this gate.
		int teammatesWithPoints = 0;
		// Counting only happens on a GATE_TYPE_POLKA_2 gate and only when this cyclist scored, so
		// this cyclist is already one of the scorers.
		if (gateData.Type == EtapeGateType.GATE_TYPE_POLKA_2 && aquiredPolkaPoints > 0)
		{
			foreach (CyclistData cyclistsData in cyclist.data.TeamData.CyclistsDataList)
			{
				// The position in gateData.Ranking is zero-based, so +1 makes it the one-based
				// place passed to PolkaPointForGate. Teammates absent from the ranking are skipped
				// by the Contains check.
				teammatesWithPoints += ((cyclistsData.CyclistId != cyclist.data.CyclistId && gateData.Ranking.Contains(cyclistsData.CyclistId) && Singleton<StatisticsHelper>.Instance.PolkaPointForGate(gateData.EtapeData, gateData, gateData.Ranking.IndexOf(cyclistsData.CyclistId) + 1) > 0) ? 1 : 0);
			}
		}
		// Two scoring teammates plus this cyclist make three riders from one team taking points.
		if (teammatesWithPoints >= 2)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.CROSS_GATE_CAT2_THREE_TEAMMATES_TAKES_POINTS);
		}
		// rank 0 at the finish line. The condition compares this cyclist's slow pace time, plus 5,
		// against the flat-road time for that action.
		if (rank == 0 && (gateData.IsFinishLine || gateData.Type == EtapeGateType.GATE_TYPE_FINISH_LINE) && cyclist.PossibleActions[(int)CyclistActionType.SLOW_PACE].ActionTime + 5f > Singleton<GameDataManager>.Instance.ActionDataArray[(int)CyclistActionType.SLOW_PACE].GetActionTime(MapRoadType.FLAT, cyclist.data))
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_STAGE_WITH_JUST_SLOWED_PACED_CYCLIST);
		}
		// Applies only on tour stage 17, at the first polka gate in the map's list, when crossed
		// first by a Spanish rider. PolkaGates must hold at least one entry whenever the stage id
		// matches.
		if (GameplayController.Instance.Map.EtapeData.EtapeTourId == 17 && GameplayController.Instance.Map.PolkaGates[0].Data == gateData && rank == 0 && cyclist.data.Nationality == Nationality.SPAIN)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.PASS_AS_1ST_SUMMIT_IN_PYRENEAN_WITH_SPANISH_RIDER);
		}
		// Intermediate-sprint tiers use their own ChallengesAdditionalData counters, separate from
		// the stage-finish ones. They stack by rank the same way: a first place advances all four
		// counters.
		if (gateData.Type == EtapeGateType.GATE_TYPE_INTERMEDIATE_SPRINT)
		{
			if (GameplayController.Instance.Map.EtapeData.FinishType == EtapeFinishType.ETAPE_FINISH_FLAT)
			{
				// Example: with the flat win counter at 4, another sprint win makes it 5 and
				// awards both the 3-times and 5-times tiers in this call.
				if (rank <= 0)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_ON_INTERMEDIARY_SPRINT_FLAT_STAGE);
					// Incremented before the threshold checks, so the call that reaches 3, 5 or 10
					// awards that tier at once.
					ChallengesAdditionalData.FINISH_1_ON_INTERMEDIARY_SPRINT_FLAT_STAGE++;
					if (ChallengesAdditionalData.FINISH_1_ON_INTERMEDIARY_SPRINT_FLAT_STAGE >= 3)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_ON_INTERMEDIARY_SPRINT_FLAT_STAGE_3_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_1_ON_INTERMEDIARY_SPRINT_FLAT_STAGE >= 5)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_ON_INTERMEDIARY_SPRINT_FLAT_STAGE_5_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_1_ON_INTERMEDIARY_SPRINT_FLAT_STAGE >= 10)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_ON_INTERMEDIARY_SPRINT_FLAT_STAGE_10_TIMES);
					}
				}
				if (rank <= 2)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_ON_INTERMEDIARY_SPRINT_FLAT_STAGE);
					ChallengesAdditionalData.FINISH_3_ON_INTERMEDIARY_SPRINT_FLAT_STAGE++;
					if (ChallengesAdditionalData.FINISH_3_ON_INTERMEDIARY_SPRINT_FLAT_STAGE >= 3)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_ON_INTERMEDIARY_SPRINT_FLAT_STAGE_3_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_3_ON_INTERMEDIARY_SPRINT_FLAT_STAGE >= 5)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_ON_INTERMEDIARY_SPRINT_FLAT_STAGE_5_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_3_ON_INTERMEDIARY_SPRINT_FLAT_STAGE >= 10)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_ON_INTERMEDIARY_SPRINT_FLAT_STAGE_10_TIMES);
					}
				}
				if (rank <= 9)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_ON_INTERMEDIARY_SPRINT_FLAT_STAGE);
					ChallengesAdditionalData.FINISH_10_ON_INTERMEDIARY_SPRINT_FLAT_STAGE++;
					if (ChallengesAdditionalData.FINISH_10_ON_INTERMEDIARY_SPRINT_FLAT_STAGE >= 3)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_ON_INTERMEDIARY_SPRINT_FLAT_STAGE_3_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_10_ON_INTERMEDIARY_SPRINT_FLAT_STAGE >= 5)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_ON_INTERMEDIARY_SPRINT_FLAT_STAGE_5_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_10_ON_INTERMEDIARY_SPRINT_FLAT_STAGE >= 10)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_ON_INTERMEDIARY_SPRINT_FLAT_STAGE_10_TIMES);
					}
				}
				if (rank <= 14)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_ON_INTERMEDIARY_SPRINT_FLAT_STAGE);
					ChallengesAdditionalData.FINISH_15_ON_INTERMEDIARY_SPRINT_FLAT_STAGE++;
					if (ChallengesAdditionalData.FINISH_15_ON_INTERMEDIARY_SPRINT_FLAT_STAGE >= 3)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_ON_INTERMEDIARY_SPRINT_FLAT_STAGE_3_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_15_ON_INTERMEDIARY_SPRINT_FLAT_STAGE >= 5)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_ON_INTERMEDIARY_SPRINT_FLAT_STAGE_5_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_15_ON_INTERMEDIARY_SPRINT_FLAT_STAGE >= 10)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_ON_INTERMEDIARY_SPRINT_FLAT_STAGE_10_TIMES);
					}
				}
			}
			// The high-mountain sprint block mirrors the flat one with MOUNTAIN counters.
			if (GameplayController.Instance.Map.EtapeData.FinishType == EtapeFinishType.ETAPE_FINISH_HIGH_MOUNTAIN)
			{
				if (rank <= 0)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE);
					ChallengesAdditionalData.FINISH_1_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE++;
					if (ChallengesAdditionalData.FINISH_1_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE >= 3)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE_3_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_1_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE >= 5)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE_5_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_1_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE >= 10)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE_10_TIMES);
					}
				}
				if (rank <= 2)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE);
					ChallengesAdditionalData.FINISH_3_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE++;
					if (ChallengesAdditionalData.FINISH_3_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE >= 3)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE_3_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_3_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE >= 5)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE_5_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_3_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE >= 10)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE_10_TIMES);
					}
				}
				if (rank <= 9)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE);
					ChallengesAdditionalData.FINISH_10_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE++;
					if (ChallengesAdditionalData.FINISH_10_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE >= 3)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE_3_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_10_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE >= 5)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE_5_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_10_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE >= 10)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE_10_TIMES);
					}
				}
				if (rank <= 14)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE);
					ChallengesAdditionalData.FINISH_15_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE++;
					if (ChallengesAdditionalData.FINISH_15_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE >= 3)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE_3_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_15_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE >= 5)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE_5_TIMES);
					}
					if (ChallengesAdditionalData.FINISH_15_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE >= 10)
					{
						Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_ON_INTERMEDIARY_SPRINT_MOUNTAIN_STAGE_10_TIMES);
					}
				}
			}
			// Early return for any finish type other than medium mountain. It is the last block,
			// so returning skips nothing else.
			if (GameplayController.Instance.Map.EtapeData.FinishType != EtapeFinishType.ETAPE_FINISH_MEDIUM_MOUNTAIN)
			{
				return;
			}
			// Medium-mountain sprints use the BUMPY counters and challenge types, with the same
			// stacking.
			if (rank <= 0)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE);
				ChallengesAdditionalData.FINISH_1_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE++;
				if (ChallengesAdditionalData.FINISH_1_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_1_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_1_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_1_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE_10_TIMES);
				}
			}
			if (rank <= 2)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE);
				ChallengesAdditionalData.FINISH_3_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE++;
				if (ChallengesAdditionalData.FINISH_3_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_3_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_3_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_3_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE_10_TIMES);
				}
			}
			if (rank <= 9)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE);
				ChallengesAdditionalData.FINISH_10_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE++;
				if (ChallengesAdditionalData.FINISH_10_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_10_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_10_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_10_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE_10_TIMES);
				}
			}
			if (rank <= 14)
			{
				Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE);
				ChallengesAdditionalData.FINISH_15_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE++;
				if (ChallengesAdditionalData.FINISH_15_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE >= 3)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE_3_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_15_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE >= 5)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE_5_TIMES);
				}
				if (ChallengesAdditionalData.FINISH_15_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE >= 10)
				{
					Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FINISH_15_ON_INTERMEDIARY_SPRINT_BUMPY_STAGE_10_TIMES);
				}
			}
		}
	}

	/// <summary>
	/// Meta challenges for completing challenge sets. For each league tier it collects the tier's
	/// team ids that still have an assigned, unachieved team challenge. When none remain, the tier
	/// challenge is awarded and its flag latched so later calls skip the scan. Update calls it just
	/// before saving.
	/// </summary>
	public void CheckChallengesRelatedToChallenges()
	{
		// An empty TeamsBronze list yields a count of 0, so the tier is awarded immediately. The
		// select is an identity projection; only the count of teams with open challenges matters.
		if (!COMPLETE_ALL_BRONZE_CHALLENGES_ACHIEVED && (from teamId in Singleton<GameDataManager>.Instance.TeamsBronze.FindAll((int teamId) => ChallengesList.FindAll((Challenge c) => !c.IsPlayerChallenge && c.IsAssigned(teamId) && !c.IsAchieved(teamId)).Count > 0)
			select teamId).Count() == 0)
		{
			// AchieveChallenge also queues the notification and raises SaveNextUpdate like any
			// other achievement.
			AchieveChallenge(ChallengeType.COMPLETE_ALL_BRONZE_CHALLENGES);
			// Latched after awarding. Even if AchieveChallenge found no matching challenge to
			// award, the scan does not run again while the flag stays true.
			COMPLETE_ALL_BRONZE_CHALLENGES_ACHIEVED = true;
		}
		if (!COMPLETE_ALL_SILVER_CHALLENGES_ACHIEVED && (from teamId in Singleton<GameDataManager>.Instance.TeamsSilver.FindAll((int teamId) => ChallengesList.FindAll((Challenge c) => !c.IsPlayerChallenge && c.IsAssigned(teamId) && !c.IsAchieved(teamId)).Count > 0)
			select teamId).Count() == 0)
		{
			AchieveChallenge(ChallengeType.COMPLETE_ALL_SILVER_CHALLENGES);
			COMPLETE_ALL_SILVER_CHALLENGES_ACHIEVED = true;
		}
		if (!COMPLETE_ALL_GOLD_CHALLENGES_ACHIEVED && (from teamId in Singleton<GameDataManager>.Instance.TeamsGold.FindAll((int teamId) => ChallengesList.FindAll((Challenge c) => !c.IsPlayerChallenge && c.IsAssigned(teamId) && !c.IsAchieved(teamId)).Count > 0)
			select teamId).Count() == 0)
		{
			AchieveChallenge(ChallengeType.COMPLETE_ALL_GOLD_CHALLENGES);
			COMPLETE_ALL_GOLD_CHALLENGES_ACHIEVED = true;
		}
		// Counts player challenges not yet achieved under the -1 key. The test passes while at
		// most one remains open, so the overall challenge can be awarded while that single
		// challenge is still outstanding.
		if (!COMPLETE_ALL_CHALLENGES_ACHIEVED && (from c in ChallengesList
			where c.IsPlayerChallenge && !c.IsAchieved(-1)
			select c).Count() <= 1)
		{
			AchieveChallenge(ChallengeType.COMPLETE_ALL_CHALLENGES);
			COMPLETE_ALL_CHALLENGES_ACHIEVED = true;
		}
	}

	/// <summary>
	/// Awards the tour-objective challenges from the Achieved flags. It needs at least five
	/// objectives and reads indices 0 to 4. Index 0 alone triggers the MAIN challenge and index 1
	/// alone the SECONDARY one. Indices 2 to 4 appear only in combinations, and the checks are
	/// independent, so one call can award several.
	/// </summary>
	public void CheckChallengesRelatedToTourObjectives(List<TourObjective> tourObjectives)
	{
		// All five objectives achieved also satisfies every narrower combination below, so each of
		// those is awarded in the same call.
		if (tourObjectives[0].Achieved && tourObjectives[1].Achieved && tourObjectives[2].Achieved && tourObjectives[3].Achieved && tourObjectives[4].Achieved)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.ALL_TEAM_OBJECTIVES_IN_A_TOUR);
		}
		if (tourObjectives[0].Achieved && tourObjectives[1].Achieved)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.ALL_MAIN_AND_SECONDARY_TEAM_OBJECTIVES_IN_A_TOUR);
		}
		if (tourObjectives[0].Achieved && tourObjectives[2].Achieved && tourObjectives[3].Achieved && tourObjectives[4].Achieved)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.ALL_MAIN_AND_BONUS_TEAM_OBJECTIVES_IN_A_TOUR);
		}
		if (tourObjectives[1].Achieved && tourObjectives[2].Achieved && tourObjectives[3].Achieved && tourObjectives[4].Achieved)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.ALL_SECONDARY_AND_BONUS_TEAM_OBJECTIVES_IN_A_TOUR);
		}
		// The single-objective checks come last but do not depend on the combinations above; their
		// order does not matter.
		if (tourObjectives[0].Achieved)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.ALL_MAIN_TEAM_OBJECTIVES_IN_A_TOUR);
		}
		if (tourObjectives[1].Achieved)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.ALL_SECONDARY_TEAM_OBJECTIVES_IN_A_TOUR);
		}
	}

	/// <summary>
	/// Maps bike upgrade flags computed by the caller straight to challenges. Each flag is
	/// independent, so the caller must set every level flag a part has reached. A part at level 4
	/// should set the level 2, 3 and 4 flags for all three challenges to be awarded.
	/// </summary>
	public void CheckChallengesRelatedToBike(bool isFullyUpgraded, bool allPartsUpgradedAtLeastOnce, bool atLeastOneBikePartAtLevel2, bool atLeastOneBikePartAtLevel3, bool atLeastOneBikePartAtLevel4, bool atLeastOneBikePartAtLevel5, bool atLeastOneBikePartAtLevel6, bool atLeastOneBikePartAtLevel7)
	{
		// No upgrade state is read here; a false flag never revokes a challenge already achieved.
		if (isFullyUpgraded)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.FULLY_UPGREDED_BIKE);
		}
		if (allPartsUpgradedAtLeastOnce)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.ALL_BIKE_PARTS_UPGRADED_AT_LEAST_ONCE);
		}
		if (atLeastOneBikePartAtLevel2)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_2);
		}
		if (atLeastOneBikePartAtLevel3)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_3);
		}
		if (atLeastOneBikePartAtLevel4)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_4);
		}
		if (atLeastOneBikePartAtLevel5)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_5);
		}
		if (atLeastOneBikePartAtLevel6)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_6);
		}
		if (atLeastOneBikePartAtLevel7)
		{
			Singleton<ChallengeManager>.Instance.AchieveChallenge(ChallengeType.UPGRADE_AT_LEAST_ONE_BIKE_PART_TO_LEVEL_7);
		}
	}
}

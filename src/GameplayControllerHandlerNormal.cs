/*
 * Runs a full-field road stage. It builds every team's riders, places them on the start grid using
 * the current classification rankings, and during the race throttles periodic work with countdown
 * timers that drop by Time.deltaTime. The StatisticsHelper singleton holds the yellow, green,
 * polka and white rankings that these methods share. Start starts the ranking before positioning
 * the riders because positioning reads the ranking leaders, and OnDestroy clears the ranking. When
 * the stage ends, each rider is notified, the next scene is written to Globals, and the base
 * stage-finish coroutine runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameplayControllerHandlerNormal : GameplayControllerHandlerGeneric
{
	/// <summary>
	/// Latches after the first play so the champs sound starts at most once for the life of this
	/// handler.
	/// </summary>
	bool isChampsSoundPlaying = false;

	/// <summary>
	/// Countdown in seconds until the next name-label refresh. It starts at 0.2 so the first
	/// refresh comes almost at once, and is then reset to 3 after each refresh.
	/// </summary>
	float DisplayedCyclistNamesTimer = 0.2f;
	
	/// <summary>
	/// Countdown in seconds until the next virtual yellow ranking refresh, reset to 5 after each
	/// refresh.
	/// </summary>
	float VirtualYellowRankingUpdateTimes = 5f;
	
	public GameplayControllerHandlerNormal(GameplayController proxy) : base(proxy)
	{
	}
		
	public override void Start()
	{
		base.Start();
		
		Singleton<StatisticsHelper>.Instance.StartRanking(Adapter.Cyclists);

		// StartingProgress is 0.9 while riders are being placed and becomes 1 only once every
		// rider has a position.
		StartingProgress = 0.9f;
		// Reads index 0 of the yellow, green and polka rankings, so StartRanking above must
		// already have run.
		SetStartPositionOfCyclists();
		StartingProgress = 1f;
	}

	public override void Update()
	{
		base.Update();
	}
	
	public override void OnDestroy()
	{
		// Skips the clear when no StatisticsHelper instance exists.
		if(Singleton<StatisticsHelper>.Instance != null)
		{
			Singleton<StatisticsHelper>.Instance.ClearRanking();
		}
	}
	
	protected override void InstantiateCyclistsAndTeams()
	{
		GameObject cyclistObjectsRoot = new GameObject("Cyclists");
		
		// Sorting descending on a bool puts the player's team first (true sorts above false).
		// Because the sort is stable, the other teams keep the dictionary's enumeration order.
		List<TeamData> allTeamsData = Singleton<GameDataManager>.Instance.TeamDataDictionary.Values.OrderByDescending(t => t.TeamId == GameDataManager.Instance.Player.Team.TeamId).ToList();
		foreach (TeamData data in allTeamsData)
		{
			Team team = new Team(data);

			if(DeviceHelper.ShouldOptimizePerformance())
			{
				// The 10000 bonus puts leaders ahead of non-leaders unless their stat sums differ
				// by 10000 or more; the rest are ordered by their summed stats.
				List<CyclistData> ranking = data.CyclistsDataList.OrderByDescending(c => (c.IsLeader ? 10000 : 0) + c.CardioParam + c.SpeedParam + c.StaminaParam + c.StrengthParam).ToList();
				bool playerTeam = data.TeamId == GameDataManager.Instance.Player.Team.TeamId;
				// The player's team gets all five riders active; every other team gets three
				// active and two inactive. Each team needs at least five cyclists, or ranking[i]
				// throws.
				int activeCyclistCount = playerTeam ? 5 : 3;
				for(int i = 0 ; i < 5 ; i++)
				{
					if(i < activeCyclistCount)
					{
						Cyclist cyclist = CreateCyclistObject(ranking[i], cyclistObjectsRoot);
						team.AddCyclist(cyclist);
					}
					else
					{
						// Inactive riders are created without the "Cyclists" root and go into
						// InactiveCyclists rather than the active team list.
						Cyclist cyclist = CreateInactiveCyclistObject(ranking[i]);
						team.InactiveCyclists.Add(cyclist);
					}
				}
			}
			else
			{
				// Without the optimisation every cyclist is created active, with leaders first.
				List<CyclistData> cyclistsData = data.CyclistsDataList.OrderByDescending(c => c.IsLeader).ToList ();
				foreach (CyclistData leaderData in cyclistsData)
				{
					Cyclist cyclist = CreateCyclistObject(leaderData, cyclistObjectsRoot);
					team.AddCyclist(cyclist);
				}
			}

			Adapter.Teams.Add(team);
		}
	}

	protected override void SetStartPositionOfCyclists()
	{
		// Index 0 of each ranking is that classification's leader; an empty ranking throws here.
		int yellowTeamId = Singleton<StatisticsHelper>.Instance.YellowRanking[0].data.TeamId;
		int greenTeamId = Singleton<StatisticsHelper>.Instance.GreenRanking[0].data.TeamId;
		int polkaTeamId = Singleton<StatisticsHelper>.Instance.PolkaRanking[0].data.TeamId;

		List<Team> teams = GameplayController.Instance.Teams;
		for (int i=0; i<teams.Count; i++)
		{
			// Random.Range on ints excludes the upper bound. For example, category 2 gives a
			// factor from 200 to 249.
			teams[i].PositioningFactor = ((int)teams[i].data.Category * 100) + UnityEngine.Random.Range(0, 50);
		}

		// A lower key starts further forward. Each jersey subtracts 10000, a player rider 2000,
		// each jersey-leading team 1000, plus the team factor. Example: yellow index 40, a player
		// rider, team factor 120 gives 40 - (2000 + 120) = -2080.
		List<Cyclist> cyclists = Adapter.Cyclists.OrderBy(c => Singleton<StatisticsHelper>.Instance.GetYellowIndex(c) - ((c.data.IsYellowJersey ? 10000 : 0) +
				                                                                                                 (c.data.IsGreenJersey ? 10000 : 0) +
				                                                                                                 (c.data.IsPolkaJersey ? 10000 : 0) +
				                                                                                                 ((c is CyclistPlayer) ? 2000 : 0) + 
				                                                                                                 (c.data.TeamId == yellowTeamId ? 1000 : 0) +
				                                                                                                 (c.data.TeamId == greenTeamId ? 1000 : 0) +
				                                                                                                 (c.data.TeamId == polkaTeamId ? 1000 : 0) +
				                                                                                                 c.Team.PositioningFactor)).ToList();
		// Jersey wearers get fixed front positions and lanes (yellow at x 18 lane 8, green lane 4,
		// polka lane 12). Everyone else is staggered back by sort order.
		for (int i = 0 ; i < cyclists.Count ; ++i)
		{
			if(cyclists[i].data.IsYellowJersey)
			{
				cyclists[i].Position = new Vector2(18f, 0f);
				cyclists[i].RoadLane = cyclists[i].PreviousRoadLane = 8;
			}
			else if(cyclists[i].data.IsGreenJersey)
			{
				cyclists[i].Position = new Vector2(17f, 0f);
				cyclists[i].RoadLane = cyclists[i].PreviousRoadLane = 4;
			}
			else if(cyclists[i].data.IsPolkaJersey)
			{
				cyclists[i].Position = new Vector2(17f, 0f);
				cyclists[i].RoadLane = cyclists[i].PreviousRoadLane = 12;
			}
			else
			{
				// Each place in the order moves a rider back a fifth of a road element, plus a
				// random gap of up to two elements. Example with element width w and i = 10: x =
				// 17 - 2w - random(0, 2w).
				cyclists[i].Position = new Vector2(17f - MapHelpers.RoadElementWidthInSceneValues * i/5f - UnityEngine.Random.Range(0f, MapHelpers.RoadElementWidthInSceneValues*2), 0f);
				// Lane is random from 0 to 15, because the upper bound 16 is excluded.
				cyclists[i].RoadLane = cyclists[i].PreviousRoadLane = UnityEngine.Random.Range(0, 16);
			}
		}
	}
    
	protected override void UpdateSounds()
	{
		if(!this.isChampsSoundPlaying)
		{
			// Only the first entry of Adapter.Cyclists is checked; it must be visible and within
			// the last four tiles of the map.
			if(Adapter.Cyclists[0].renderer.isVisible)
			{
				if(Adapter.Cyclists[0].GetCurrentTile() >= Adapter.Map.LengthInTiles-4)
				{
					this.isChampsSoundPlaying = true;
					SoundManager.Instance.PlaySound("CHAMPS", false);
				}
			}
		}
	}
	
	protected override void UpdateShownCyclistNames()
	{
		DisplayedCyclistNamesTimer -= Time.deltaTime;
		
		if(DisplayedCyclistNamesTimer <= 0)
		{
			// The whole label selection below is redone at most once every 3 seconds.
			DisplayedCyclistNamesTimer = 3f;
			
			foreach(Cyclist each in Adapter.Cyclists)
			{
				// Resets labels so only player riders show before the selection below.
				each.NameLabelsParent.SetActive(each is CyclistPlayer);
			}
			
			int maxNamesDisplayed = 0;
			// The window extends 1.5 screen widths, converted to scene units, on each side of the
			// camera's x position.
			float onScreenHalfPosition = MapHelpers.PixelValueToSceneValue(Screen.width * 1.5f);
			List<Cyclist> cyclistsOnScreen = Adapter.Cyclists.FindAll(c => c.Position.x > Adapter.GameCamera.Position.x - onScreenHalfPosition && c.Position.x < Adapter.GameCamera.Position.x + onScreenHalfPosition);
			foreach (Cyclist each in cyclistsOnScreen)
			{
				// Player riders, the leaders of all four rankings and the first entry of
				// Adapter.Cyclists always get a label. They add to the count but are not capped,
				// so the total can pass 10.
				if(each is CyclistPlayer || Singleton<StatisticsHelper>.Instance.GetYellowIndex(each) == 0 || Singleton<StatisticsHelper>.Instance.GetGreenIndex(each) == 0 || Singleton<StatisticsHelper>.Instance.GetPolkaIndex(each) == 0 || Singleton<StatisticsHelper>.Instance.GetWhiteIndex(each) == 0 || Adapter.Cyclists[0] == each)
				{
					each.NameLabelsParent.SetActive(true);
					maxNamesDisplayed++;
				}
			}
			foreach (Cyclist each in cyclistsOnScreen)
			{
				if(maxNamesDisplayed >= 10)
				{
					break;
				}
				// Attacking riders on screen fill the remaining slots up to 10.
				if(each.IsOffensive() && !each.NameLabelsParent.activeSelf)
				{
					each.NameLabelsParent.SetActive(true);
					maxNamesDisplayed++;
				}
			}
			if(maxNamesDisplayed < 10)
			{
				int i = 0;
				// Walks the four rankings rank by rank (yellow, green, polka, white at index i,
				// then i+1) and labels on-screen riders until 10 are shown. It stops when i
				// reaches the size of CyclistDataList.
				while(maxNamesDisplayed < 10)
				{
					if(i < Singleton<StatisticsHelper>.Instance.YellowRanking.Length)
					{
						Cyclist each = Singleton<StatisticsHelper>.Instance.YellowRanking[i];
						if(!each.NameLabelsParent.activeSelf && cyclistsOnScreen.Contains(each))
						{
							each.NameLabelsParent.SetActive(true);
							maxNamesDisplayed++;
						}
					}
					if(maxNamesDisplayed >= 10)
					{
						break;
					}
					if(i < Singleton<StatisticsHelper>.Instance.GreenRanking.Length)
					{
						Cyclist each = Singleton<StatisticsHelper>.Instance.GreenRanking[i];
						if(!each.NameLabelsParent.activeSelf && cyclistsOnScreen.Contains(each))
						{
							each.NameLabelsParent.SetActive(true);
							maxNamesDisplayed++;
						}
					}
					if(maxNamesDisplayed >= 10)
					{
						break;
					}
					if(i < Singleton<StatisticsHelper>.Instance.PolkaRanking.Length)
					{
						Cyclist each = Singleton<StatisticsHelper>.Instance.PolkaRanking[i];
						if(!each.NameLabelsParent.activeSelf && cyclistsOnScreen.Contains(each))
						{
							each.NameLabelsParent.SetActive(true);
							maxNamesDisplayed++;
						}
					}
					if(maxNamesDisplayed >= 10)
					{
						break;
					}
					if(i < Singleton<StatisticsHelper>.Instance.WhiteRanking.Length)
					{
						Cyclist each = Singleton<StatisticsHelper>.Instance.WhiteRanking[i];
						if(!each.NameLabelsParent.activeSelf && cyclistsOnScreen.Contains(each))
						{
							each.NameLabelsParent.SetActive(true);
							maxNamesDisplayed++;
						}
					}

					if(++i >= Singleton<GameDataManager>.Instance.CyclistDataList.Count)
					{
						break;
					}
				}
			}

			if(DeviceHelper.ShouldOptimizePerformance())
			{
				foreach(Cyclist each in Adapter.Cyclists)
				{
					// On devices that need the optimisation, only riders with a visible label keep
					// their animations.
					each.ShowAnimations(each.NameLabelsParent.activeSelf);
				}
			}
		}
	}

	protected override void UpdateVirtualYellowRanking(bool force)
	{
		VirtualYellowRankingUpdateTimes -= Time.deltaTime;

		// force skips the wait but still restarts the 5-second countdown.
		if(force || VirtualYellowRankingUpdateTimes <= 0f)
		{
			VirtualYellowRankingUpdateTimes = 5f;
			Singleton<StatisticsHelper>.Instance.UpdateVirtualYellowRanking();
		}
	}
	protected override void HandlingCyclistJerseys()
	{
		Singleton<StatisticsHelper>.Instance.UpdateCyclistJerseys();
	}

	protected override void SetSceneToLoadAfterStageFinished()
	{
		// Both targets are set in Globals before the base stage-finish coroutine runs.
		Globals.SUBSCREEN_TO_LOAD = "BikeScreen";
		Globals.SCENE_TO_LOAD = "Tour";
	}

	protected override IEnumerator StageFinished()
	{
		// Each rider's StageFinished runs before the scene targets are set and before the base
		// coroutine starts.
		foreach (Cyclist cyclist in Adapter.Cyclists)
		{
			cyclist.StageFinished();
		}
		
		SetSceneToLoadAfterStageFinished();

		yield return Coroutiner.StartCoroutine(base.StageFinished());
	}
	
	protected override void HandlingTourObjectives()
	{
		foreach(CyclistData each in Singleton<GameDataManager>.Instance.Player.Team.CyclistsDataList)
		{
			// The finish position passed is the rider's index in Adapter.Cyclists. IndexOf gives
			// -1 when no Cyclist matches the id.
			Singleton<TourObjectivesManager>.Instance.VerifyObjectiveTrigger(PlayerObjectiveEvent.FINISH_ETAPE, each, Adapter.Map.EtapeData.EtapeTourId, EtapeGateType.GATE_TYPE_NONE, Adapter.Cyclists.IndexOf(GetCyclistById(each.CyclistId)));
			
			// Only after the last normal etape is FINISH_TOUR also checked, using the rider's
			// yellow ranking index.
			if(Adapter.Map.EtapeData.EtapeTourId == Singleton<GameDataManager>.Instance.GetNumberOfNormalEtapes())
			{
				Singleton<TourObjectivesManager>.Instance.VerifyObjectiveTrigger(PlayerObjectiveEvent.FINISH_TOUR, each, Adapter.Map.EtapeData.EtapeTourId, EtapeGateType.GATE_TYPE_NONE, Singleton<StatisticsHelper>.Instance.GetYellowIndex(GetCyclistById(each.CyclistId)));
			}
		}
	}
	
	protected override void HandlingChallenges()
	{
		// Stage challenges are skipped in the tutorial.
		if(!Adapter.IsTutorial)
		{
			Singleton<ChallengeManager>.Instance.CheckChallengesRelatedToFinishingStageForWholeTeam(this);
		}
	}
}

/*
 * Runs a time-trial stage with one rider: the player team's strongest cyclist by summed stats is
 * the only Cyclist created. Group, name-label and virtual ranking updates are empty overrides. At
 * stage end, HandleTimeTrial rebuilds each gate's results from the player's recorded time plus
 * generated times for every other cyclist, then feeds them to HandleGate in time order. Jerseys,
 * objectives and challenges are then worked out directly from CyclistData totals and the last
 * gate's ranking.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameplayControllerHandlerTimetrial : GameplayControllerHandlerGeneric
{
	public GameplayControllerHandlerTimetrial(GameplayController proxy) : base(proxy)
	{
	}
	
	
	public override void Start()
	{
		base.Start();

		SetStartPositionOfCyclists();
		
		StartingProgress = 1f;
	}

	public override void Update()
	{
		base.Update();
	}

	protected override void InstantiateCyclistsAndTeams()
	{
		GameObject cyclistObjectsRoot = new GameObject("Cyclists");

		Team playerTeam = new Team(Singleton<GameDataManager>.Instance.Player.Team);
		Adapter.Teams.Add(playerTeam);
		
		// Ties on the summed stats keep the team list's order.
		CyclistData playerData = playerTeam.data.CyclistsDataList.OrderByDescending(c => c.CardioParam + c.StaminaParam + c.SpeedParam + c.StrengthParam).ToList()[0];
		Cyclist cyclist = CreateCyclistObject(playerData, cyclistObjectsRoot);
		GameplayController.Instance.PlayerLeader = cyclist;
		playerTeam.AddCyclist(cyclist);
	}

	protected override void UpdateGroups()
	{
	}

	protected override void UpdateShownCyclistNames()
	{
	}
	
	protected override void UpdateVirtualYellowRanking(bool force)
	{
	}
	protected override void SetStartPositionOfCyclists()
	{
		// Only index 0 exists, since a single cyclist is created.
		Adapter.Cyclists[0].SetStartPosition(false);
	}

	public override Cyclist GetCyclistById(int id)
	{
		// The array is expected to be indexed by id - 1. A cyclist is returned only when the array
		// exists, is long enough, and the slot holds the same id.
		if(CyclistsOrderedById != null && CyclistsOrderedById.Length >= id && CyclistsOrderedById[id-1] != null && CyclistsOrderedById[id-1].data.CyclistId == id)
		{
			return CyclistsOrderedById[id-1];
		}
		else
		{
			// Not having more than one cyclist in time trial!
			Debug.LogError("Time trial not having more that one cyclist!");
			return null;
		}
	}

	protected override void SetSceneToLoadAfterStageFinished()
	{
		Globals.SUBSCREEN_TO_LOAD = "BikeScreen";		
		Globals.SCENE_TO_LOAD = "Tour";
	}

	protected override IEnumerator StageFinished()
	{
		// Gate results are replaced here before the scene targets are set and the base coroutine
		// runs.
		GameplayControllerHandlerTimetrial.HandleTimeTrial(this.Adapter.Cyclists[0]);

		SetSceneToLoadAfterStageFinished();
		
		yield return Coroutiner.StartCoroutine(base.StageFinished());
	}

	/// <summary>
	/// Pairs a time with its cyclist so the generated results can be sorted by time.
	/// </summary>
	class GeneratedTime
	{
		public float TimeValue;
		public CyclistData CyclistData;
		
		public GeneratedTime(float _time, CyclistData _cyclistData)
		{
			TimeValue = _time;
			CyclistData = _cyclistData;
		}
	}

	protected override void HandlingCyclistJerseys()
	{
		// Clears every flag first so each jersey ends up on exactly one rider.
		foreach (CyclistData currentVirtualCyclist in GameDataManager.Instance.CyclistDataList)
		{
			currentVirtualCyclist.JerseyType = JerseyType.TEAM;
			currentVirtualCyclist.IsYellowJersey = false;
			currentVirtualCyclist.IsPolkaJersey = false;
			currentVirtualCyclist.IsGreenJersey = false;
			currentVirtualCyclist.IsWhiteJersey = false;
		}
		
		// The white jersey goes to the fastest rider under 26 on total time; ranking[0] throws if
		// nobody qualifies.
		List<CyclistData> ranking = GameDataManager.Instance.CyclistDataList.Where (cyclist => cyclist.Age < 26).OrderBy (cyclist => cyclist.TotalTime).ToList ();
		CyclistData whiteCyclist = ranking [0];
		whiteCyclist.IsWhiteJersey = true;
		whiteCyclist.JerseyType = JerseyType.WHITE;
		
		// Ties go to the first rider in list order.
		CyclistData greenCyclist = GameDataManager.Instance.CyclistDataList.ToList ().OrderByDescending (c => c.GreenPoints).ToList () [0];
		greenCyclist.IsGreenJersey = true;
		greenCyclist.JerseyType = JerseyType.GREEN;
		
		CyclistData polkaCyclist = GameDataManager.Instance.CyclistDataList.OrderByDescending (c => c.PolkaPoints).ToList () [0];
		polkaCyclist.IsPolkaJersey = true;
		polkaCyclist.JerseyType = JerseyType.POLKA;
		
		// A rider can collect several flags, but JerseyType keeps the last one set, so yellow
		// takes precedence over polka, green and white.
		CyclistData yellowCyclist = GameDataManager.Instance.CyclistDataList.OrderBy (c => c.TotalTime).ToList () [0];
		yellowCyclist.IsYellowJersey = true;
		yellowCyclist.JerseyType = JerseyType.YELLOW;
	}
	
	protected override void HandlingTourObjectives()
	{
		// The stage position is the index of the rider's id in the last gate's ranking.
		Singleton<TourObjectivesManager>.Instance.VerifyObjectiveTrigger(PlayerObjectiveEvent.FINISH_ETAPE, this.Adapter.Cyclists[0].data, this.Adapter.Map.EtapeData.EtapeTourId, EtapeGateType.GATE_TYPE_NONE, Adapter.Map.LastGateData.Ranking.IndexOf(Adapter.Cyclists[0].data.CyclistId));
		
		if(Adapter.Map.EtapeData.EtapeTourId == Singleton<GameDataManager>.Instance.GetNumberOfNormalEtapes())
		{
			Singleton<TourObjectivesManager>.Instance.VerifyObjectiveTrigger(PlayerObjectiveEvent.FINISH_TOUR, this.Adapter.Cyclists[0].data, Adapter.Map.EtapeData.EtapeTourId, EtapeGateType.GATE_TYPE_NONE, GameDataManager.Instance.CyclistDataList.ToList().OrderBy(c => c.TotalTime).ToList().IndexOf(Adapter.Cyclists[0].data));
		}
	}
	
	protected override void HandlingChallenges()
	{
		CyclistData data = Adapter.Cyclists[0].data;

		int finalRanking = Adapter.Map.LastGateData.Ranking.IndexOf(data.CyclistId);
		// A rider not found is given int.MaxValue so it ranks below everyone instead of -1.
		finalRanking = finalRanking < 0 ? int.MaxValue : finalRanking;

		int totalTimeRanking = GameDataManager.Instance.CyclistDataList.OrderBy(c => c.TotalTime).ToList().IndexOf(data);
		totalTimeRanking = totalTimeRanking < 0 ? int.MaxValue : totalTimeRanking;

		int polkaRanking = GameDataManager.Instance.CyclistDataList.OrderByDescending(c => c.PolkaPoints).ToList().IndexOf(data);
		polkaRanking = polkaRanking < 0 ? int.MaxValue : polkaRanking;

		int greenRanking = GameDataManager.Instance.CyclistDataList.OrderByDescending(c => c.GreenPoints).ToList().IndexOf(data);
		greenRanking = greenRanking < 0 ? int.MaxValue : greenRanking;

		List<CyclistData> whiteRanking = GameDataManager.Instance.CyclistDataList.Where(cyclist => cyclist.Age <= 25).OrderBy(cyclist => cyclist.TotalTime).ToList();
		int whiteRankingIndex = whiteRanking.IndexOf(data);
		whiteRankingIndex = whiteRankingIndex < 0 ? int.MaxValue : whiteRankingIndex;

		HandleSingleCyclistChallenges(data, totalTimeRanking, polkaRanking, greenRanking, whiteRankingIndex, finalRanking);
	}
	
	public static void HandleTimeTrial(Cyclist ridingCyclist)
	{
		// Sorted by skill descending: index 0 is the best and the last index the worst.
		List<CyclistData> ranking = GameDataManager.Instance.CyclistDataList.OrderByDescending(cyclistData => cyclistData.TimeTrialSkill()).ToList();

		// Virtual points are reset before the gates are replayed through HandleGate.
		ridingCyclist.VirtualGreenPoints = 0;
		ridingCyclist.VirtualPolkaPoints = 0;

		foreach(EtapeGateData gateData in GameplayController.Instance.Map.EtapeData.EtapeGateDataDictionary.Values)
		{
			// The player's time is read from slot 0 before the lists are cleared.
			float playerTime = gateData.CyclistsTime[0];
			gateData.CyclistsTime.Clear();
			gateData.Ranking.Clear();
			
			// The time window scales with how far along the map the gate sits. Example: tile 50 of
			// 100 gives 1950 to 2100 seconds.
			float min_time = 3900f * (gateData.TilePosition / (float)GameplayController.Instance.Map.LengthInTiles);
			float max_time = 4200f * (gateData.TilePosition / (float)GameplayController.Instance.Map.LengthInTiles);
			
			List<GeneratedTime> timeList = new List<GeneratedTime>();
			timeList.Add(new GeneratedTime(playerTime, ridingCyclist.data));

			float bestSkill = ranking[0].TimeTrialSkill();
			float worstSkill = ranking[ranking.Count-1].TimeTrialSkill();
			float interval = bestSkill - worstSkill;
			foreach(CyclistData data in ranking)
			{
				if(data.CyclistId != ridingCyclist.data.CyclistId)
				{
					// factor is 0 for the best skill and 1 for the worst. Example: best 80, worst
					// 40, skill 60 gives factor 0.5. In the 1950-2100 window that means a medium
					// time of 2025 and a result between 1995 and 2055.
					float factor = (bestSkill - data.TimeTrialSkill())/interval;
					float mediumTime = min_time + (max_time-min_time) * factor;
					float generatedTime = UnityEngine.Random.Range(mediumTime - 30, mediumTime + 30);
					timeList.Add(new GeneratedTime(generatedTime, data));
				}
			}
			// Ascending order means HandleGate receives the fastest time first.
			timeList = timeList.OrderBy(gt => gt.TimeValue).ToList();
			foreach(GeneratedTime gt in timeList)
			{
				GameplayController.Instance.Cyclists[0].HandleGate(gateData, gt.TimeValue, gt.CyclistData);
			}
		}

		// Energy the player spent during the stage. Example: 8000 - 6500 = 1500, so a teammate
		// with 9000 drops to 7500, clamped between 0 and 10000.
		float playerVirtualEnergySpent = ridingCyclist.data.Energy - ridingCyclist.VirtualEnergy;

		foreach (CyclistData c in Singleton<GameDataManager>.Instance.Player.Team.CyclistsDataList)
		{
			c.Energy = Mathf.Max(Mathf.Min(c.Energy - playerVirtualEnergySpent, 10000f), 0f);
		}
	}
}

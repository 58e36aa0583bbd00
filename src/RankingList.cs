using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/************************************************
 * RankingList.cs
 * Controls the ranking table
 ************************************************/

public class RankingList : MonoBehaviour {

	public GameObject RankingCellPrefab;
	public GameObject TopCell;
	public LoadingBar LoadingBar;
	public UIGrid Grid;

	public List<GameObject> Ranks = new List<GameObject>();
	public List<GameObject> ActiveCells = new List<GameObject>();

	#region Properties
	private int cellHeight = 100;
	public Color AlternateCellColor;
	public bool CellsCreated = false;
	#endregion

	#region Unity lifecycle

	/// <summary>
	/// Called once when the scene is first loaded
	/// </summary>
	void Awake () {
		StartCoroutine(Init());
	}
	
	/// <summary>
	/// Performance hack to only show cells that are
	/// being displayed on the screen. If a cell is not
	/// visible we hide it, and just leave the data there
	/// so it can easily be accessed and repopulated
	/// </summary>
	void Update() {
		if(CellsCreated) {
			foreach(GameObject rankCell in ActiveCells) {
				// Visibility window in local units: a cell stays on while its depth below the top
				// lies between the scroll offset minus 700 and the offset plus 1000. Example: at
				// offset 300, cells at y from 0 down to -1300 show.
				if(-rankCell.transform.localPosition.y + 700 < transform.localPosition.y || -rankCell.transform.localPosition.y > transform.localPosition.y + 1000) {
					rankCell.SetActive(false);
				}
				else {
					rankCell.SetActive(true);
				}
			}	
		}
	}

	/// <summary>
	/// Called when scene is about to be hidden
	/// </summary>
	void OnDisable() {
	}

	/// <summary>
	/// Called when the scene is displayed again
	/// </summary>
	void OnEnable() {
		// Awake has already started Init. Disabling the object stops that coroutine, so this
		// restarts it until CellsCreated is set.
		if(!CellsCreated) {
			StartCoroutine(Init());	
		}
	}

	#endregion

	/// <summary>
	/// Renders all of the cells, off screen
	/// So they can be used in other coroutines
	/// letting us control what cells are populated
	/// when etc.
	/// </summary>
	public IEnumerator Init () {
		LoadingBar.LoadingBarSprite.fillAmount = 0.1f;
		LoadingBar.gameObject.SetActive(true);
		int index = 0;
		yield return null;
		foreach(CyclistData cyclist in Singleton<GameDataManager>.Instance.CyclistDataList) {
			// Reuses pooled cells by index and only instantiates past the end of Ranks, so
			// repeated Init runs never duplicate cells.
			GameObject rankCellObject = Ranks.ElementAtOrDefault(index) ?? GenerateCell();
			// Rows are stacked downward 100 units apart. Example: index 3 sits at y = -300.
			rankCellObject.transform.localPosition = new Vector3(0,-(index * cellHeight),0);
			// Zero-padded names such as "00012" keep sort order by name equal to row order, for a
			// grid that sorts children by name.
			rankCellObject.name  = index.ToString("00000");
			// Start with cell disabled
			rankCellObject.SetActive(false);
			index++;
			// Yields every 25 cells so building a long list spreads over frames. Example: 200
			// riders gives 8 yields and fill steps of 0.125.
			if ( index % 25 == 0 ) {
				LoadingBar.LoadingBarSprite.fillAmount = index / (float) Singleton<GameDataManager>.Instance.CyclistDataList.Count;
				yield return null;
			}
		}	
		LoadingBar.LoadingBarSprite.fillAmount = 1.0f;
		yield return null;
		LoadingBar.gameObject.SetActive(false);
		GetComponent<UIScrollView>().ResetPosition();
	
		// Update ignores ActiveCells until this is set, so visibility culling never runs on a
		// half-built list.
		CellsCreated = true;
	}

	#region User Interface Events

	/// <summary>
	/// Replaces the content of the list depending on the jersey selection
	/// </summary>
	/// <param name='cyclists'>
	/// Cyclists.
	/// </param>
	/// <param name='displayAll'>If true, it displays the complete total ranking. If false it displays only your team's position'</param>
	public void LoadYellowRanking(Cyclist[] cyclists, bool displayAll){
		int index = 0;
		ActiveCells.Clear();
		
		// Load regular ranking
		float firstPlaceTime = cyclists[0].VirtualTotalTime;
		for (int i = 0; i < cyclists.Length; i++) {
			// When displayAll is false, only the player's riders get rows, yet each keeps its
			// overall rank i + 1.
			if(cyclists[i].data.TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId || displayAll){
				int rank = i + 1;
				float time = cyclists[i].VirtualTotalTime;
				float gap = time - firstPlaceTime;
				FillRowWithData(index, rank, cyclists[i].data.FullName, cyclists[i].data.TeamData, cyclists[i].data.Nationality, time, gap, displayAll);
				index++;
			}	
		}
		RefreshList(index);
	}

	public void LoadYellowRanking(List<CyclistData> cyclists, bool displayAll){
		int index = 0;
		ActiveCells.Clear();
		
		// Load regular ranking
		float firstPlaceTime = cyclists[0].TotalTime;
		for (int i = 0; i < cyclists.Count; i++) {
			if(cyclists[i].TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId || displayAll){
				int rank = i + 1;
				float time = cyclists[i].TotalTime;
				float gap = time - firstPlaceTime;
				FillRowWithData(index, rank, cyclists[i].FullName, cyclists[i].TeamData, cyclists[i].Nationality, time, gap, displayAll);
				index++;
			}	
		}
		RefreshList(index);
	}

	public void LoadGreenRanking(Cyclist[] cyclists, bool displayAll){
		int index = 0;
		ActiveCells.Clear();
		
		float firstPlacePoints = cyclists[0].VirtualGreenPoints;
		for (int i = 0; i < cyclists.Length; i++) {
			if(cyclists[i].data.TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId || displayAll){
				int rank = i + 1;
				float points = cyclists[i].VirtualGreenPoints;
				float gap = points - firstPlacePoints;
				FillRowWithData(index, rank, cyclists[i].data.FullName, cyclists[i].data.TeamData, cyclists[i].data.Nationality, points, gap, displayAll, true);
				index++;
			}
		}
		RefreshList(index);
	}

	public void LoadGreenRanking(List<CyclistData> cyclists, bool displayAll){
		int index = 0;
		ActiveCells.Clear();
		
		float firstPlacePoints = cyclists[0].GreenPoints;
		for (int i = 0; i < cyclists.Count; i++) {
			if(cyclists[i].TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId || displayAll){
				int rank = i + 1;
				float points = cyclists[i].GreenPoints;
				float gap = points - firstPlacePoints;
				FillRowWithData(index, rank, cyclists[i].FullName, cyclists[i].TeamData, cyclists[i].Nationality, points, gap, displayAll, true);
				index++;
			}
		}
		RefreshList(index);
	}

	public void LoadPolkaRanking(Cyclist[] cyclists, bool displayAll){
		int index = 0;
		ActiveCells.Clear();
		
		float firstPlacePoints = cyclists[0].VirtualPolkaPoints;
		for (int i = 0; i < cyclists.Length; i++) {
			if(cyclists[i].data.TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId || displayAll){
				int rank = i + 1;
				float points = cyclists[i].VirtualPolkaPoints;
				float gap = points - firstPlacePoints;
				FillRowWithData(index, rank, cyclists[i].data.FullName, cyclists[i].data.TeamData, cyclists[i].data.Nationality, points, gap, displayAll, true);
				index++;
			}
		}
		RefreshList(index);
	}

	public void LoadPolkaRanking(List<CyclistData> cyclists, bool displayAll){
		int index = 0;
		ActiveCells.Clear();
		
		float firstPlacePoints = cyclists[0].PolkaPoints;
		for (int i = 0; i < cyclists.Count; i++) {
			if(cyclists[i].TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId || displayAll){
				int rank = i + 1;
				float points = cyclists[i].PolkaPoints;
				float gap = points - firstPlacePoints;
				FillRowWithData(index, rank, cyclists[i].FullName, cyclists[i].TeamData, cyclists[i].Nationality, points, gap, displayAll, true);
				index++;
			}
		}
		RefreshList(index);
	}

	public void LoadWhiteRanking(Cyclist[] cyclists, bool displayAll){
		int index = 0;
		ActiveCells.Clear();
		
		float firstPlaceTime = cyclists[0].VirtualTotalTime;
		for (int i = 0; i < cyclists.Length; i++) {
			if(cyclists[i].data.TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId || displayAll){
				int rank = i + 1;
				float time = cyclists[i].VirtualTotalTime;
				float gap = time - firstPlaceTime;
				FillRowWithData(index, rank, cyclists[i].data.FullName, cyclists[i].data.TeamData, cyclists[i].data.Nationality, time, gap, displayAll);
				index++;
			}
		}
		RefreshList(index);
	}

	public void LoadWhiteRanking(List<CyclistData> cyclists, bool displayAll){
		int index = 0;
		ActiveCells.Clear();
		
		float firstPlaceTime = cyclists[0].TotalTime;
		for (int i = 0; i < cyclists.Count; i++) {
			if(cyclists[i].TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId || displayAll){
				int rank = i + 1;
				float time = cyclists[i].TotalTime;
				float gap = time - firstPlaceTime;
				FillRowWithData(index, rank, cyclists[i].FullName, cyclists[i].TeamData, cyclists[i].Nationality, time, gap, displayAll);
				index++;
			}
		}
		RefreshList(index);
	}
	
	public void LoadTeamRanking(List<TeamData> teams, bool displayAll){
		int index = 0;
		float firstTime = 0;
		ActiveCells.Clear();
		for (int i = 0; i < teams.Count; i++) {
			if(teams[i].TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId || displayAll){
				int rank = i + 1;
				float time = teams[i].TotalTime();
				// Unlike the rider lists, the team gap is measured from the first row shown, so
				// with displayAll false the player's team shows a gap of zero.
				firstTime = index == 0 ? teams[i].TotalTime() : firstTime;
				float gap = teams[i].TotalTime() - firstTime;
				FillRowWithData(index, rank, teams[i].FullName, teams[i], teams[i].Nationality, time, gap, displayAll);
				index++;
			}
		}
		RefreshList(index);
	}

	private List<int> FindCyclistsIndexInsideGate(Team team, EtapeGateData gate) {
		List<int> indexes = new List<int>();
		for(int i = 0; i < gate.Ranking.Count; i ++) {
			// Looks only at the team's first three cyclists and stops at three hits. Teams with
			// fewer than three cyclists throw here.
			if(gate.Ranking[i] == team.Cyclists[0].data.CyclistId || gate.Ranking[i] == team.Cyclists[1].data.CyclistId || gate.Ranking[i] == team.Cyclists[2].data.CyclistId) {
				indexes.Add(i);
				if(indexes.Count == 3) break;
			}
		}
		return indexes;
	}

	private void AddFakeRiderInsideGate(int cyclistId, float time, EtapeGateData gate) {
		for(int i = 0; i < gate.CyclistsTime.Count; i++) {
			float t = gate.CyclistsTime[i];
			// Inserts before the first strictly later time, so the added rider goes after any
			// rider with an equal time. The Ranking and CyclistsTime lists stay parallel.
			if(t > time) {
				gate.Ranking.Insert(i, cyclistId);
				gate.CyclistsTime.Insert(i, time);
				return;
			}
		}
		gate.Ranking.Add(cyclistId);
		gate.CyclistsTime.Add(time);
	}
	
	public void LoadStageRanking(EtapeGateData gate, bool displayAll){
		int index = 0;
		ActiveCells.Clear();
		
		float firstPlaceTime = gate.CyclistsTime[0];
		
		// On devices that need optimizing, a gate holding fewer riders than the full list gets two
		// extra entries for each non-player team, built from that team's inactive cyclists.
		if(DeviceHelper.ShouldOptimizePerformance() && gate.Ranking.Count < Singleton<GameDataManager>.Instance.CyclistDataList.Count) {
			List<CyclistData> cyclists = new List<CyclistData>();
			for (int i = 0; i < gate.Ranking.Count; i++) {
				// Cyclist ids are taken as 1-based positions in CyclistDataList.
				cyclists.Add(Singleton<GameDataManager>.Instance.CyclistDataList[ gate.Ranking[i] - 1]);
			}
			List<Team> teams = GameplayController.Instance.Teams;

			foreach (Team team in teams) {
				if (team.data.TeamId != Singleton<GameDataManager>.Instance.Player.Team.TeamId) {
					List<int> indexes = FindCyclistsIndexInsideGate(team, gate);
					// The extra riders follow the team's third rider, so a team whose three riders
					// have not all reached the gate gets none.
					if (indexes.Count < 3) continue;
					// Mirrors the gap past the team's third rider. Example: times 100, 110 and 130
					// place the extra riders at 160 (130 + 30) and 150 (130 + 20).
					float inactiveRider1Time = gate.CyclistsTime[indexes[2]] + (gate.CyclistsTime[indexes[2]] - gate.CyclistsTime[indexes[0]]);
					float inactiveRider2Time = gate.CyclistsTime[indexes[2]] + (gate.CyclistsTime[indexes[2]] - gate.CyclistsTime[indexes[1]]);
					AddFakeRiderInsideGate(team.InactiveCyclists[0].data.CyclistId, inactiveRider1Time, gate);
					AddFakeRiderInsideGate(team.InactiveCyclists[1].data.CyclistId, inactiveRider2Time, gate);
				}
			}
		}
		
		for (int i = 0; i < gate.Ranking.Count; i++) {
			if(Singleton<GameDataManager>.Instance.CyclistDataList[ gate.Ranking[i] - 1].TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId || displayAll){
				CyclistData cyclist = Singleton<GameDataManager>.Instance.CyclistDataList[ gate.Ranking[i] - 1];
				int rank = i + 1;
				float time = gate.CyclistsTime[i];
				float gap = time - firstPlaceTime;
				FillRowWithData(index, rank, cyclist.FullName, cyclist.TeamData, cyclist.Nationality, time, gap, displayAll);
				index++;
			}
		}
		RefreshList(index);
	}
	
	public void LoadIntermediateStageRanking(List<Cyclist> cyclists, bool displayAll){
		int index = 0;
		ActiveCells.Clear();
		
		float distanceMile = Helpers.KilometersInMilesIfNecessary(GameplayController.Instance.Map.EtapeData.DistanceKM);

		for (int i = 0; i < cyclists.Count; i++) {
			if(cyclists[i].data.TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId || displayAll){
				CyclistData cyclist = cyclists[i].data;
				int rank = i + 1;
				// Remaining distance is clamped at zero at both ends, so a rider before the start
				// or past the finish never shows a negative value.
				float distance = Mathf.Max(0f, distanceMile - Mathf.Max(0f, GameplayController.Instance.Map.SceneDistanceInKmOrMiles(cyclists[i].Position.x)));

				// Converts the distance behind the leader into seconds at a fixed 30 km/h in the
				// chosen unit. Example: 5 km behind gives 5/30*3600 = 600 s, shown as +10'00''.
				float gap = GameplayController.Instance.Map.SceneDistanceInKmOrMiles((cyclists[0].Position.x - cyclists[i].Position.x)) / Helpers.KilometersInMilesIfNecessary(30f) * 3600f;
				FillRowWithData(index, rank, cyclist.FullName, cyclist.TeamData, cyclist.Nationality, distance, gap, displayAll, true, true);
				index++;
			}
		}
		RefreshList(index);
	}

	#endregion

	#region Cell handling

	/// <summary>
	/// Fill one row with data specific to a rank, and enables the row (index)
	/// </summary>
	/// <param name="index">The index of the list to use.</param>
	/// <param name="rank">The rank to be displayed.</param>
	/// <param name="name">The cyclist name.</param>
	/// <param name="team">The team data object.</param>
	/// <param name="nationality">The cyclist nationality.</param>
	/// <param name="timeOrPoints">The time, points or distance.</param>
	/// <param name="gap">The difference with the first rank.</param>
	/// <param name="displayAll">If set to <c>true</c> display all.</param>
	/// <param name="isPointsInsteadOfTime">If set to <c>true</c> the values is points and not time (so does not show the hours).</param>
	/// <param name="isDistanceInsteadOfPoints">If set to <c>true</c> the value is a distance.</param>
	void FillRowWithData ( int index, int rank, string name, TeamData team, Nationality nationality, float timeOrPoints, float gap,
	                     bool displayAll, bool isPointsInsteadOfTime = false, bool isDistanceInsteadOfPoints = false) {
		RankingCell rankCell = GetRankingCell(index);
		rankCell.Rank.text 	= rank.ToString();
		rankCell.Rider.text		= name;
		rankCell.TeamJerseySprite.spriteName = "team_icon_small_"+team.TeamId;
		rankCell.FlagSprite.spriteName	    = "" + (int) nationality;
	
		if ( isPointsInsteadOfTime ) {
			rankCell.TimeLabel.text = timeOrPoints.ToString( isDistanceInsteadOfPoints ? ("0.00 " + Localization.Localize("ID_DISTANCE_SUFFIX")) :  "0");
		} else {
			TimeSpan ts		= TimeSpan.FromSeconds(timeOrPoints);
			// Days are folded into hours, so a 26-hour total shows as 26h rather than 2h.
			rankCell.TimeLabel.text = string.Format("{0}h{1:D2}m{2:D2}s", ts.Hours + ts.Days * 24, ts.Minutes, ts.Seconds);	
		}
		
		if(isPointsInsteadOfTime && !isDistanceInsteadOfPoints) {
			rankCell.Gap.text	= gap == 0 ? "-" : gap.ToString("0");
		} else {
			TimeSpan tgap	= TimeSpan.FromSeconds(gap);	
			// Hours are folded into minutes, but days are dropped, so a gap of 24 hours or more
			// wraps around.
			rankCell.Gap.text	= gap == 0 ? "-" : "+" + string.Format("{0:D2}\'{1:D2}\'\'", tgap.Minutes + tgap.Hours * 60, tgap.Seconds);	
		}
		SetCellActive(rankCell.gameObject, team.TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId, index, displayAll);
	}

	/// <summary>
	/// Set one cell with a certain color (if its team color or normal color)
	/// </summary>
	/// <param name="rankCellObject">Rank cell object.</param>
	/// <param name="isTeam">If set to <c>true</c> is team.</param>
	/// <param name="index">Index.</param>
	/// <param name="displayAll">If set to <c>true</c> display all.</param>
	void SetCellActive(GameObject rankCellObject,bool isTeam, int index, bool displayAll) {
		RankingCell rankCell = rankCellObject.GetComponent<RankingCell>();
		if ( isTeam ) {
			rankCell.SetColor( Color.blue );
			// Only the first 16 rows (index 0 to 15) are switched on here. Update turns the rest
			// on as they scroll into view.
			if (index <= 15) {
				rankCellObject.SetActive(true);
			}
			ActiveCells.Add(rankCellObject);
		}
		else {
			rankCell.SetColor( index % 2 == 0 ? Color.black : AlternateCellColor);
			// If index is at most 15 and display all is activated, display it
			rankCellObject.SetActive(index <= 15 && displayAll);
			if(displayAll) {
				ActiveCells.Add(rankCellObject);
			}
		}
	}

	/// <summary>
	/// Hides every cell from the given index onwards and resets the scroll position
	/// </summary>
	/// <param name="index">Index of the first unused cell.</param>
	private void RefreshList(int index){
		// Rows left over from a longer earlier list are hidden. They stay in Ranks for reuse.
		for(int i = index; i < Ranks.Count; i++){
			GameObject rankCellObject = Ranks.ElementAtOrDefault(i);
			rankCellObject.SetActive(false);
		}
		GetComponent<UIScrollView>().ResetPosition();	
	}
	
	/// <summary>
	/// Gets the ranking cell.
	/// Check if there is alreay ranking cell specific to the index, if not generates a new one
	/// </summary>
	/// <returns>The ranking cell.</returns>
	/// <param name="index">Index.</param>
	RankingCell GetRankingCell(int index){
		GameObject rankCellObject = Ranks.ElementAtOrDefault(index) ?? GenerateCell();
		rankCellObject.name = index.ToString("00000");
		return rankCellObject.GetComponent<RankingCell>();
	}
	
	/// <summary>
	/// Generates a new cell and add it to our Ranks list
	/// </summary>
	/// <returns>The cell.</returns>
	GameObject GenerateCell(){
		GameObject rankCellObject = Instantiate (RankingCellPrefab) as GameObject;
		rankCellObject.transform.parent = Grid.transform;
		rankCellObject.transform.localPosition = Vector3.zero;
		rankCellObject.transform.localScale = Vector3.one;
		// Copies TopCell's horizontal anchors so every new cell stretches to the same width as the
		// header.
		rankCellObject.GetComponent<UIWidget>().leftAnchor = TopCell.GetComponent<UIWidget>().leftAnchor;
		rankCellObject.GetComponent<UIWidget>().rightAnchor = TopCell.GetComponent<UIWidget>().rightAnchor;
		Ranks.Add(rankCellObject);
		
		return rankCellObject;
	}
	
	#endregion
}

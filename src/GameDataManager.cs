/*
 * Holds the game's loaded data in one shared manager and keeps the in-memory player in step when
 * saved data is reset. Construction checks the stored data version first. Load fills the bike,
 * teams, league lists, cyclists, logic, stages and player, and starts other managers' loading,
 * once until Unload clears the flag. Stage counts are computed lazily from the stage list, and
 * static helpers spread energy points over a team's cyclists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class GameDataManager : Singleton< GameDataManager > {
	
	private const string DATA_VERSION = "0.17";
	
	private bool isLoaded;
	
	public Dictionary< int, TeamData > TeamDataDictionary;
	
	public List< int > TeamsBronze;
	public List< int > TeamsSilver;
	public List< int > TeamsGold;
	
	public List< CyclistData > CyclistDataList;
	
	public CyclistActionData[] ActionDataArray;
	
	public List< EtapeData > EtapeDataList;
	
	public Player Player;
	
	public int[][] GapOverPelotonParameters;
	
	public BikeData Bike;
	
	protected GameDataManager() {
		// A stored version other than DATA_VERSION resets the saved version and writes the current
		// one.
		string dataVersion = DataLoader.LoadDataVersion();
		
		if ( !DATA_VERSION.Equals( dataVersion ) ) {
			DataSaver.ResetSavedVersion();
			DataSaver.SaveDataVersion( DATA_VERSION );
		}
	}
	
	public void Init()
	{
		
	}
	
	public void Load() {
		// The frame rate is set on every call, even when the data is already loaded.
		Application.targetFrameRate = 60;

		if ( !this.isLoaded ) {
			this.isLoaded = true;
			
			FlurryHelper.StartSession();
			
			this.Bike = DataLoader.LoadBikeInfo();
			
			// Teams load before the category lists and cyclists, since both read
			// TeamDataDictionary.
			this.TeamDataDictionary = DataLoader.LoadTeams();
			this.TeamsBronze = this.TeamDataDictionary.Keys.Where( k => Singleton< GameDataManager >.Instance.TeamDataDictionary[k].Category == LeagueCategory.BRONZE ).ToList();
			this.TeamsSilver = this.TeamDataDictionary.Keys.Where( k => Singleton< GameDataManager >.Instance.TeamDataDictionary[k].Category == LeagueCategory.SILVER ).ToList();
			this.TeamsGold = this.TeamDataDictionary.Keys.Where( k => Singleton< GameDataManager >.Instance.TeamDataDictionary[k].Category == LeagueCategory.GOLD ).ToList();
			
			this.CyclistDataList = DataLoader.LoadCyclists( this.TeamDataDictionary );
			this.ActionDataArray = DataLoader.LoadCyclistLogic();
			
			this.EtapeDataList = DataLoader.LoadEtapes();
			
			Singleton< TourObjectivesManager >.Instance.Load();
			Singleton< ChallengeManager >.Instance.Load();

			this.Player = DataLoader.LoadPlayer();

            this.GapOverPelotonParameters = DataLoader.LoadGapOverPelotonParameters();

			Cyclist.LoadPhysicsCache();

			Map.LoadRoadTiltCache ();

			Singleton< FlurryStatistics >.Instance.LoadAllStatistics();
		}
	}

	public void ResetAllData() {
		DataSaver.ResetAllData();

		this.Player.Team = null;
		this.Player.CurrentEtapeId = 5;

		this.Player.UnlockedLeagues[ LeagueCategory.SILVER ] = false;
		this.Player.UnlockedLeagues[ LeagueCategory.GOLD ] = false;
	}
	
	public void ResetTourData() {
		DataSaver.ResetTourData();
		
		this.Player.Team = null;
		this.Player.CurrentEtapeId = 5;
		this.Player.EnergyPointsAvailable = 0;
		this.Player.CurrentLeagueCategory = LeagueCategory.NONE;
		
		DataSaver.SavePlayer( false );
	}
	
	public void Unload() {
		// Only the flag is cleared; the loaded data stays in place until the next Load replaces
		// it.
		if ( this.isLoaded ) {
			this.isLoaded = false;
		}
	}
	
	private int NumberOfTutorialEtapes = -1;
	
	/// <summary>
	/// -1 marks the count as not yet computed; the first call counts tutorial stages in
	/// EtapeDataList, which must be loaded by then, and later calls return the stored value.
	/// </summary>
	public int GetNumberOfTutorialEtapes() {
		
		if ( this.NumberOfTutorialEtapes < 0 ) {
			this.NumberOfTutorialEtapes = 0;
			
			foreach( EtapeData etapeData in this.EtapeDataList ) {
				if ( etapeData.Type == EtapeType.ETAPE_TUTORIAL ) {
					this.NumberOfTutorialEtapes++;
				}
			}
		}
		
		return this.NumberOfTutorialEtapes;
	}
	
	private int NumberOfNormalEtapes = -1;
	
	public int GetNumberOfNormalEtapes() {
		
		if ( this.NumberOfNormalEtapes < 0 ) {
			this.NumberOfNormalEtapes = 0;
			
			foreach( EtapeData etapeData in this.EtapeDataList ) {
				// Time trials count as normal stages.
				if ( etapeData.Type == EtapeType.ETAPE_NORMAL || etapeData.Type == EtapeType.ETAPE_TIME_TRIAL ) {
					this.NumberOfNormalEtapes++;
				}
			}
		}
		
		return this.NumberOfNormalEtapes;
	}
	
	/// <summary>
	/// Each pass gives one point to the lowest-energy cyclist below 10000, adding 1000 up to that
	/// cap; the loop ends when points run out or every cyclist is full, and leftover points are
	/// returned. Example: energies 3000 and 9500 with 2 points become 5000 and 9500, returning 0.
	/// </summary>
	public static int AutoAssignCyclistEnergy( TeamData teamData, int energyPoints )
	{
		CyclistData lowestCyclistData = null;
		do
		{
			lowestCyclistData = GetTeammateWithLowestAndNotFullEnergy( teamData );
			energyPoints = AddEnergyForCyclist( lowestCyclistData, energyPoints );
		} while( lowestCyclistData != null && energyPoints > 0 );
		
		return energyPoints;
	}
	
	private static CyclistData GetTeammateWithLowestAndNotFullEnergy( TeamData teamData )
	{
		// Starting at 10000 with a strict comparison skips full cyclists, so null comes back when
		// all are full or the list is empty.
		float minEnergy = 10000;
		CyclistData cyclistWithLowestEnergy = null;
		
		foreach( CyclistData cd in teamData.CyclistsDataList )
		{
			if ( minEnergy > cd.Energy )
			{
				cyclistWithLowestEnergy = cd;
				minEnergy = cd.Energy;
			}
		}
		return cyclistWithLowestEnergy;
	}
	
	public static int AddEnergyForCyclist( CyclistData cyclistData, int energyPoints )
	{
		// Zero points, a null cyclist or full energy leave the points unchanged.
		if ( energyPoints > 0 && cyclistData != null
			&& cyclistData.Energy != 10000 )
		{
			cyclistData.Energy = Mathf.Min( cyclistData.Energy + 1000, 10000 );
			energyPoints--;
		}
		return energyPoints;
	}
}

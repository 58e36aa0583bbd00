/*
 * Runs one race stage scene by picking a mode-specific handler in Start and forwarding Unity's
 * lifecycle callbacks and most public queries to it. The stage type and the selected stage id from
 * GameDataManager decide whether that handler is time trial, one of four tutorials or normal play.
 * Other scripts reach the live controller through the static Instance, which is set in Start and
 * cleared in OnDestroy. The controller itself keeps only the started flag, a repeating
 * banner-removal timer and the shared race lists and references.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameplayController : MonoBehaviour 
{
	//static variables
	public static GameplayController Instance;

	//configuration variables
	public MiniMap MiniMap;
	public InGameCamera GameCamera = new InGameCamera();
	public Camera MainCamera;
	public GameObject GameplayUIPrefab;
	public GameObject MapPrefab;
	public GameObject TrackGateFinishPrefab;
	public GameObject TrackGateIntermediateSprintPrefab;
	public GameObject TrackGateMountainPrefab;
	public GameObject TrackGateHardAscFinishPrefab;
	public GameObject TrackGateHardAscIntermediateSprintPrefab;
	public GameObject TrackGateHardAscMountainPrefab;
	public GameObject TrackGateLightAscFinishPrefab;
	public GameObject TrackGateLightAscIntermediateSprintPrefab;
	public GameObject TrackGateLightAscMountainPrefab;
	public GameObject RestockZonePrefab;
	public GameObject CyclistPrefab;
	/// <summary>
	/// Before Map is assigned, reads the type from EtapeDataList using the 1-based SelectedEtapeId,
	/// so a selected id of 5 reads index 4.
	/// </summary>
	public bool IsTimeTrial
	{
		get 
		{ 
			return Map != null ? Map.EtapeData.Type == EtapeType.ETAPE_TIME_TRIAL : Singleton<GameDataManager>.Instance.EtapeDataList[Singleton<GameDataManager>.Instance.Player.SelectedEtapeId - 1].Type == EtapeType.ETAPE_TIME_TRIAL;
		}
	}

	public bool IsTutorial
	{
		get 
		{ 
			return Map != null ? Map.EtapeData.Type == EtapeType.ETAPE_TUTORIAL : Singleton<GameDataManager>.Instance.EtapeDataList[Singleton<GameDataManager>.Instance.Player.SelectedEtapeId - 1].Type == EtapeType.ETAPE_TUTORIAL;
		}
	}

	public List<Team> Teams = new List<Team>();
	public List<Cyclist> Cyclists = new List<Cyclist>();
	public List<Group> Groups = new List<Group>();
	public Map Map;
	public float StartTime;
	public float EndTime;
	public bool EtapeFinished;
	public float CyclistsGroupFinishTime;
	public Group Peloton;
	public Cyclist PlayerLeader;
	public List<Cyclist> PlayerCyclists = new List<Cyclist>();
	public bool Started
	{
		get { return _started; }
	}

	//private variables
	private GameplayControllerHandlerGeneric Adaptee;
	private bool _started;
	/// <summary>
	/// Countdown in seconds for the repeated banner removal in Update.
	/// </summary>
	private float FlurryAdFix = 3f;
	public int PlayerMoneyBeforeTheStage = 0;
	
	private void Start() 
	{
		Instance = this;

		// Load has to run first because the player's selected stage is read right after it.
		Singleton<GameDataManager>.Instance.Load();

		// A selected id of 0 is replaced by 5, so the stage-type lookup below never reads index
		// -1.
		if(Singleton<GameDataManager>.Instance.Player.SelectedEtapeId == 0)
		{
			Singleton<GameDataManager>.Instance.Player.SelectedEtapeId = 5;
		}

		// Time trial is checked first. The tutorial handlers apply only to ids 1 to 4, and any
		// other tutorial id or stage type falls through to the normal handler.
		if(IsTimeTrial)
		{
			Adaptee = new GameplayControllerHandlerTimetrial(this);
		}
		else if(IsTutorial && Singleton<GameDataManager>.Instance.Player.SelectedEtapeId == 1)
		{
			Adaptee = new GameplayControllerHandlerTutorial1(this);
		}
		else if(IsTutorial && Singleton<GameDataManager>.Instance.Player.SelectedEtapeId == 2)
		{
			Adaptee = new GameplayControllerHandlerTutorial2(this);
		}
		else if(IsTutorial && Singleton<GameDataManager>.Instance.Player.SelectedEtapeId == 3)
		{
			Adaptee = new GameplayControllerHandlerTutorial3(this);
		}
		else if(IsTutorial && Singleton<GameDataManager>.Instance.Player.SelectedEtapeId == 4)
		{
			Adaptee = new GameplayControllerHandlerTutorial4(this);
		}
		else
		{
			Adaptee = new GameplayControllerHandlerNormal(this);
		}
		
		Adaptee.Start();
	}

	private void Update()
	{
		Adaptee.Update();

		// While the race runs and is unfinished, the timer counts down frame time, removes the
		// loading banner each time it reaches zero and restarts at 3 seconds.
		if(_started && !EtapeFinished)
		{
			FlurryAdFix -= Time.deltaTime;
			if(FlurryAdFix <= 0)
			{
				FlurryAdFix = 3f;
				FlurryAndroid.removeAd("LOADING_BANNER");
			}
		}
	}
	
	private void LateUpdate() 
	{
		Adaptee.LateUpdate();
	}

	private void OnApplicationPause(bool isPausing)
	{
		// Only pausing is forwarded, so returning to the app leaves the game paused.
		if(isPausing)
		{
			Pause(true);
		}
	}

	private void OnDestroy()
	{
		Adaptee.OnDestroy();

		Instance = null;
	}

	/// <summary>
	/// These forwarders need Start to have assigned the handler first, because Adaptee is null
	/// until then.
	/// </summary>
	public float GetCurrentRaceTime()
	{
		return Adaptee.GetCurrentRaceTime();
	}

	public Cyclist GetCyclistById(int id)
	{
		return Adaptee.GetCyclistById(id);
	}

	public bool IsPaused()
	{
		return Adaptee.IsPaused();
	}

	public void Pause(bool pause)
	{
		Adaptee.Pause(pause);
	}

	public float GetFastForwardingSpeed()
	{
		return Adaptee.GetFastForwardingSpeed();
	}

	public void SetFastForwardingSpeed(float value)
	{
		Adaptee.SetFastForwardingSpeed(value);
	}

	public float GetStartingProgress()
	{
		return Adaptee.StartingProgress;
	}

	public GameplayControllerHandlerGeneric GetAdaptee()
	{
		return Adaptee;
	}

	public void StartGame()
	{
		// The flag is set before the handler starts, so Started already reads true inside the
		// handler's StartGame.
		_started = true;
		Adaptee.StartGame();
	}

	public void Quit()
	{
		Adaptee.Quit();
	}
}

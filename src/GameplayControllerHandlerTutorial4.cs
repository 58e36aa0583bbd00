/*
 * Runs a scripted tutorial stage as a linear step machine on top of the generic gameplay handler.
 * Start finds the sprint and climb gates, deletes the finish gate so the stage has no finish line,
 * and places the riders. Each frame Update re-sorts the riders so index 0 leads, runs the update
 * routines, starts the first step once the start timer runs out, and pulses the minimap icons of
 * the gate the current step is about. SetupStep shows the info box and sets isTutorialPause for
 * each step. UpdateCyclists checks each step's exit condition and advances, and the final fade
 * calls StageFinished, which saves progress and quits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameplayControllerHandlerTutorial4: GameplayControllerHandlerGeneric {
	
	/// <summary>
	/// Steps advance in declaration order through JumpToNextTutorialStep. WAITING_TO_OPEN_INFOBOX
	/// has the same value as WELCOME_MESSAGE, so both names select the same case, and NONE means no
	/// step has been set up yet.
	/// </summary>
	public enum Tutorial4Steps {
		WELCOME_MESSAGE,
		WAITING_TO_OPEN_INFOBOX = WELCOME_MESSAGE,

		WAITING_TO_OPEN_GROUPS_VIEW,
		WAITING_TO_SWITCH_VIEW_TO_PELETON,
		WAITING_TO_OPEN_MINIMAP,
		WAITING_TO_SWITCH_BACK_TO_PLAYER_RIDERS,
		RIDING_TO_GREEN_GATE,
		SHOWING_REGULAR_INFO_AFTER_GREEN_GATE,

		SHOWING_MESSAGE_BEFORE_RIDING_TO_POLKA_GATE,
		RIDING_TO_POLKA_GATE,
		SHOWING_REGULAR_INFO_AFTER_POLKA_GATE,

		LAST_MESSAGE,
		RIDING_OFF,
		FADE_OUT,

		NONE = 1000
	}

	/// <summary>
	/// While true, rider movement and the EndTime clock stop and rider animations are paused;
	/// SetupStep sets it for each step.
	/// </summary>
	private bool isTutorialPause = false;
	public Tutorial4Steps Step = Tutorial4Steps.NONE;

	private Gate GreenGate;
	private Gate PolkaGate;
	private Gate FinishGate;
	/// <summary>
	/// Counts down in Update even while IsPaused is true; when it first reaches zero with Step
	/// still NONE, the welcome step is set up.
	/// </summary>
	private float stepGenericTimer = 5.0f;		// THIS IS IMPORTANT - DOESN'T LET THE PELETON MOVE TOO FAR, BEFORE TUTORIAL STEP IS SET
	/// <summary>
	/// Stays negative until a fade is running; RIDING_OFF sets it to 3 seconds and FADE_OUT counts
	/// it down.
	/// </summary>
	private float fadeOutTimer = -1.0f;
	/// <summary>
	/// Swings between 1 and 2 at 1.5 units per second, so each half of the pulse takes about 0.67
	/// seconds.
	/// </summary>
	private float GateIconScale = 1.0f;
	private bool GateIconAnimationGrowing = true;

	public GameplayControllerHandlerTutorial4( GameplayController Adapter ) : base( Adapter ) {}
	
	public override void Start() {
		base.Start();

		Singleton<StatisticsHelper>.Instance.StartRanking( Adapter.Cyclists );


		StartingProgress = 0.9f;
		SetStartPositionOfCyclists();


		// SETTING UP GATES
		foreach( Gate gate in Adapter.Map.Gates ) {
			if( gate.Data.Type == EtapeGateType.GATE_TYPE_INTERMEDIATE_SPRINT ) {
				GreenGate = gate;
			}

			if( gate.Data.Type == EtapeGateType.GATE_TYPE_POLKA_1
			   || gate.Data.Type == EtapeGateType.GATE_TYPE_POLKA_2
			   || gate.Data.Type == EtapeGateType.GATE_TYPE_POLKA_3
			   || gate.Data.Type == EtapeGateType.GATE_TYPE_POLKA_4
			   || gate.Data.Type == EtapeGateType.GATE_TYPE_POLKA_HC )
			{
				PolkaGate = gate;
			}

			if( gate.Data.Type == EtapeGateType.GATE_TYPE_FINISH_LINE
			   || gate.Data.IsFinishLine )
			{
				FinishGate = gate;
			}

		}

		// The finish gate is taken out of every gate list and destroyed, and the finish data is
		// cleared, so the run ends when the leader reaches Map.LengthInTiles in RIDING_OFF. The
		// map must hold a finish gate, because FinishGate.gameObject is read.
		Adapter.Map.Gates.Remove( FinishGate );
		Adapter.Map.PolkaGates.Remove( FinishGate );
		Adapter.Map.GreenGates.Remove( FinishGate );
		Adapter.Map.LastGateData = null;

		Adapter.Map.FinishingLine = null;

		GameObject.Destroy( FinishGate.gameObject );

		StartingProgress = 1.0f;
	}

	
	public override void Update() {
		if ( !IsPaused() ) {
			// Sorting by descending x puts the leading rider at index 0, which the gate checks,
			// the message names and RIDING_OFF all rely on.
			Adapter.Cyclists = Adapter.Cyclists.OrderByDescending( c => c.transform.localPosition.x ).ToList();
			Adapter.PlayerCyclists = Adapter.PlayerCyclists.OrderByDescending( c => c.transform.localPosition.x ).ToList();

			foreach( Group group in GameplayController.Instance.Groups ) {
				group.UpdateLaneInfo();
			}

			UpdateGroups();
			UpdateMessages();
			UpdateCyclists();
			UpdateSounds();

			Adapter.EndTime += isTutorialPause ? 0.0f : Time.deltaTime * Adapter.GetFastForwardingSpeed();
		}

		if( stepGenericTimer > 0.0f ) {
			stepGenericTimer -= Time.deltaTime;
			if( stepGenericTimer <= 0.0f && Step == Tutorial4Steps.NONE ) {
				JumpToNextTutorialStep();
			}
		}


		// GATE ICONS SCALING
		GateIconScale += ( GateIconAnimationGrowing ? 1.0f : -1.0f ) * 1.5f * Time.deltaTime;
		if( GateIconAnimationGrowing && GateIconScale >= 2.0f ) {
			GateIconAnimationGrowing = false;
		}
		if( !GateIconAnimationGrowing && GateIconScale <= 1.0f ) {
			GateIconAnimationGrowing = true;
		}
		
		// Green gate icons pulse during the welcome step and the steps around the sprint gate, and
		// their pillars shrink by the inverse (scale 2 gives pillar height 0.5). In any other step
		// both go back to unit scale, so no pulse is left behind.
		if( Step == Tutorial4Steps.WAITING_TO_SWITCH_BACK_TO_PLAYER_RIDERS ||
		   Step == Tutorial4Steps.RIDING_TO_GREEN_GATE ||
		   Step == Tutorial4Steps.SHOWING_REGULAR_INFO_AFTER_GREEN_GATE ||
		   Step == Tutorial4Steps.WELCOME_MESSAGE )
		{
			foreach( UISprite uiSprite in GameplayUI.Instance.InGameHUD.Minimap.GreenGatesIcons ) {
				uiSprite.transform.localScale = new Vector3( GateIconScale, GateIconScale, 1.0f );
			}
			foreach( UISprite uiSprite in GameplayUI.Instance.InGameHUD.Minimap.GreenGateIconPillars ) {
				uiSprite.transform.localScale = new Vector3( 1.0f, 1.0f / GateIconScale, 1.0f );
			}
		}
		else {
			foreach( UISprite uiSprite in GameplayUI.Instance.InGameHUD.Minimap.GreenGatesIcons ) {
				uiSprite.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			}
			foreach( UISprite uiSprite in GameplayUI.Instance.InGameHUD.Minimap.GreenGateIconPillars ) {
				uiSprite.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			}
		}

		// The same pattern applies to the climb gate icons, around the climb gate steps.
		if( Step == Tutorial4Steps.SHOWING_MESSAGE_BEFORE_RIDING_TO_POLKA_GATE ||
		   Step == Tutorial4Steps.RIDING_TO_POLKA_GATE ||
		   Step == Tutorial4Steps.SHOWING_REGULAR_INFO_AFTER_POLKA_GATE ||
		   Step == Tutorial4Steps.WELCOME_MESSAGE )
		{
			foreach( UISprite uiSprite in GameplayUI.Instance.InGameHUD.Minimap.PolkaGatesIcons ) {
				uiSprite.transform.localScale = new Vector3( GateIconScale, GateIconScale, 1.0f );
			}
			foreach( UISprite uiSprite in GameplayUI.Instance.InGameHUD.Minimap.PolkaGateIconPillars ) {
				uiSprite.transform.localScale = new Vector3( 1.0f, 1.0f / GateIconScale, 1.0f );
			}
		}
		else {
			foreach( UISprite uiSprite in GameplayUI.Instance.InGameHUD.Minimap.PolkaGatesIcons ) {
				uiSprite.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			}
			foreach( UISprite uiSprite in GameplayUI.Instance.InGameHUD.Minimap.PolkaGateIconPillars ) {
				uiSprite.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			}
		}
	}



	/// <summary>
	/// Calls SetupStep with the step that follows the current one; NONE leads to the welcome step.
	/// FADE_OUT has no case, so a call made there leaves Step as it is.
	/// </summary>
	public void JumpToNextTutorialStep() {
		switch( Step ) {
		case Tutorial4Steps.NONE:
			SetupStep( Tutorial4Steps.WELCOME_MESSAGE );
			break;
		case Tutorial4Steps.WELCOME_MESSAGE:
			SetupStep( Tutorial4Steps.WAITING_TO_OPEN_GROUPS_VIEW );
			break;
		case Tutorial4Steps.WAITING_TO_OPEN_GROUPS_VIEW:
			SetupStep( Tutorial4Steps.WAITING_TO_SWITCH_VIEW_TO_PELETON );
			break;
		case Tutorial4Steps.WAITING_TO_SWITCH_VIEW_TO_PELETON:
			SetupStep( Tutorial4Steps.WAITING_TO_OPEN_MINIMAP );
			break;
		case Tutorial4Steps.WAITING_TO_OPEN_MINIMAP:
			SetupStep( Tutorial4Steps.WAITING_TO_SWITCH_BACK_TO_PLAYER_RIDERS );
			break;
		case Tutorial4Steps.WAITING_TO_SWITCH_BACK_TO_PLAYER_RIDERS:
			SetupStep( Tutorial4Steps.RIDING_TO_GREEN_GATE );
			break;
		case Tutorial4Steps.RIDING_TO_GREEN_GATE:
			SetupStep( Tutorial4Steps.SHOWING_REGULAR_INFO_AFTER_GREEN_GATE );
			break;
		case Tutorial4Steps.SHOWING_REGULAR_INFO_AFTER_GREEN_GATE:
			SetupStep( Tutorial4Steps.SHOWING_MESSAGE_BEFORE_RIDING_TO_POLKA_GATE );
			break;
		case Tutorial4Steps.SHOWING_MESSAGE_BEFORE_RIDING_TO_POLKA_GATE:
			SetupStep( Tutorial4Steps.RIDING_TO_POLKA_GATE );
			break;
		case Tutorial4Steps.RIDING_TO_POLKA_GATE:
			SetupStep( Tutorial4Steps.SHOWING_REGULAR_INFO_AFTER_POLKA_GATE );
			break;
		case Tutorial4Steps.SHOWING_REGULAR_INFO_AFTER_POLKA_GATE:
			SetupStep( Tutorial4Steps.LAST_MESSAGE );
			break;
		case Tutorial4Steps.LAST_MESSAGE:
			SetupStep( Tutorial4Steps.RIDING_OFF );
			break;
		case Tutorial4Steps.RIDING_OFF:
			SetupStep( Tutorial4Steps.FADE_OUT );
			break;
		}
	}
	/// <summary>
	/// Sets up the given step directly and skips the setup of any steps in between.
	/// </summary>
	public void JumpToStep( Tutorial4Steps step ) {
		SetupStep( step );
	}


	/// <summary>
	/// Each case shows or hides the info box using a text key and a button key, hides the player
	/// selection indicators or shows them on selected riders only, and sets the pause flag. Message
	/// steps keep the riders paused and riding steps let them move.
	/// </summary>
	private void SetupStep( Tutorial4Steps step ) {
		// Clears the previous step's glows and blink first, so only the new step's highlights stay
		// on.
		DisableAllGlowing();

		Step = step;
		switch( step ) {
		case Tutorial4Steps.WELCOME_MESSAGE:
			TutorialHelper.SetInfoBoxMessage( true, "ID_TUTORIAL_4_TEXT_1", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty );

			// hide player helper icons
			foreach( Cyclist cyclist in GameplayController.Instance.PlayerCyclists ) {
				cyclist.SelectionIndicator.gameObject.SetActive( false );
			}

			isTutorialPause = true;
			break;
		case Tutorial4Steps.WAITING_TO_OPEN_GROUPS_VIEW:
			GameplayUI.Instance.InGameHUD.ButtonGroupsGlow.gameObject.SetActive( true );

			TutorialHelper.SetInfoBoxMessage( true, "ID_TUTORIAL_4_TEXT_2", null, string.Empty, string.Empty );

			// hide player helper icons
			foreach( Cyclist cyclist in GameplayController.Instance.PlayerCyclists ) {
				cyclist.SelectionIndicator.gameObject.SetActive( false );
			}

			isTutorialPause = true;
			break;
		case Tutorial4Steps.WAITING_TO_SWITCH_VIEW_TO_PELETON:
			TutorialHelper.SetInfoBoxMessage( true, "ID_TUTORIAL_4_TEXT_3", null, string.Empty, string.Empty );
			
			// hide player helper icons
			foreach( Cyclist cyclist in GameplayController.Instance.PlayerCyclists ) {
				cyclist.SelectionIndicator.gameObject.SetActive( false );
			}
			
			isTutorialPause = true;
			
			// Needs at least two minimap groups. DisableAllGlowing turns this blink off again at
			// the next step.
			GameplayUI.Instance.InGameHUD.Minimap.Groups[ 1 ].gameObject.transform.FindChild( "Blink" ).gameObject.SetActive( true );
			break;
		case Tutorial4Steps.WAITING_TO_OPEN_MINIMAP:
			GameplayUI.Instance.InGameHUD.ButtonMapGlow.gameObject.SetActive( true );
			
			TutorialHelper.SetInfoBoxMessage( true, "ID_TUTORIAL_4_TEXT_4", null, string.Empty, string.Empty );
			
			// hide player helper icons
			foreach( Cyclist cyclist in GameplayController.Instance.PlayerCyclists ) {
				cyclist.SelectionIndicator.gameObject.SetActive( false );
			}
			
			isTutorialPause = true;
			
			break;
		case Tutorial4Steps.WAITING_TO_SWITCH_BACK_TO_PLAYER_RIDERS:
			TutorialHelper.SetInfoBoxMessage( true, "ID_TUTORIAL_4_TEXT_5", null, string.Empty, string.Empty );
			
			// hide player helper icons
			foreach( Cyclist cyclist in GameplayController.Instance.PlayerCyclists ) {
				cyclist.SelectionIndicator.gameObject.SetActive( false );
			}
			
			isTutorialPause = true;
			
			break;
		case Tutorial4Steps.RIDING_TO_GREEN_GATE:
			TutorialHelper.SetInfoBoxMessage( false, null, null, string.Empty, string.Empty );
			
			foreach( Cyclist cyclist in GameplayController.Instance.PlayerCyclists ) {
				if( cyclist.CyclistBoxUI.Selected ) {
					cyclist.SelectionIndicator.gameObject.SetActive( true );
				}
			}
			
			isTutorialPause = false;
			
			break;
		case Tutorial4Steps.SHOWING_REGULAR_INFO_AFTER_GREEN_GATE:
			// After Update's sort, Cyclists[0] is the leader, so its name fills the first
			// placeholder of the message.
			TutorialHelper.SetInfoBoxMessage( true, "ID_SPEECH_BOX_ALL_INTERMEDIARYWIN", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", Adapter.Cyclists[ 0 ].data.FullName, string.Empty );
			
			// hide player helper icons
			foreach( Cyclist cyclist in GameplayController.Instance.PlayerCyclists ) {
				cyclist.SelectionIndicator.gameObject.SetActive( false );
			}
			
			isTutorialPause = true;
			
			// The camera follows the rider nearest the gate's x and its offsets are reset. The
			// second argument tells the camera whether that rider is a player rider.
			Cyclist firstRider1 = Helpers.FindClosestCyclist( GameplayController.Instance.Cyclists, GreenGate.Position.x );
			if( firstRider1 != null ) {
				GameplayController.Instance.GameCamera.SetCameraFollowedCyclist( firstRider1, firstRider1 is CyclistPlayer );
				GameplayController.Instance.GameCamera.ResetOffsets();
			}
			
			GameplayUI.Instance.ActionWheelUI.OnCloseClick();
			break;
		case Tutorial4Steps.SHOWING_MESSAGE_BEFORE_RIDING_TO_POLKA_GATE:
			
			
			
			
			TutorialHelper.SetInfoBoxMessage( true, "ID_TUTORIAL_4_TEXT_6", "ID_TUTORIAL_INFO_BOX_BUTTON_OK", string.Empty, string.Empty );
			
			// hide player helper icons
			foreach( Cyclist cyclist in GameplayController.Instance.PlayerCyclists ) {
				cyclist.SelectionIndicator.gameObject.SetActive( false );
			}
			
			isTutorialPause = true;
			
			
			break;
		case Tutorial4Steps.RIDING_TO_POLKA_GATE:
			
			TutorialHelper.SetInfoBoxMessage( false, null, null, string.Empty, string.Empty );
			
			foreach( Cyclist cyclist in GameplayController.Instance.PlayerCyclists ) {
				if( cyclist.CyclistBoxUI.Selected ) {
					cyclist.SelectionIndicator.gameObject.SetActive( true );
				}
			}
			
			isTutorialPause = false;
			
			break;
		case Tutorial4Steps.SHOWING_REGULAR_INFO_AFTER_POLKA_GATE:	
			TutorialHelper.SetInfoBoxMessage( true, "ID_SPEECH_BOX_ALL_FIRSTRIDERSDOWN", "ID_TUTORIAL_INFO_BOX_BUTTON_OK", Localization.Localize( "ID_TUTORIAL_4_MOUNTAIN_NAME" ), Adapter.Cyclists[ 0 ].data.FullName );
			
			// hide player helper icons
			foreach( Cyclist cyclist in GameplayController.Instance.PlayerCyclists ) {
				cyclist.SelectionIndicator.gameObject.SetActive( false );
			}
			
			isTutorialPause = true;
			
			Cyclist firstRider2 = Helpers.FindClosestCyclist( GameplayController.Instance.Cyclists, PolkaGate.Position.x );
			if( firstRider2 != null ) {
				GameplayController.Instance.GameCamera.SetCameraFollowedCyclist( firstRider2, firstRider2 is CyclistPlayer );
				GameplayController.Instance.GameCamera.ResetOffsets();
			}
			
			GameplayUI.Instance.ActionWheelUI.OnCloseClick();
			break;
		case Tutorial4Steps.LAST_MESSAGE:
			TutorialHelper.SetInfoBoxMessage( true, "ID_TUTORIAL_4_TEXT_7", "ID_TUTORIAL_INFO_BOX_BUTTON_FINISH", string.Empty, string.Empty );
			
			// hide player helper icons
			foreach( Cyclist cyclist in GameplayController.Instance.PlayerCyclists ) {
				cyclist.SelectionIndicator.gameObject.SetActive( false );
			}
			
			// Unlike the other message steps, this one leaves the riders moving while its message
			// is shown.
			isTutorialPause = false;
			
			break;
		case Tutorial4Steps.RIDING_OFF:
			TutorialHelper.SetInfoBoxMessage( false, null, null, string.Empty, string.Empty );
			
			foreach( Cyclist cyclist in GameplayController.Instance.PlayerCyclists ) {
				if( cyclist.CyclistBoxUI.Selected ) {
					cyclist.SelectionIndicator.gameObject.SetActive( true );
				}
			}
			
			isTutorialPause = false;

			// Primes the 3 second fade that UpdateCyclists plays once Step becomes FADE_OUT.
			fadeOutTimer = 3.0f;

			break;
		case Tutorial4Steps.FADE_OUT:
			break;
		}
	}


	/// <summary>
	/// Like SetupStep, this reads the second minimap group, so that group must exist.
	/// </summary>
	private void DisableAllGlowing() {
		foreach( Cyclist playerCyclist in Adapter.PlayerCyclists ) {
			playerCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive( false );
			playerCyclist.CyclistBoxUI.GlowClosed.gameObject.SetActive( false );
		}
		GameplayUI.Instance.InGameHUD.ButtonMapGlow.gameObject.SetActive( false );
		GameplayUI.Instance.InGameHUD.ButtonGroupsGlow.gameObject.SetActive( false );

		GameplayUI.Instance.InGameHUD.Minimap.Groups[ 1 ].gameObject.transform.FindChild( "Blink" ).gameObject.SetActive( false );
	}


	protected override void InstantiateCyclistsAndTeams() {
		var parentGo = new GameObject( "Cyclists" );
		
		// Ordering by "is the player's team" puts the player's team first. The filter keeps only
		// that team and bronze category teams, and within each team the leaders are created first.
		foreach( TeamData teamData in Singleton<GameDataManager>.Instance.TeamDataDictionary.Values.OrderByDescending( t => t.TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId ).ToList() ) {
			if( teamData.Category != LeagueCategory.BRONZE && teamData.TeamId != Singleton<GameDataManager>.Instance.Player.Team.TeamId ) {
				continue;
			}
			
			Team team = new Team( teamData );
			foreach( CyclistData c in teamData.CyclistsDataList.OrderByDescending( c => c.IsLeader ) ) {
				Cyclist cyclist = CreateCyclistObject( c, parentGo );
				
				team.AddCyclist( cyclist );
			}
			Adapter.Teams.Add( team );
		}
	}
	/// <summary>
	/// Player riders start near x 5, with leaders one and a half road widths further, each placed
	/// at a random x within one road width. Other riders start ahead, between 95 and 95 plus six
	/// road widths, in a random lane from 0 to 15.
	/// </summary>
	protected override void SetStartPositionOfCyclists() {
		foreach( Cyclist cyclist in Adapter.Cyclists ) {
			if( cyclist is CyclistPlayer ) {
				float xStart = 5f + ( cyclist.data.IsLeader ? MapHelpers.RoadElementWidthInSceneValues * 1.5f : 0f );
				cyclist.Position = new Vector2( Random.Range( xStart, xStart + MapHelpers.RoadElementWidthInSceneValues * 1f ), 0f );
				// The lane comes from the rider's index in the player's team: index 0 gives lane
				// 6, index 4 gives lane 14, and from index 5 on the lane is capped at 15.
				cyclist.RoadLane = cyclist.PreviousRoadLane = Mathf.Min( 15, 6 + Singleton<GameDataManager>.Instance.Player.Team.CyclistsDataList.IndexOf( cyclist.data ) * 2 );
			} else {
				float xStart = 95f;
				cyclist.Position = new Vector2( Random.Range( xStart, xStart + MapHelpers.RoadElementWidthInSceneValues * 6f ), 0f );
				cyclist.RoadLane = cyclist.PreviousRoadLane = Random.Range( 0, 16 );
			}
		}
	}


	public override Cyclist GetCyclistById( int id ) {
		return base.GetCyclistById( id );
	}

	/// <summary>
	/// The base handler moves the riders only while the tutorial is unpaused. After that, the
	/// current step's exit condition is checked, and when it is met the step advances.
	/// </summary>
	protected override void UpdateCyclists() {
		if( !isTutorialPause ) {
			base.UpdateCyclists();
		}

		// ALWAYS PAUSE ANIMATIONS
			foreach( Cyclist cyclist in Adapter.Cyclists ) {
					cyclist.PauseAnimation( isTutorialPause );
				cyclist.Finished = false;
			}
		
		// This step advances as soon as no player rider box is selected.
		if( Step == Tutorial4Steps.WAITING_TO_SWITCH_VIEW_TO_PELETON ) {
			bool isAnyPlayerSelected = false;
			
			foreach( Cyclist cyclist in Adapter.PlayerCyclists ) {

				if( cyclist.CyclistBoxUI.Selected ) {
					isAnyPlayerSelected = true;
					break;
				}
			}
			
			if( isAnyPlayerSelected == false ) {
				JumpToNextTutorialStep ();
			}
		}
		else if( Step == Tutorial4Steps.WAITING_TO_SWITCH_BACK_TO_PLAYER_RIDERS ) {
			// Advances once any player box is selected. Boxes checked before that one get the
			// closed glow, which the next SetupStep clears.
			foreach( Cyclist cyclist in Adapter.PlayerCyclists ) {
				CyclistBox cyclistBox = cyclist.CyclistBoxUI;
				if( cyclistBox.Selected ) {
					JumpToNextTutorialStep();
					break;
				}
				else {
					cyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive( false );
					cyclist.CyclistBoxUI.GlowClosed.gameObject.SetActive( true );
				}
			}
		}
		else if( Step == Tutorial4Steps.RIDING_TO_GREEN_GATE ) {
			// The check runs only after the leader has passed the gate. It advances when more than
			// 15 riders are ranked at the gate, or when any of the first five player riders is
			// ranked, so at least five player riders must exist.
			if( GreenGate.Position.x < Adapter.Cyclists[ 0 ].Position.x ) {
				if( GreenGate.Data.Ranking.Count > 15 ||
				   GreenGate.Data.Ranking.Contains( Adapter.PlayerCyclists[ 0 ].data.CyclistId ) ||
				   GreenGate.Data.Ranking.Contains( Adapter.PlayerCyclists[ 1 ].data.CyclistId ) ||
				   GreenGate.Data.Ranking.Contains( Adapter.PlayerCyclists[ 2 ].data.CyclistId ) ||
				   GreenGate.Data.Ranking.Contains( Adapter.PlayerCyclists[ 3 ].data.CyclistId ) ||
				   GreenGate.Data.Ranking.Contains( Adapter.PlayerCyclists[ 4 ].data.CyclistId ) )
				{
					JumpToNextTutorialStep ();
				}
			}
		}
		else if( Step == Tutorial4Steps.RIDING_TO_POLKA_GATE ) {
			if( PolkaGate.Position.x < Adapter.Cyclists[ 0 ].Position.x ) {
				// Works like the sprint gate check, with a threshold of more than 10 ranked
				// riders.
				if( PolkaGate.Data.Ranking.Count > 10  ||
				   PolkaGate.Data.Ranking.Contains( Adapter.PlayerCyclists[ 0 ].data.CyclistId ) ||
				   PolkaGate.Data.Ranking.Contains( Adapter.PlayerCyclists[ 1 ].data.CyclistId ) ||
				   PolkaGate.Data.Ranking.Contains( Adapter.PlayerCyclists[ 2 ].data.CyclistId ) ||
				   PolkaGate.Data.Ranking.Contains( Adapter.PlayerCyclists[ 3 ].data.CyclistId ) ||
				   PolkaGate.Data.Ranking.Contains( Adapter.PlayerCyclists[ 4 ].data.CyclistId ) )
				{
					JumpToNextTutorialStep();
				}
			}
		}
		else if( Step == Tutorial4Steps.RIDING_OFF ) {
			if( Adapter.Cyclists[ 0 ].GetCurrentTile() >= Adapter.Map.LengthInTiles ) {
				JumpToNextTutorialStep();
			}
		}
		else if( Step == Tutorial4Steps.FADE_OUT ) {
			if( fadeOutTimer > 0.0f ) {
				GameplayUI.Instance.BlackFade.gameObject.SetActive( true );
				// Alpha rises from 0 to 1 as the timer falls from 3 to 0; with 0.75 seconds left,
				// alpha is 0.75. StageFinished contains no yield, so its body runs immediately,
				// and only once, because after that the timer is no longer positive.
				GameplayUI.Instance.BlackFade.alpha = 1.0f - fadeOutTimer / 3.0f;
				fadeOutTimer -= Time.deltaTime;
				if( fadeOutTimer <= 0.0f ) {
					StageFinished();
				}
			}
		}
	}



	/// <summary>
	/// LoadingController reads SCENE_TO_LOAD to choose which scene to load next.
	/// </summary>
	protected override void SetSceneToLoadAfterStageFinished() {
		Globals.SUBSCREEN_TO_LOAD = "StageScreen";
		Globals.SCENE_TO_LOAD = "Tour";
	}
	protected override IEnumerator StageFinished() {
		// The counter advances only when it equals this stage's id minus one (counter 3 on stage 4
		// becomes 4), so replaying an earlier tutorial leaves it unchanged.
		if( Singleton<GameDataManager>.Instance.Player.CurrentTutorialId == Adapter.Map.EtapeData.EtapeId - 1 ) {
			Singleton<GameDataManager>.Instance.Player.CurrentTutorialId++;
		}

		DataSaver.SavePlayer( false );
		
		Quit();
		return null;
	}

	
	/// <summary>
	/// These overrides are empty, so the tutorial skips the base handler's messages, name labels,
	/// yellow ranking, objectives, challenges, energy and jersey handling.
	/// </summary>
	protected override void UpdateMessages() {
	}
	protected override void UpdateShownCyclistNames() {
	}
	protected override void UpdateVirtualYellowRanking( bool force ) {
	}
	protected override void HandlingTourObjectives() {
	}
	protected override void HandlingChallenges() {
	}
	protected override void HandlingEnergyAtStateEnd() {
	}
	protected override void HandlingCyclistJerseys() {
	}
}

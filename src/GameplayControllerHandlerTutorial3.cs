/*
 * Runs the third tutorial stage as a two-rider scene on a map stripped of its normal gates: the
 * player's climber and one opponent from another team. Start clears the gates and keeps the
 * restock gate's data, and each Update moves the ride along while it is not paused and pulses the
 * minimap restock icon. A linear step machine drives the lesson: JumpToNextTutorialStep picks the
 * step after Step, and SetupStep applies that step's info box, glows, selection indicator and
 * isTutorialPause flag. Riding steps advance themselves from UpdateCyclists once their condition
 * holds, and FADE_OUT ends the stage by saving progress and quitting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameplayControllerHandlerTutorial3 : GameplayControllerHandlerGeneric
{
	/// <summary>
	/// Both riders are created in InstantiateCyclistsAndTeams and are read throughout the step
	/// logic and per-frame updates.
	/// </summary>
	public Cyclist MainCyclist;
	public Cyclist OponnentCyclist;

	/// <summary>
	/// NONE has the value 1000, outside the run of steps, and the first jump from it goes to
	/// WELCOME_MESSAGE.
	/// </summary>
	public Tutorial3Steps Step = Tutorial3Steps.NONE;
	/// <summary>
	/// While true, UpdateCyclists skips rider movement and freezes animations, and Update stops
	/// adding to EndTime; steps that wait for a button or a wheel choice set it.
	/// </summary>
	private bool isTutorialPause = false;
	/// <summary>
	/// Counted down in Update; reaching zero while Step is still NONE starts the lesson, so the
	/// welcome box appears about 5 seconds in.
	/// </summary>
	private float stepGenericTimer = 5;

	/// <summary>
	/// Stays negative until RIDING_OFF sets it to 3, and only the FADE_OUT branch of UpdateCyclists
	/// counts it down.
	/// </summary>
	private float fadeOutTimer = -1;

    /// <summary>
    /// Its TilePosition marks where the attack is cut off and where GOING_TO_RESTOCK_ZONE ends.
    /// </summary>
    private EtapeGateData RestockGateData;
    /// <summary>
    /// Minimap icon pulse, bounced between 1 and 2 by Update; the flag below gives the direction.
    /// </summary>
    private float RestockGateIconScale = 1f;
    private bool RestockGateIconAnimationGrowing = true;


    public GameplayControllerHandlerTutorial3(GameplayController Adapter) : base(Adapter){}

	public override void Start()
	{
		base.Start();
        // StartingProgress is 0.9 while riders are placed and gates are rebuilt, and 1 once Start
        // is done.
        StartingProgress = 0.9f;
        SetStartPositionOfCyclists();

		// Both riders start at 10000 energy; the attack step drains the main rider toward a floor
		// of 3000.
		MainCyclist.VirtualEnergy = 10000;
		OponnentCyclist.VirtualEnergy = 10000;	

        // destroy normal gates
        foreach (Gate gate in Adapter.Map.Gates)
        {
            Object.Destroy(gate.gameObject);
        }
        // The collections are cleared after their objects are destroyed, and the last-gate and
        // finish references are dropped too, so no normal gate remains in play.
        Adapter.Map.Gates.Clear();
        Adapter.Map.PolkaGates.Clear();
        Adapter.Map.GreenGates.Clear();
        Adapter.Map.LastGateData = null;
        Adapter.Map.FinishingLine = null;

        // Fetch GateData
        foreach (EtapeGateData gateData in Adapter.Map.EtapeData.EtapeGateDataDictionary.Values)
        {
            // If several restock gates exist, the last one met in dictionary order is kept.
            if(gateData.Type == EtapeGateType.GATE_TYPE_RESTOCK)
            {
                this.RestockGateData = gateData;
            }
        }

        StartingProgress = 1f;
    }

	public override void Update()
	{
		if (!IsPaused())	
		{
			// Both lists are re-sorted every frame by x, descending, so index 0 is the rider
			// furthest along the road.
			Adapter.Cyclists = Adapter.Cyclists.OrderByDescending(c => c.transform.localPosition.x).ToList();
			Adapter.PlayerCyclists = Adapter.PlayerCyclists.OrderByDescending(c => c.transform.localPosition.x).ToList();
			foreach(Group group in GameplayController.Instance.Groups)
			{
				group.UpdateLaneInfo();
			}
			UpdateCyclists();
			
			UpdateSounds();
			
			// EndTime grows only outside a tutorial pause and scales with fast-forward speed; at
			// speed 2, a 0.02 s frame adds 0.04.
			Adapter.EndTime += isTutorialPause ? 0 : Time.deltaTime * Adapter.GetFastForwardingSpeed();
        }

		if (stepGenericTimer > 0) 
		{
			stepGenericTimer -= Time.deltaTime;
			// The Step check keeps a later step from being skipped if the timer is still running.
			if (stepGenericTimer <= 0 && Step == Tutorial3Steps.NONE) 
			{
				JumpToNextTutorialStep ();
			}
		}

        // The icon pulses only in the three restock-zone steps; any other step resets it to scale
        // 1.
        if(Step == Tutorial3Steps.MESSAGE_ABOUT_RESTOCK_ZONE || Step == Tutorial3Steps.GOING_TO_RESTOCK_ZONE || Step == Tutorial3Steps.REACHED_RESTOCK_ZONE)
        {
            // The scale changes by 1.5 per second, so going from 1 to 2 takes about 0.67 s and a
            // full cycle about 1.33 s.
            RestockGateIconScale += ((RestockGateIconAnimationGrowing ? 1f : -1f) * 1.5f) * Time.deltaTime;

            if(RestockGateIconAnimationGrowing && RestockGateIconScale >= 2f)
            {
                RestockGateIconAnimationGrowing = false;
            }

            if(!RestockGateIconAnimationGrowing && RestockGateIconScale <= 1f)
            {
                RestockGateIconAnimationGrowing = true;
            }

            GameplayUI.Instance.InGameHUD.Minimap.RestockGateIcon.transform.localScale = new Vector3(RestockGateIconScale, RestockGateIconScale, 1f);
            // The pillar's height is the inverse of the icon scale: at icon scale 2, the pillar is
            // at 0.5.
            GameplayUI.Instance.InGameHUD.Minimap.RestockGateIconPillar.transform.localScale = new Vector3 (1f, 1 / RestockGateIconScale, 1f);
        }
        else
        {
            GameplayUI.Instance.InGameHUD.Minimap.RestockGateIcon.transform.localScale = new Vector3(1f, 1f, 1f);
            GameplayUI.Instance.InGameHUD.Minimap.RestockGateIconPillar.transform.localScale = new Vector3 (1f, 1f, 1f);
        }
    }

	///  Used by the "Next"/"Done" button in the tutorial.
	public void JumpToNextTutorialStep()
	{
		// Besides the button, Update calls this once after the start timer, and UpdateCyclists
		// calls it when a riding step's condition is met. Each case moves exactly one step
		// forward; FADE_OUT has no case, so calls made after the fade begins change nothing.
		switch (Step) 
		{
		case Tutorial3Steps.NONE:
			SetupStep(Tutorial3Steps.WELCOME_MESSAGE);	
			break;

		case Tutorial3Steps.WELCOME_MESSAGE:
			SetupStep(Tutorial3Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_ATTACK);	
			break;

		case Tutorial3Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_ATTACK:
			SetupStep(Tutorial3Steps.WAITING_TO_CHOSE_ATTACK_ACTION);	
			break;

		case Tutorial3Steps.WAITING_TO_CHOSE_ATTACK_ACTION:
			SetupStep(Tutorial3Steps.RIDING_ATTACKING);	
			break;
			
		case Tutorial3Steps.RIDING_ATTACKING:
			SetupStep(Tutorial3Steps.MESSAGE_ABOUT_RESTOCK_ACTIONS);	
			break;

		case Tutorial3Steps.MESSAGE_ABOUT_RESTOCK_ACTIONS:
			SetupStep(Tutorial3Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_EAT);	
			break;

		case Tutorial3Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_EAT:
			SetupStep(Tutorial3Steps.WAITING_TO_CHOSE_EAT_ACTION);	
			break;

		case Tutorial3Steps.WAITING_TO_CHOSE_EAT_ACTION:
			SetupStep(Tutorial3Steps.RIDING_WHILE_EATING);	
			break;

		case Tutorial3Steps.RIDING_WHILE_EATING:
			SetupStep(Tutorial3Steps.RIDING_WHILE_EATING_FINISHED);	
			break;

		case Tutorial3Steps.RIDING_WHILE_EATING_FINISHED:
			SetupStep(Tutorial3Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_DRINK);	
			break;

		case Tutorial3Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_DRINK:
			SetupStep(Tutorial3Steps.WAITING_TO_CHOSE_DRINK_ACTION);	
			break;

		case Tutorial3Steps.WAITING_TO_CHOSE_DRINK_ACTION:
			SetupStep(Tutorial3Steps.RIDING_WHILE_DRINKING);	
			break;

		case Tutorial3Steps.RIDING_WHILE_DRINKING:
			SetupStep(Tutorial3Steps.RIDING_WHILE_DRINKING_FINISHED);	
			break;

		case Tutorial3Steps.RIDING_WHILE_DRINKING_FINISHED:
			SetupStep(Tutorial3Steps.MESSAGE_ABOUT_RESTOCK_ZONE);	
			break;

		case Tutorial3Steps.MESSAGE_ABOUT_RESTOCK_ZONE:
			SetupStep(Tutorial3Steps.GOING_TO_RESTOCK_ZONE);	
			break;

        case Tutorial3Steps.GOING_TO_RESTOCK_ZONE:
            SetupStep(Tutorial3Steps.REACHED_RESTOCK_ZONE);	
			break;

        case Tutorial3Steps.REACHED_RESTOCK_ZONE:
            SetupStep(Tutorial3Steps.RIDING_OFF);	
			break;

		case Tutorial3Steps.RIDING_OFF:
			SetupStep(Tutorial3Steps.FADE_OUT);	
			break;
		}
	}
	
	private void SetupStep(Tutorial3Steps step)
	{
		// Every glow from the previous step is cleared first, and each case re-enables only the
		// one it needs; Step is set before the switch, so the new step is visible to the next
		// frame's checks.
		DisableAllGlowing ();
		Step = step;
		switch(step)
		{
		case Tutorial3Steps.WELCOME_MESSAGE:
			TutorialHelper.SetInfoBoxMessage (true, "ID_TUTORIAL_3_TEXT_1", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
			MainCyclist.SelectionIndicator.gameObject.SetActive (false);
			isTutorialPause = true;
			// The opponent's state is replaced here for the welcome pause and set back to its
			// default state when riding resumes in RIDING_ATTACKING.
			OponnentCyclist.State = CyclistState.GetAlwaysPossibleState (OponnentCyclist);
			break;

		case Tutorial3Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_ATTACK:
			TutorialHelper.SetInfoBoxMessage (true, "ID_TUTORIAL_3_TEXT_2", null, string.Empty, string.Empty);
			MainCyclist.SelectionIndicator.gameObject.SetActive (false);
			isTutorialPause = true;
			MainCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive (true);
			break;
			
		case Tutorial3Steps.WAITING_TO_CHOSE_ATTACK_ACTION:
			TutorialHelper.SetInfoBoxMessage (false, null, null, string.Empty, string.Empty);
			MainCyclist.SelectionIndicator.gameObject.SetActive (true);
			// Across the attack, eat and drink wheel steps, the first argument goes 3, 4, 5, and
			// the fourth and then the fifth boolean switch to true.
			TutorialHelper.EnableActionWheel (3, true, true, true, false, false, true, true, true);
			isTutorialPause = true;
			GameplayUI.Instance.ActionWheelUI.AttackButtonGlow.gameObject.SetActive (true);
			break;

        case Tutorial3Steps.RIDING_ATTACKING:
            // The opponent is placed ahead again at 1.6 times the close offset (start used 2
            // times) just as the pause lifts.
            OponnentCyclist.Position = MainCyclist.Position + TutorialHelper.GetCloseAlmostOnScreenPosition() * 1.6f;
            OponnentCyclist.State = CyclistState.GetDefaultState (OponnentCyclist);
            TutorialHelper.SetInfoBoxMessage(true, "ID_TUTORIAL_3_TEXT_3", null, string.Empty, string.Empty);
            MainCyclist.SelectionIndicator.gameObject.SetActive (false);
            isTutorialPause = false;
			break;

		case Tutorial3Steps.MESSAGE_ABOUT_RESTOCK_ACTIONS:
			TutorialHelper.SetInfoBoxMessage(true, "ID_TUTORIAL_3_TEXT_4", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
            MainCyclist.SelectionIndicator.gameObject.SetActive (false);
            isTutorialPause = true;
			break;
			
		case Tutorial3Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_EAT:
			TutorialHelper.SetInfoBoxMessage(true, "ID_TUTORIAL_3_TEXT_5", null, string.Empty, string.Empty);
			MainCyclist.SelectionIndicator.gameObject.SetActive (false);
			isTutorialPause = true;
			MainCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive (true);
			break;
			
		case Tutorial3Steps.WAITING_TO_CHOSE_EAT_ACTION:
			// Both counters show one item before eating; the drink step sets the gel counter to
			// 0x. The heartbeat is set to 140 here and back to 60 after drinking.
			GameplayUI.Instance.ActionWheelUI.GelButtonCounterLabel.text = "1x";
			GameplayUI.Instance.ActionWheelUI.WaterButtonCounterLabel.text = "1x";
			MainCyclist.Heartbeat = 140f;
			TutorialHelper.SetInfoBoxMessage (false, null, null, string.Empty, string.Empty);
			MainCyclist.SelectionIndicator.gameObject.SetActive (true);
			TutorialHelper.EnableActionWheel (4, true, true, true, true, false, true, true, true);
			isTutorialPause = true;
			GameplayUI.Instance.ActionWheelUI.GelButtonGlow.gameObject.SetActive (true);
			break;
	
		case Tutorial3Steps.RIDING_WHILE_EATING:
			TutorialHelper.SetInfoBoxMessage (false, null, null, string.Empty, string.Empty);
            MainCyclist.SelectionIndicator.gameObject.SetActive (false);
            isTutorialPause = false;
			break;
			
		case Tutorial3Steps.RIDING_WHILE_EATING_FINISHED:
			// The 90 passed as a message argument matches the value UpdateCyclists pins both
			// cooldown timers to every frame.
			TutorialHelper.SetInfoBoxMessage (true, "ID_TUTORIAL_3_TEXT_6", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", 90f.ToString(), string.Empty);
            MainCyclist.SelectionIndicator.gameObject.SetActive (false);
            isTutorialPause = true;
			break;

		case Tutorial3Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_DRINK:
			TutorialHelper.SetInfoBoxMessage (true, "ID_TUTORIAL_3_TEXT_7", null, string.Empty, string.Empty);
            MainCyclist.SelectionIndicator.gameObject.SetActive (false);
			isTutorialPause = true;
			MainCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive (true);
			break;

		case Tutorial3Steps.WAITING_TO_CHOSE_DRINK_ACTION:
			TutorialHelper.SetInfoBoxMessage (false, null, null, string.Empty, string.Empty);
            MainCyclist.SelectionIndicator.gameObject.SetActive (true);
            GameplayUI.Instance.ActionWheelUI.GelButtonCounterLabel.text = "0x";
            GameplayUI.Instance.ActionWheelUI.WaterButtonCounterLabel.text = "1x";
			TutorialHelper.EnableActionWheel (5, true, true, true, true, true, true, true, true);
			isTutorialPause = true;
			GameplayUI.Instance.ActionWheelUI.WaterButtonGlow.gameObject.SetActive (true);
			break;

		case Tutorial3Steps.RIDING_WHILE_DRINKING:
			TutorialHelper.SetInfoBoxMessage (false, null, null, string.Empty, string.Empty);
			MainCyclist.SelectionIndicator.gameObject.SetActive (false);
			isTutorialPause = false;
			break;

		case Tutorial3Steps.RIDING_WHILE_DRINKING_FINISHED:
			MainCyclist.Heartbeat = 60f;
			TutorialHelper.SetInfoBoxMessage (true, "ID_TUTORIAL_3_TEXT_8", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", 90f.ToString(), string.Empty);
			MainCyclist.SelectionIndicator.gameObject.SetActive (false);
			isTutorialPause = true;
			break;

        case Tutorial3Steps.MESSAGE_ABOUT_RESTOCK_ZONE:
            TutorialHelper.SetInfoBoxMessage (true, "ID_TUTORIAL_3_TEXT_9", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
            MainCyclist.SelectionIndicator.gameObject.SetActive (false);
            isTutorialPause = true;
            break;

		case Tutorial3Steps.GOING_TO_RESTOCK_ZONE:
			TutorialHelper.SetInfoBoxMessage (false, null, null, string.Empty, string.Empty);
			MainCyclist.SelectionIndicator.gameObject.SetActive (true);
			isTutorialPause = false;
			break;
		
        case Tutorial3Steps.REACHED_RESTOCK_ZONE:
            // Only this step's box uses the finish button label, and pressing it moves to
            // RIDING_OFF.
            TutorialHelper.SetInfoBoxMessage (true, "ID_TUTORIAL_3_TEXT_10", "ID_TUTORIAL_INFO_BOX_BUTTON_FINISH", string.Empty, string.Empty);
			MainCyclist.SelectionIndicator.gameObject.SetActive (false);
			isTutorialPause = true;
			break;

        case Tutorial3Steps.RIDING_OFF:
			TutorialHelper.SetInfoBoxMessage (false, null, null, string.Empty, string.Empty);
			MainCyclist.SelectionIndicator.gameObject.SetActive (true);
			isTutorialPause = false;
			// The 3-second timer is set here but only counts down once Step becomes FADE_OUT, when
			// the rider reaches the map end. SetupStep(FADE_OUT) has no case, so isTutorialPause
			// stays false through the fade.
			fadeOutTimer = 3;
			break;
		}
	}

	/// <summary>
	/// Turns off the four highlights that SetupStep uses: the cyclist box glow and the attack,
	/// water and gel button glows.
	/// </summary>
	private void DisableAllGlowing()
	{
		MainCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive (false);
		GameplayUI.Instance.ActionWheelUI.AttackButtonGlow.gameObject.SetActive (false);
		GameplayUI.Instance.ActionWheelUI.WaterButtonGlow.gameObject.SetActive (false);
		GameplayUI.Instance.ActionWheelUI.GelButtonGlow.gameObject.SetActive (false);
	}

	protected override void InstantiateCyclistsAndTeams()
	{
		GameObject CyclistsContainer = new GameObject("Cyclists");
		
		Team mainCyclistTeam = new Team(Singleton<GameDataManager>.Instance.Player.Team);	// The player's team.
		Adapter.Teams.Add(mainCyclistTeam);
		// Find returns the first CLIMBER in the player's team data, and that rider also becomes
		// PlayerLeader.
		CyclistData cyclistData = mainCyclistTeam.data.CyclistsDataList.Find(c => c.Type == CyclistType.CLIMBER);
		MainCyclist = CreateCyclistObject(cyclistData, CyclistsContainer);
		mainCyclistTeam.AddCyclist(MainCyclist);
		GameplayController.Instance.PlayerLeader = MainCyclist;

		// The opponent team is the first one, in dictionary order, that is not the player's and is
		// listed in TeamsGold; its first cyclist data is used.
		Team opponnentCyclistTeam = new Team(Singleton<GameDataManager>.Instance.TeamDataDictionary.Values.ToList().Find(t => t.TeamId != mainCyclistTeam.data.TeamId && Singleton<GameDataManager>.Instance.TeamsGold.Contains(t.TeamId)));	// The opponnent's team.
		Adapter.Teams.Add(opponnentCyclistTeam);
		CyclistData opponnentCyclistData = opponnentCyclistTeam.data.CyclistsDataList[0];
		OponnentCyclist = CreateCyclistObject(opponnentCyclistData, CyclistsContainer);
		opponnentCyclistTeam.AddCyclist(OponnentCyclist);
	}

	protected override void SetStartPositionOfCyclists()
	{
		MainCyclist.SetStartPosition (false);
		OponnentCyclist.SetStartPosition (false);
		// Avoid the starting gates.
		MainCyclist.Position = new Vector2 (MapHelpers.RoadElementWidthInSceneValues * 3f, 0f);
		OponnentCyclist.Position = MainCyclist.Position + TutorialHelper.GetCloseAlmostOnScreenPosition () * 2f;
	}
	
	public override Cyclist GetCyclistById(int id)
	{
		// Only the two tutorial riders can be found; any other id gives null.
		if (id == MainCyclist.data.CyclistId)
			return MainCyclist;
		if (id == OponnentCyclist.data.CyclistId)
			return OponnentCyclist;
		return null;
	}
	
	protected override void UpdateCyclists()
	{
		// Movement runs only outside a pause, but the animation calls below run every frame so
		// that paused riders stay shown and frozen.
		if (!isTutorialPause)
		{
			MainCyclist.UpdateCyclist (false);
			OponnentCyclist.UpdateCyclist(false);
		}
		// By default show the animations, and "correct" while in the tutorial.
		MainCyclist.ShowAnimations (true);
		OponnentCyclist.ShowAnimations (true);
		MainCyclist.PauseAnimation (isTutorialPause);
		OponnentCyclist.PauseAnimation (isTutorialPause);
		MainCyclist.Finished = false;
		OponnentCyclist.Finished = false;
		// Lanes are forced each frame: the main rider in lane 8, the opponent in lane 10.
		int tutorialLaneNumber = 8;
		MainCyclist.RoadLane = tutorialLaneNumber;
		OponnentCyclist.RoadLane = tutorialLaneNumber + 2;
        // Both cooldowns are reset to 90 every frame, so they never run down during the tutorial.
        MainCyclist.ConsumableGelRequestCooldownTimer = 90f;
        MainCyclist.WaterBottleRequestCooldownTimer = 90f;

        if(Step == Tutorial3Steps.RIDING_ATTACKING)
		{
			// During the attack the rider gets an extra push of a third of its slope velocity per
			// second, and its heartbeat rises 6 per second up to 140. Energy falls by 666.6667 per
			// second down to 3000, so starting from 10000 it reaches the floor after about 10.5 s.
			MainCyclist.Position += (MainCyclist.VelocitySlopesInfluence / 3f) * Time.deltaTime;
			MainCyclist.Heartbeat = Mathf.Min(140f, MainCyclist.Heartbeat + 6f * Time.deltaTime);
			MainCyclist.VirtualEnergy = Mathf.Max (3000f, MainCyclist.VirtualEnergy - 666.6667f*Time.deltaTime);

            // Within 25 tiles of the gate the attack is forced off; for example, with the gate at
            // tile 200, tile 176 gives 201 > 200.
            if (MainCyclist.GetCurrentTile() + 25 > RestockGateData.TilePosition)
            {
                MainCyclist.State = CyclistState.GetDefaultState(MainCyclist);
            }

			// Any action other than ATTACK ends the step, whether it comes from the cutoff above
			// or from the attack ending by itself.
			if(MainCyclist.State.Action != (CyclistActionType.ATTACK))
			{
				JumpToNextTutorialStep();
			}
		}
		else if (Step == Tutorial3Steps.RIDING_WHILE_EATING) 
		{
			if (MainCyclist.ConsumableGelEatingTimer < 0)
			{
				JumpToNextTutorialStep();
			}
		}
		else if (Step == Tutorial3Steps.RIDING_WHILE_DRINKING) 
		{
			if (MainCyclist.WaterBottleDrinkingTimer < 0)
			{
				JumpToNextTutorialStep();
			}
		} 
		else if (Step == Tutorial3Steps.GOING_TO_RESTOCK_ZONE) 
		{
            // The step ends once the rider's tile reaches or passes the restock gate's tile.
            if(MainCyclist.GetCurrentTile() >= RestockGateData.TilePosition)
            {
                JumpToNextTutorialStep();
            }
		}
		else if (Step == Tutorial3Steps.RIDING_OFF)
		{
			// The stage ends when the rider's x reaches the map length in scene units.
			if(MainCyclist.Position.x >= Adapter.Map.LengthInSceneValue)
			{
				JumpToNextTutorialStep();
			}
		}
		else if (Step == Tutorial3Steps.FADE_OUT)
		{
			if(fadeOutTimer > 0)
			{
				GameplayUI.Instance.BlackFade.gameObject.SetActive(true);
				// Alpha is 1 - timer/3: the fade starts at 0 with 3 s left, is at 0.5 with 1.5 s
				// left and is near 1 at the end.
				GameplayUI.Instance.BlackFade.alpha = 1f - fadeOutTimer / 3f;
				
				fadeOutTimer -= Time.deltaTime;
				// StageFinished contains no yield, so this call runs its body at once even though
				// its result is not iterated.
				if(fadeOutTimer <= 0)
					StageFinished();
			}
		}

		// The opponent keeps a slow-pace or ride-along state; any other state is reset to default
		// each frame.
		if(!(OponnentCyclist.State is CyclistSlowPaceState || OponnentCyclist.State is CyclistRideAlongState))
			OponnentCyclist.State = CyclistState.GetDefaultState(OponnentCyclist);
	}

	protected override void SetSceneToLoadAfterStageFinished()
	{
		// These globals pick the tour stage screen as the destination once the stage finishes.
		Globals.SUBSCREEN_TO_LOAD = "StageScreen";
		Globals.SCENE_TO_LOAD = "Tour";
	}

    protected override IEnumerator StageFinished()
    {
        // Progress advances only when the stored id is exactly one below this stage's id; for
        // stage id 3, a stored 2 becomes 3, while a replay with 3 stays at 3.
        if (Singleton<GameDataManager>.Instance.Player.CurrentTutorialId == Adapter.Map.EtapeData.EtapeId - 1)
        {
            Singleton<GameDataManager>.Instance.Player.CurrentTutorialId++;
        }

        // The player is saved before Quit, so the tutorial id change is written first.
        DataSaver.SavePlayer(false);
        Quit();

        return null;
    }

	/// <summary>
	/// These empty bodies replace the base versions, so none of this work runs in this tutorial.
	/// </summary>
	protected override void UpdateShownCyclistNames() {}
	protected override void UpdateVirtualYellowRanking(bool force) {}
	protected override void HandlingTourObjectives() {}

    protected override void UpdateMessages()
    {
	}

    protected override void UpdateGroups()
    {
    }

	protected override void HandlingChallenges() {}
	protected override void HandlingEnergyAtStateEnd() {}
	protected override void HandlingCyclistJerseys() {}

	public enum Tutorial3Steps
	{
		WELCOME_MESSAGE,
		WAITING_TO_OPEN_ACTION_WHEEL_TO_ATTACK,
		WAITING_TO_CHOSE_ATTACK_ACTION,
		RIDING_ATTACKING,
		/// <summary>
		/// METER_QTE_ANIMATION has the same value as RIDING_ATTACKING, so any switch or comparison
		/// treats the two as one step.
		/// </summary>
		METER_QTE_ANIMATION = RIDING_ATTACKING,
		MESSAGE_ABOUT_RESTOCK_ACTIONS,
		WAITING_TO_OPEN_ACTION_WHEEL_TO_EAT,
		WAITING_TO_CHOSE_EAT_ACTION,
		RIDING_WHILE_EATING,
		RIDING_WHILE_EATING_FINISHED,
		WAITING_TO_OPEN_ACTION_WHEEL_TO_DRINK,
		WAITING_TO_CHOSE_DRINK_ACTION,
		RIDING_WHILE_DRINKING,
		RIDING_WHILE_DRINKING_FINISHED,
        MESSAGE_ABOUT_RESTOCK_ZONE,
		GOING_TO_RESTOCK_ZONE,
        REACHED_RESTOCK_ZONE,
        RIDING_OFF,
        FADE_OUT,
        NONE = 1000
	}

}

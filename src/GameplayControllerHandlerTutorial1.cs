/*
 * Runs the first tutorial stage as a step machine that advances by frames and outside calls.
 * Update moves the ride and, five seconds in, opens the first step. From then on, each
 * JumpToNextTutorialStep call moves Step forward one value, and SetupStep shows that step's
 * message, glow or action wheel. isTutorialPause is set at the welcome message and cleared at
 * riding off, and it freezes the rider and the stage clock in between. Once the rider passes the
 * map's length, a three-second fade runs, then StageFinished saves progress and quits.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Tutorial stage 1: the player's leader rides alone and learns the action wheel: opening it from the
/// rider's box, then slowing down and riding along. Messages pause the ride; the tutorial ends riding
/// off to the finish, fading out and going back to the Tour's stage screen.
/// </summary>
public class GameplayControllerHandlerTutorial1 : GameplayControllerHandlerGeneric
{
	public enum Tutorial1Steps
	{
		WELCOME_MESSAGE,
		WAITING_FOR_USER_TAP_TO_OPEN_ACTION_WHEEL,
		WAITING_TO_CHOSE_ACTION_WHEEL_ACTION,
		WAITING_TO_OPEN_ACTION_WHEEL_TO_SLOW_DOWN,
		WAITING_TO_CHOSE_SLOW_PACE_ACTION,
		WAITING_TO_OPEN_ACTION_WHEEL_TO_RIDE_ALONG,
		WAITING_TO_CHOSE_RIDE_ALONG_ACTION,
		LAST_MESSAGE,
		RIDING_OFF,
		FADE_OUT,
		/// <summary>Before the first step; JumpToNextTutorialStep starts with WELCOME_MESSAGE.</summary>
		NONE = 1000
	}

	public Cyclist ControlledCyclist;
	public Tutorial1Steps Step = Tutorial1Steps.NONE;

	private bool isTutorialPause = false;
	/// <summary>
	/// Seconds before the first step opens; it counts down even while the game is paused, since
	/// that code sits outside the IsPaused check.
	/// </summary>
	private float stepGenericTimer = 5;
	/// <summary>
	/// Seconds left in the fade to black; it stays -1 until RIDING_OFF sets it to 3.
	/// </summary>
	private float fadeOutTimer = -1;

	public GameplayControllerHandlerTutorial1(GameplayController Adapter) : base(Adapter) { }

	public override void Start()
	{
		base.Start();
		StartingProgress = 0.9f;
		SetStartPositionOfCyclists();
		ControlledCyclist.VirtualEnergy = 10000;
		StartingProgress = 1f;
	}

	public override void Update()
	{
		if (!IsPaused())
		{
			foreach (Group group in GameplayController.Instance.Groups)
				group.UpdateLaneInfo();
			UpdateCyclists();
			// The stage clock stands still during the tutorial pause and otherwise runs at the
			// fast-forward speed; a 0.02 s frame at speed 2 adds 0.04 s.
			Adapter.EndTime += isTutorialPause ? 0 : Time.deltaTime * Adapter.GetFastForwardingSpeed();
		}
		if (stepGenericTimer > 0)
		{
			stepGenericTimer -= Time.deltaTime;
			if (stepGenericTimer <= 0 && Step == Tutorial1Steps.NONE)
				JumpToNextTutorialStep();
		}
	}

	/// <summary>Moves on to the step after the current one (the info box button, box taps, wheel choices).</summary>
	public void JumpToNextTutorialStep()
	{
		// NONE is 1000, above FADE_OUT, so it needs its own case; the second check stops at
		// FADE_OUT, so later calls do nothing.
		if (Step == Tutorial1Steps.NONE)
			SetupStep(Tutorial1Steps.WELCOME_MESSAGE);
		else if (Step < Tutorial1Steps.FADE_OUT)
			SetupStep(Step + 1);
	}

	private void SetupStep(Tutorial1Steps step)
	{
		// The glow is cleared on every step, and only the three steps that wait for a tap on the
		// rider's box turn it back on.
		ControlledCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive(false);
		Step = step;
		switch (step)
		{
			case Tutorial1Steps.WELCOME_MESSAGE:
				TutorialHelper.SetInfoBoxMessage(true, "ID_TUTORIAL_1_TEXT_1", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
				isTutorialPause = true;
				break;
			case Tutorial1Steps.WAITING_FOR_USER_TAP_TO_OPEN_ACTION_WHEEL:
				TutorialHelper.SetInfoBoxMessage(true, "ID_TUTORIAL_1_TEXT_2", null, string.Empty, string.Empty);
				ControlledCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive(true);
				break;
			case Tutorial1Steps.WAITING_TO_CHOSE_ACTION_WHEEL_ACTION:
				TutorialHelper.SetInfoBoxMessage(false, null, null, string.Empty, string.Empty);
				TutorialHelper.EnableActionWheel(1, true, true, true, false, false, false, false, false);
				break;
			case Tutorial1Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_SLOW_DOWN:
				TutorialHelper.SetInfoBoxMessage(true, "ID_TUTORIAL_1_TEXT_3", null, string.Empty, string.Empty);
				ControlledCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive(true);
				break;
			case Tutorial1Steps.WAITING_TO_CHOSE_SLOW_PACE_ACTION:
				TutorialHelper.SetInfoBoxMessage(false, null, null, string.Empty, string.Empty);
				TutorialHelper.EnableActionWheel(2, true, false, false, false, false, false, false, false);
				break;
			case Tutorial1Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_RIDE_ALONG:
				TutorialHelper.SetInfoBoxMessage(true, "ID_TUTORIAL_1_TEXT_4", null, string.Empty, string.Empty);
				ControlledCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive(true);
				break;
			case Tutorial1Steps.WAITING_TO_CHOSE_RIDE_ALONG_ACTION:
				TutorialHelper.SetInfoBoxMessage(false, null, null, string.Empty, string.Empty);
				TutorialHelper.EnableActionWheel(3, false, true, false, false, false, false, false, false);
				break;
			case Tutorial1Steps.LAST_MESSAGE:
				TutorialHelper.SetInfoBoxMessage(true, "ID_TUTORIAL_1_TEXT_5", "ID_TUTORIAL_INFO_BOX_BUTTON_FINISH", string.Empty, string.Empty);
				break;
			// Clearing the pause lets the rider move again; the fade timer is armed here but only
			// counts down once Step reaches FADE_OUT.
			case Tutorial1Steps.RIDING_OFF:
				TutorialHelper.SetInfoBoxMessage(false, null, null, string.Empty, string.Empty);
				isTutorialPause = false;
				fadeOutTimer = 3;
				break;
		}
	}

	protected override void InstantiateCyclistsAndTeams()
	{
		GameObject cyclistsContainer = new GameObject("Cyclists");
		Team team = new Team(Singleton<GameDataManager>.Instance.Player.Team);
		Adapter.Teams.Add(team);
		// First throws when the player's team has no leader, so the team data must hold one.
		ControlledCyclist = CreateCyclistObject(team.data.CyclistsDataList.First(c => c.IsLeader), cyclistsContainer);
		team.AddCyclist(ControlledCyclist);
		GameplayController.Instance.PlayerLeader = ControlledCyclist;
	}

	protected override void SetStartPositionOfCyclists()
	{
		ControlledCyclist.SetStartPosition(false);
		// Away from the start gate.
		ControlledCyclist.Position = new Vector2(MapHelpers.RoadElementWidthInSceneValues * 3f, 0f);
	}

	public override Cyclist GetCyclistById(int id)
	{
		// The stage has only this rider, so any other id gives null.
		return id == ControlledCyclist.data.CyclistId ? ControlledCyclist : null;
	}

	protected override void UpdateCyclists()
	{
		// The rider holds still while a message or the wheel waits for the player.
		if (!isTutorialPause)
			ControlledCyclist.UpdateCyclist(false);
		ControlledCyclist.ShowAnimations(true);
		ControlledCyclist.PauseAnimation(isTutorialPause);
		// These are forced every frame, so the rider never counts as finished and stays on lane 8
		// whatever its update did.
		ControlledCyclist.Finished = false;
		ControlledCyclist.RoadLane = 8;
		// Passing the map's length moves RIDING_OFF on to FADE_OUT, which has no case in SetupStep
		// and only sets Step.
		if (Step == Tutorial1Steps.RIDING_OFF && ControlledCyclist.Position.x >= Adapter.Map.LengthInSceneValue)
		{
			JumpToNextTutorialStep();
		}
		else if (Step == Tutorial1Steps.FADE_OUT && fadeOutTimer > 0)
		{
			GameplayUI.Instance.BlackFade.gameObject.SetActive(true);
			// Alpha rises from 0 to 1 over three seconds; with 1.5 s left it is 0.5.
			GameplayUI.Instance.BlackFade.alpha = 1f - fadeOutTimer / 3f;
			fadeOutTimer -= Time.deltaTime;
			// StageFinished has no yield, so calling it directly runs its body at once; the
			// fadeOutTimer > 0 check keeps it from running again on later frames.
			if (fadeOutTimer <= 0)
				StageFinished();
		}
	}

	protected override void SetSceneToLoadAfterStageFinished()
	{
		Globals.SUBSCREEN_TO_LOAD = "StageScreen";
		Globals.SCENE_TO_LOAD = "Tour";
	}

	/// <summary>
	/// The next tutorial opens when this was the next one in order; the player is saved either way.
	/// </summary>
	protected override IEnumerator StageFinished()
	{
		// With EtapeId 1 and CurrentTutorialId 0 the id becomes 1; replaying the stage leaves it
		// unchanged.
		if (Singleton<GameDataManager>.Instance.Player.CurrentTutorialId == Adapter.Map.EtapeData.EtapeId - 1)
			Singleton<GameDataManager>.Instance.Player.CurrentTutorialId++;
		DataSaver.SavePlayer(false);
		Quit();
		return null;
	}

	/// <summary>
	/// These hooks are emptied, so whatever the base class does in them is skipped for this stage.
	/// </summary>
	protected override void UpdateShownCyclistNames() { }
	protected override void UpdateVirtualYellowRanking(bool force) { }
	protected override void HandlingTourObjectives() { }
	protected override void UpdateMessages() { }
	protected override void UpdateGroups() { }
	protected override void HandlingChallenges() { }
	protected override void HandlingEnergyAtStateEnd() { }
	protected override void HandlingCyclistJerseys() { }
}

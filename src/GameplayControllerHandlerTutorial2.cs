using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Tutorial stage 2: the player's leader and a teammate learn the harder actions: the leader attacks,
/// team attacks and slows down; the teammate sprints and takes the sprint's four QTE taps, each
/// waited for with the gauge at its side. Messages pause the ride; the tutorial ends riding off to the
/// finish, fading out and going back to the Tour's stage screen.
/// </summary>
public class GameplayControllerHandlerTutorial2 : GameplayControllerHandlerGeneric
{
	/// <summary>
	/// In order: the teammate's box shows from the attack step on, and the leader's heart keeps
	/// pumping from SHOW_COOLDOWN_METTER to SHOW_CROWD_BOOST (CyclistBox).
	/// </summary>
	public enum Tutorial2Steps
	{
		WELCOME_MESSAGE,
		WAITING_TO_OPEN_ACTION_WHEEL_TO_ATTACK,
		WAITING_TO_CHOSE_ATTACK_ACTION,
		SHOW_COOLDOWN_METTER,
		SHOW_CROWD_BOOST,
		ANIMATIONS_AND_HARDER_ACTIONS,
		WAITING_TO_OPEN_ACTION_WHEEL_TO_TEAM_ATTACK,
		WAITING_TO_CHOSE_TEAM_ATTACK_ACTION,
		WAITING_TO_OPEN_ACTION_WHEEL_TO_SLOW_PACE,
		WAITING_TO_CHOSE_SLOW_PACE_ACTION,
		WAITING_TO_OPEN_ACTION_WHEEL_TO_SPRINT,
		WAITING_TO_CHOSE_SPRINT_ACTION,
		QTE_1,
		QTE_WAITING_FOR_1_TAP,
		QTE_2,
		QTE_WAITING_FOR_2_TAP,
		QTE_3,
		QTE_WAITING_FOR_3_TAP,
		QTE_4,
		QTE_WAITING_FOR_4_TAP,
		LAST_MESSAGE,
		RIDING_OFF,
		FADE_OUT,
		/// <summary>Before the first step; JumpToNextTutorialStep starts with WELCOME_MESSAGE.</summary>
		NONE = 1000
	}

	public Cyclist MainCyclist;
	public Cyclist TeammateCyclist;
	public Tutorial2Steps Step = Tutorial2Steps.NONE;
	/// <summary>Set by the UI when the player taps before the gauge reaches its side.</summary>
	public bool QTEButtonTappedEarly;

	private bool isTutorialPause = false;
	private float stepGenericTimer = 5;
	private float fadeOutTimer = -1;

	public GameplayControllerHandlerTutorial2(GameplayController Adapter) : base(Adapter) { }

	public override void Start()
	{
		base.Start();
		StartingProgress = 0.9f;
		SetStartPositionOfCyclists();
		MainCyclist.VirtualEnergy = 10000;
		TeammateCyclist.VirtualEnergy = 10000;
		StartingProgress = 1f;
	}

	public override void Update()
	{
		if (!IsPaused())
		{
			foreach (Group group in GameplayController.Instance.Groups)
				group.UpdateLaneInfo();
			UpdateCyclists();
			Adapter.EndTime += isTutorialPause ? 0 : Time.deltaTime * Adapter.GetFastForwardingSpeed();
		}
		if (stepGenericTimer > 0)
		{
			stepGenericTimer -= Time.deltaTime;
			if (stepGenericTimer <= 0 && Step == Tutorial2Steps.NONE)
				JumpToNextTutorialStep();
		}
	}

	/// <summary>Moves on to the step after the current one (the info box button, box taps, wheel
	/// choices, the QTE gauge and taps).</summary>
	public void JumpToNextTutorialStep()
	{
		if (Step == Tutorial2Steps.NONE)
			SetupStep(Tutorial2Steps.WELCOME_MESSAGE);
		else if (Step < Tutorial2Steps.FADE_OUT)
			SetupStep(Step + 1);
	}

	private void SetupStep(Tutorial2Steps step)
	{
		MainCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive(false);
		// The teammate's box shows (and knows its rider) from the attack step on.
		if (TeammateCyclist.CyclistBoxUI != null)
			TeammateCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive(false);
		Step = step;
		switch (step)
		{
			case Tutorial2Steps.WELCOME_MESSAGE:
				Message("ID_TUTORIAL_2_TEXT_1", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT");
				isTutorialPause = true;
				break;
			case Tutorial2Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_ATTACK:
				Message("ID_TUTORIAL_2_TEXT_2", null);
				MainCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive(true);
				break;
			case Tutorial2Steps.WAITING_TO_CHOSE_ATTACK_ACTION:
				TutorialHelper.SetInfoBoxMessage(false, null, null, string.Empty, string.Empty);
				TutorialHelper.EnableActionWheel(1, false, false, false, false, false, true, false, false);
				break;
			case Tutorial2Steps.SHOW_COOLDOWN_METTER:
				Message("ID_TUTORIAL_2_TEXT_3", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT");
				isTutorialPause = false;
				break;
			case Tutorial2Steps.SHOW_CROWD_BOOST:
				Message("ID_TUTORIAL_2_TEXT_4", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT");
				break;
			case Tutorial2Steps.ANIMATIONS_AND_HARDER_ACTIONS:
				Message("ID_TUTORIAL_2_TEXT_5", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT");
				break;
			case Tutorial2Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_TEAM_ATTACK:
				Message("ID_TUTORIAL_2_TEXT_6", null);
				MainCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive(true);
				isTutorialPause = true;
				break;
			case Tutorial2Steps.WAITING_TO_CHOSE_TEAM_ATTACK_ACTION:
				TutorialHelper.SetInfoBoxMessage(false, null, null, string.Empty, string.Empty);
				TutorialHelper.EnableActionWheel(2, false, false, false, false, false, false, true, false);
				break;
			case Tutorial2Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_SLOW_PACE:
				Message("ID_TUTORIAL_2_TEXT_7", null);
				MainCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive(true);
				break;
			case Tutorial2Steps.WAITING_TO_CHOSE_SLOW_PACE_ACTION:
				TutorialHelper.SetInfoBoxMessage(false, null, null, string.Empty, string.Empty);
				TutorialHelper.EnableActionWheel(3, true, false, false, false, false, false, false, false);
				break;
			case Tutorial2Steps.WAITING_TO_OPEN_ACTION_WHEEL_TO_SPRINT:
				Message("ID_TUTORIAL_2_TEXT_8", null);
				// The teammate's box is selected, so that its tap opens the wheel.
				TeammateCyclist.CyclistBoxUI.Select();
				TeammateCyclist.CyclistBoxUI.GlowOpened.gameObject.SetActive(true);
				break;
			case Tutorial2Steps.WAITING_TO_CHOSE_SPRINT_ACTION:
				TutorialHelper.SetInfoBoxMessage(false, null, null, string.Empty, string.Empty);
				TutorialHelper.EnableActionWheel(4, false, false, false, false, false, false, false, true);
				break;
			case Tutorial2Steps.QTE_1:
			case Tutorial2Steps.QTE_2:
			case Tutorial2Steps.QTE_3:
			case Tutorial2Steps.QTE_4:
				// The gauge runs until it reaches its side (GameplayUI.QTEReachedSide).
				Message("ID_TUTORIAL_2_TEXT_9", null);
				QTEButtonTappedEarly = false;
				isTutorialPause = false;
				break;
			case Tutorial2Steps.QTE_WAITING_FOR_1_TAP:
			case Tutorial2Steps.QTE_WAITING_FOR_2_TAP:
			case Tutorial2Steps.QTE_WAITING_FOR_3_TAP:
			case Tutorial2Steps.QTE_WAITING_FOR_4_TAP:
				// The gauge holds at its side until the player taps.
				Message("ID_TUTORIAL_2_TEXT_10", null);
				isTutorialPause = true;
				break;
			case Tutorial2Steps.LAST_MESSAGE:
				Message("ID_TUTORIAL_2_TEXT_11", "ID_TUTORIAL_INFO_BOX_BUTTON_FINISH");
				break;
			case Tutorial2Steps.RIDING_OFF:
				TutorialHelper.SetInfoBoxMessage(false, null, null, string.Empty, string.Empty);
				isTutorialPause = false;
				fadeOutTimer = 3;
				break;
		}
	}

	private static void Message(string messageLocId, string buttonLocId)
	{
		TutorialHelper.SetInfoBoxMessage(true, messageLocId, buttonLocId, string.Empty, string.Empty);
	}

	protected override void InstantiateCyclistsAndTeams()
	{
		GameObject cyclistsContainer = new GameObject("Cyclists");
		Team team = new Team(Singleton<GameDataManager>.Instance.Player.Team);
		Adapter.Teams.Add(team);
		MainCyclist = CreateCyclistObject(team.data.CyclistsDataList.First(c => c.IsLeader), cyclistsContainer);
		team.AddCyclist(MainCyclist);
		GameplayController.Instance.PlayerLeader = MainCyclist;
		// The sprint is the sprinter's.
		TeammateCyclist = CreateCyclistObject(team.data.CyclistsDataList.First(c => !c.IsLeader && c.Type == CyclistType.SPRINTER), cyclistsContainer);
		team.AddCyclist(TeammateCyclist);
	}

	protected override void SetStartPositionOfCyclists()
	{
		MainCyclist.SetStartPosition(false);
		TeammateCyclist.SetStartPosition(false);
		// Away from the start gate, the teammate just behind the leader.
		MainCyclist.Position = new Vector2(MapHelpers.RoadElementWidthInSceneValues * 3f, 0f);
		TeammateCyclist.Position = MainCyclist.Position - new Vector2(1f, 0f);
	}

	public override Cyclist GetCyclistById(int id)
	{
		if (id == MainCyclist.data.CyclistId)
			return MainCyclist;
		return id == TeammateCyclist.data.CyclistId ? TeammateCyclist : null;
	}

	protected override void UpdateCyclists()
	{
		// The riders hold still while a message, the wheel or a QTE tap waits for the player.
		foreach (Cyclist c in new[] { MainCyclist, TeammateCyclist })
		{
			if (!isTutorialPause)
				c.UpdateCyclist(false);
			c.ShowAnimations(true);
			c.PauseAnimation(isTutorialPause);
			c.Finished = false;
		}
		MainCyclist.RoadLane = 8;
		TeammateCyclist.RoadLane = 10;
		if (Step == Tutorial2Steps.RIDING_OFF && MainCyclist.Position.x >= Adapter.Map.LengthInSceneValue)
		{
			JumpToNextTutorialStep();
		}
		else if (Step == Tutorial2Steps.FADE_OUT && fadeOutTimer > 0)
		{
			GameplayUI.Instance.BlackFade.gameObject.SetActive(true);
			GameplayUI.Instance.BlackFade.alpha = 1f - fadeOutTimer / 3f;
			fadeOutTimer -= Time.deltaTime;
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
		if (Singleton<GameDataManager>.Instance.Player.CurrentTutorialId == Adapter.Map.EtapeData.EtapeId - 1)
			Singleton<GameDataManager>.Instance.Player.CurrentTutorialId++;
		DataSaver.SavePlayer(false);
		Quit();
		return null;
	}

	protected override void UpdateShownCyclistNames() { }
	protected override void UpdateVirtualYellowRanking(bool force) { }
	protected override void HandlingTourObjectives() { }
	protected override void UpdateMessages() { }
	protected override void UpdateGroups() { }
	protected override void HandlingChallenges() { }
	protected override void HandlingEnergyAtStateEnd() { }
	protected override void HandlingCyclistJerseys() { }
}

/*
 * Drives the stage menu scene: it initializes the game singletons, fades in the main panel and
 * then runs one-time guided tutorial tours over the menu. Each tour is a chain of
 * TutorialTour_States. StartTutorial enters the first state, PerformNewTutorialAction sets up that
 * state's message, blockers and glows, and NextTutorialAction tears down the finishing state and
 * follows the nextTutorialState table. Other UI code starts tours through VerifyStartTutorial and
 * advances interactive steps through VerifyTutorialAction. When a tour reaches NONE its key is
 * saved, and Start reads those keys back so a finished tour does not repeat.
 */
using System;
using UnityEngine;

public class MenuController : MonoBehaviour
{
	/// <summary>
	/// Values 0 through 17 double as indexes into nextTutorialState, so adding or reordering
	/// members means updating that table to match. NONE is 1000, outside the table, and means no
	/// step is active.
	/// </summary>
	public enum TutorialTour_States
	{
		MSG_CHALLENGES_1,
		MSG_CHALLENGES_2,
		WAIT_OPEN_STAGE,
		MSG_TUTORIAL_1,
		MSG_TUTORIAL_2,
		MSG_TOPOLOGY_A1,
		MSG_TOPOLOGY_A2,
		MSG_TOPOLOGY_B1,
		INTERACT_STAGE_INFO_BUTTON,
		MSG_TOPOLOGY_B2,
		MSG_RANKING,
		INTERACT_RANKING_BUTTON,
		INTERACT_TEAM_FILTER,
		MSG_BIKE_1,
		MSG_BIKE_2,
		MSG_TEAM_INFO_1,
		INTERACT_ENERGY_BUTTONS,
		MSG_TEAM_INFO_2,
		NONE = 1000
	}

	/// <summary>
	/// Save key of the tour in progress. DataSaver writes it when the tour reaches NONE, and
	/// NextTutorialAction does nothing while it is null.
	/// </summary>
	private string currentTutorialKey;

	/// <summary>
	/// Each flag records whether a tour's key was saved. They are loaded in Start and set in
	/// PerformEndTutorialAction when a tour ends, so a tour is not offered twice in one scene.
	/// </summary>
	private bool tutorial2Finished;

	private bool tutorial3Finished;

	private bool tutorial4Finished;

	private bool tutorial5Finished;

	private bool tutorial6Finished;

	private bool tutorial7Finished;

	/// <summary>
	/// Turned on for message steps and off for the INTERACT_ steps, which turn on their own blocker
	/// and glow objects instead.
	/// </summary>
	public GameObject TutorialBlockArea;

	public GameObject TutorialInfoGlow;

	public GameObject TutorialBlockInfoButton;

	public GameObject TutorialBlockRankingBtn;

	public GameObject TutorialBlockRankingTeamBtn;

	public GameObject TutorialRankingGlow;

	public GameObject TutorialRankingTeamGlow;

	public GameObject TutorialBlockEnergy;

	public GameObject TutorialGlowEnergy1;

	public GameObject TutorialGlowEnergy2;

	public GameObject TutorialGlowEnergy3;

	public GameObject TutorialGlowEnergy4;

	public GameObject TutorialGlowEnergy5;

	public GameObject TutorialGlowEnergy6;

	public InfoBox InfoBoxWindow;

	public static MenuController Instance;

	public UIPanel TeamOverview;

	public UIPanel EtapeSelectionPanel;

	public UIPanel EtapeDetail;

	public UIPanel ChallengesPanel;

	public UIPanel MainPanel;

	public int SelectedTeam;

	/// <summary>
	/// Each entry is the successor of the state whose numeric value is its index. For example,
	/// index 7 (MSG_TOPOLOGY_B1) gives INTERACT_STAGE_INFO_BUTTON, index 8 gives MSG_TOPOLOGY_B2,
	/// and index 9 gives NONE, ending that tour. The table has one entry for each value from 0 to
	/// 17.
	/// </summary>
	private MenuController.TutorialTour_States[] nextTutorialState = new MenuController.TutorialTour_States[]
	{
		MenuController.TutorialTour_States.MSG_CHALLENGES_2,
		MenuController.TutorialTour_States.NONE,
		MenuController.TutorialTour_States.MSG_TUTORIAL_1,
		MenuController.TutorialTour_States.MSG_TUTORIAL_2,
		MenuController.TutorialTour_States.NONE,
		MenuController.TutorialTour_States.MSG_TOPOLOGY_A2,
		MenuController.TutorialTour_States.NONE,
		MenuController.TutorialTour_States.INTERACT_STAGE_INFO_BUTTON,
		MenuController.TutorialTour_States.MSG_TOPOLOGY_B2,
		MenuController.TutorialTour_States.NONE,
		MenuController.TutorialTour_States.INTERACT_RANKING_BUTTON,
		MenuController.TutorialTour_States.INTERACT_TEAM_FILTER,
		MenuController.TutorialTour_States.NONE,
		MenuController.TutorialTour_States.MSG_BIKE_2,
		MenuController.TutorialTour_States.NONE,
		MenuController.TutorialTour_States.INTERACT_ENERGY_BUTTONS,
		MenuController.TutorialTour_States.MSG_TEAM_INFO_2,
		MenuController.TutorialTour_States.NONE
	};

	/// <summary>
	/// Starts at NONE, which VerifyStartTutorial requires before starting either topology tour.
	/// </summary>
	private MenuController.TutorialTour_States tutorialState = MenuController.TutorialTour_States.NONE;

	public MenuController.TutorialTour_States TutorialState
	{
		get
		{
			return this.tutorialState;
		}
	}

	private void Start()
	{
		// The flags are read first because ReadyToInteract chooses which tour to start from them.
		this.tutorial2Finished = DataLoader.HasSavedData("TutorialOutTour2");
		this.tutorial3Finished = DataLoader.HasSavedData("TutorialOutTour3");
		this.tutorial4Finished = DataLoader.HasSavedData("TutorialOutTour4");
		this.tutorial5Finished = DataLoader.HasSavedData("TutorialOutTour5");
		this.tutorial6Finished = DataLoader.HasSavedData("TutorialOutTour6");
		this.tutorial7Finished = DataLoader.HasSavedData("TutorialOutTour7");
		// Uses the same initialization order as OutTourController.Start. GameDataManager must be
		// loaded before the player's team and etape are read below.
		Singleton<Controller>.Instance.Init();
		Singleton<GameDataManager>.Instance.Load();
		Singleton<AIManager>.Instance.Init();
		Singleton<InAppManager>.Instance.Init();
		Singleton<UpsightManager>.Instance.Init();
		Singleton<SoundManager>.Instance.LoadSounds("OutTour");
		Singleton<SoundManager>.Instance.PlayMusic("MENU_MUSIC", true, 1f);
		MenuController.Instance = this;
		// A player without a team gets the TeamDataDictionary entry with key 1, so the TeamId read
		// below has a source.
		if (Singleton<GameDataManager>.Instance.Player.Team == null)
		{
			Singleton<GameDataManager>.Instance.Player.Team = Singleton<GameDataManager>.Instance.TeamDataDictionary[1];
		}
		this.SelectedTeam = Singleton<GameDataManager>.Instance.Player.Team.TeamId;
		// ReadyToInteract is passed to FadePanels as its last argument, so tutorials start from
		// that callback rather than directly here.
		Helper.Instance.FadePanels(null, this.MainPanel, 3f, null, new Action(this.ReadyToInteract));
	}

	private void OnDestroy()
	{
		MenuController.Instance = null;
	}

	public void EtapeDetailClicked()
	{
		Helper.Instance.FadePanels(this.TeamOverview, this.EtapeDetail, 3f, null, null);
	}

	public void BackToTeamsOverviewClicked()
	{
		// The stage detail's gates list is unloaded before that panel fades out.
		EtapeDetailPanel.Instance.GatesList.Unload();
		Helper.Instance.FadePanels(this.EtapeDetail, this.TeamOverview, 3f, null, null);
	}

	public void BackClicked()
	{
		Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
		// The scene change waits until the main panel has faded out, then goes through
		// SceneRedirector, which loads an intermediate scene first.
		Helper.Instance.FadePanels(this.MainPanel, null, 3f, null, delegate
		{
			SceneRedirector.LoadScene("OutTour");
		});
	}

	public void ReadyToInteract()
	{
		// Tour 2 takes priority. Tour 5 is offered only once tour 2 is done and the current etape
		// id is 6. If neither applies, TutorialBlockArea is turned off.
		if (!this.tutorial2Finished)
		{
			this.currentTutorialKey = "TutorialOutTour2";
			this.StartTutorial(MenuController.TutorialTour_States.MSG_CHALLENGES_1);
		}
		else if (!this.tutorial5Finished && Singleton<GameDataManager>.Instance.Player.CurrentEtapeId == 6)
		{
			this.currentTutorialKey = "TutorialOutTour5";
			this.StartTutorial(MenuController.TutorialTour_States.MSG_RANKING);
		}
		else
		{
			this.TutorialBlockArea.SetActive(false);
		}
		// The rate prompt runs at most once: the key is saved before the prompt is displayed, so
		// the etape id 14 check fails on later visits.
		if (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId == 14 && !DataLoader.HasSavedData("AndroidRateApp_1"))
		{
			DataSaver.SaveData("AndroidRateApp_1");
			Externals.DisplayRateapp("fr.selrolor.fenvalin_2014");
		}
	}

	/// <summary>
	/// The entry state is set before PerformNewTutorialAction, which switches on tutorialState.
	/// Callers assign currentTutorialKey first so the tour can be saved when it ends.
	/// </summary>
	private void StartTutorial(MenuController.TutorialTour_States state)
	{
		this.tutorialState = state;
		this.PerformNewTutorialAction();
	}

	/// <summary>
	/// Each accepted state starts one tour if its flag is unset, and any other state is ignored. A1
	/// and B1 share the key TutorialOutTour4 and refuse to start while another step is active, so
	/// opening a topology view mid-tour does not restart it. Tour 7 also needs tour 5 finished and
	/// etape id 6.
	/// </summary>
	public void VerifyStartTutorial(MenuController.TutorialTour_States tState)
	{
		if (tState == MenuController.TutorialTour_States.WAIT_OPEN_STAGE)
		{
			if (!this.tutorial3Finished)
			{
				this.currentTutorialKey = "TutorialOutTour3";
				this.StartTutorial(tState);
			}
		}
		else if (tState == MenuController.TutorialTour_States.MSG_TOPOLOGY_A1)
		{
			if (!this.tutorial4Finished && this.tutorialState == MenuController.TutorialTour_States.NONE)
			{
				this.currentTutorialKey = "TutorialOutTour4";
				this.StartTutorial(tState);
			}
		}
		else if (tState == MenuController.TutorialTour_States.MSG_TOPOLOGY_B1)
		{
			if (!this.tutorial4Finished && this.tutorialState == MenuController.TutorialTour_States.NONE)
			{
				this.currentTutorialKey = "TutorialOutTour4";
				this.StartTutorial(tState);
			}
		}
		else if (tState == MenuController.TutorialTour_States.MSG_BIKE_1)
		{
			if (!this.tutorial6Finished)
			{
				this.currentTutorialKey = "TutorialOutTour6";
				this.StartTutorial(tState);
			}
		}
		else if (tState == MenuController.TutorialTour_States.MSG_TEAM_INFO_1)
		{
			if (this.tutorial5Finished && !this.tutorial7Finished && Singleton<GameDataManager>.Instance.Player.CurrentEtapeId == 6)
			{
				this.currentTutorialKey = "TutorialOutTour7";
				this.StartTutorial(tState);
			}
		}
	}

	/// <summary>
	/// Advances only when the reported action matches the current step, so actions meant for a
	/// different step are ignored.
	/// </summary>
	public void VerifyTutorialAction(MenuController.TutorialTour_States tState)
	{
		if (this.tutorialState == tState)
		{
			this.NextTutorialAction();
		}
	}

	/// <summary>
	/// Order matters: PerformEndTutorialAction must see the state being left before the table
	/// supplies the next one. Reaching NONE saves currentTutorialKey, so DataLoader.HasSavedData
	/// reports the tour finished on later scene starts. Any other state is set up at once.
	/// </summary>
	private void NextTutorialAction()
	{
		if (this.currentTutorialKey == null)
		{
			return;
		}
		this.PerformEndTutorialAction();
		this.tutorialState = this.nextTutorialState[(int)this.tutorialState];
		if (this.tutorialState == MenuController.TutorialTour_States.NONE)
		{
			DataSaver.SaveData(this.currentTutorialKey);
		}
		else
		{
			this.PerformNewTutorialAction();
		}
	}

	/// <summary>
	/// Acts only on the last step of each tour: it closes the info box, clears the blocker or the
	/// ranking team glow, and marks the tour finished in memory. Tour 4 can end on either topology
	/// branch, A2 or B2.
	/// </summary>
	private void PerformEndTutorialAction()
	{
		switch (this.tutorialState)
		{
		case MenuController.TutorialTour_States.MSG_CHALLENGES_2:
			this.InfoBoxWindow.Open(false);
			this.TutorialBlockArea.SetActive(false);
			this.tutorial2Finished = true;
			break;
		case MenuController.TutorialTour_States.MSG_TUTORIAL_2:
			this.InfoBoxWindow.Open(false);
			this.TutorialBlockArea.SetActive(false);
			this.tutorial3Finished = true;
			break;
		case MenuController.TutorialTour_States.MSG_TOPOLOGY_A2:
			this.InfoBoxWindow.Open(false);
			this.TutorialBlockArea.SetActive(false);
			this.tutorial4Finished = true;
			break;
		case MenuController.TutorialTour_States.MSG_TOPOLOGY_B2:
			this.InfoBoxWindow.Open(false);
			this.TutorialBlockArea.SetActive(false);
			this.tutorial4Finished = true;
			break;
		// TutorialBlockArea is left untouched here because INTERACT_RANKING_BUTTON already turned
		// it off.
		case MenuController.TutorialTour_States.INTERACT_TEAM_FILTER:
			this.TutorialBlockRankingTeamBtn.SetActive(false);
			this.TutorialRankingTeamGlow.SetActive(false);
			this.InfoBoxWindow.Open(false);
			this.tutorial5Finished = true;
			break;
		case MenuController.TutorialTour_States.MSG_BIKE_2:
			this.InfoBoxWindow.Open(false);
			this.TutorialBlockArea.SetActive(false);
			this.tutorial6Finished = true;
			break;
		case MenuController.TutorialTour_States.MSG_TEAM_INFO_2:
			this.InfoBoxWindow.Open(false);
			this.TutorialBlockArea.SetActive(false);
			this.tutorial7Finished = true;
			break;
		}
	}

	/// <summary>
	/// Sets up the UI for the state just entered. MSG_ steps show localized text with a Next button
	/// wired to NextTutorialAction. INTERACT_ steps pass a null button label and turn on glows and
	/// blockers, then wait for VerifyTutorialAction or TutorialGlowTeamBtnClicked. The first step
	/// of every tour turns TutorialBlockArea on.
	/// </summary>
	private void PerformNewTutorialAction()
	{
		switch (this.tutorialState)
		{
		case MenuController.TutorialTour_States.MSG_CHALLENGES_1:
			this.TutorialBlockArea.SetActive(true);
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_6", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
			this.InfoBoxWindow.SetActionForButton(new Action(this.NextTutorialAction));
			break;
		case MenuController.TutorialTour_States.MSG_CHALLENGES_2:
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_7", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
			this.InfoBoxWindow.SetActionForButton(new Action(this.NextTutorialAction));
			break;
		// Shows no message; this step waits for a matching VerifyTutorialAction before moving to
		// MSG_TUTORIAL_1.
		case MenuController.TutorialTour_States.WAIT_OPEN_STAGE:
			this.TutorialBlockArea.SetActive(true);
			break;
		case MenuController.TutorialTour_States.MSG_TUTORIAL_1:
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_8", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
			this.InfoBoxWindow.SetActionForButton(new Action(this.NextTutorialAction));
			break;
		case MenuController.TutorialTour_States.MSG_TUTORIAL_2:
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_9", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
			this.InfoBoxWindow.SetActionForButton(new Action(this.NextTutorialAction));
			break;
		case MenuController.TutorialTour_States.MSG_TOPOLOGY_A1:
			this.TutorialBlockArea.SetActive(true);
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_10", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
			this.InfoBoxWindow.SetActionForButton(new Action(this.NextTutorialAction));
			break;
		case MenuController.TutorialTour_States.MSG_TOPOLOGY_A2:
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_12", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
			this.InfoBoxWindow.SetActionForButton(new Action(this.NextTutorialAction));
			break;
		case MenuController.TutorialTour_States.MSG_TOPOLOGY_B1:
			this.TutorialBlockArea.SetActive(true);
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_10", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
			this.InfoBoxWindow.SetActionForButton(new Action(this.NextTutorialAction));
			break;
		// Replaces the general blocker with the one around the stage info button, then waits for a
		// matching VerifyTutorialAction before reaching MSG_TOPOLOGY_B2.
		case MenuController.TutorialTour_States.INTERACT_STAGE_INFO_BUTTON:
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_11", null, string.Empty, string.Empty);
			this.TutorialInfoGlow.SetActive(true);
			this.TutorialBlockInfoButton.SetActive(true);
			this.TutorialBlockArea.SetActive(false);
			break;
		case MenuController.TutorialTour_States.MSG_TOPOLOGY_B2:
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_12", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
			this.InfoBoxWindow.SetActionForButton(new Action(this.NextTutorialAction));
			this.TutorialInfoGlow.SetActive(false);
			this.TutorialBlockInfoButton.SetActive(false);
			this.TutorialBlockArea.SetActive(true);
			break;
		case MenuController.TutorialTour_States.MSG_RANKING:
			this.TutorialBlockArea.SetActive(true);
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_13", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
			this.InfoBoxWindow.SetActionForButton(new Action(this.NextTutorialAction));
			break;
		case MenuController.TutorialTour_States.INTERACT_RANKING_BUTTON:
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_14", null, string.Empty, string.Empty);
			this.TutorialBlockArea.SetActive(false);
			this.TutorialBlockRankingBtn.SetActive(true);
			this.TutorialRankingGlow.SetActive(true);
			break;
		// Clears the previous step's ranking blocker and glow before showing the team filter ones.
		case MenuController.TutorialTour_States.INTERACT_TEAM_FILTER:
			this.TutorialBlockRankingBtn.SetActive(false);
			this.TutorialRankingGlow.SetActive(false);
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_15", null, string.Empty, string.Empty);
			this.TutorialBlockRankingTeamBtn.SetActive(true);
			this.TutorialRankingTeamGlow.SetActive(true);
			break;
		case MenuController.TutorialTour_States.MSG_BIKE_1:
			this.TutorialBlockArea.SetActive(true);
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_16", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
			this.InfoBoxWindow.SetActionForButton(new Action(this.NextTutorialAction));
			break;
		case MenuController.TutorialTour_States.MSG_BIKE_2:
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_17", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
			this.InfoBoxWindow.SetActionForButton(new Action(this.NextTutorialAction));
			break;
		case MenuController.TutorialTour_States.MSG_TEAM_INFO_1:
			this.TutorialBlockArea.SetActive(true);
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_18", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
			this.InfoBoxWindow.SetActionForButton(new Action(this.NextTutorialAction));
			break;
		// All six energy glows come on together and are turned off together in MSG_TEAM_INFO_2.
		case MenuController.TutorialTour_States.INTERACT_ENERGY_BUTTONS:
			this.TutorialBlockArea.SetActive(false);
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_19", null, string.Empty, string.Empty);
			this.TutorialBlockEnergy.SetActive(true);
			this.TutorialGlowEnergy1.SetActive(true);
			this.TutorialGlowEnergy2.SetActive(true);
			this.TutorialGlowEnergy3.SetActive(true);
			this.TutorialGlowEnergy4.SetActive(true);
			this.TutorialGlowEnergy5.SetActive(true);
			this.TutorialGlowEnergy6.SetActive(true);
			break;
		case MenuController.TutorialTour_States.MSG_TEAM_INFO_2:
			this.TutorialBlockArea.SetActive(true);
			this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_20", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
			this.InfoBoxWindow.SetActionForButton(new Action(this.NextTutorialAction));
			this.TutorialBlockEnergy.SetActive(false);
			this.TutorialGlowEnergy1.SetActive(false);
			this.TutorialGlowEnergy2.SetActive(false);
			this.TutorialGlowEnergy3.SetActive(false);
			this.TutorialGlowEnergy4.SetActive(false);
			this.TutorialGlowEnergy5.SetActive(false);
			this.TutorialGlowEnergy6.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Spaces in the extra data become Globals.GENERIC_TEXT_HARD_SPACE. Then %d, %s and {0} in the
	/// localized text are replaced with additionalData, and {1} with additionalData2. Every call
	/// here passes empty strings, so these placeholders are removed. When showing is false, it only
	/// calls Open(false).
	/// </summary>
	private void SetInfoBoxMessage(bool showing, string descriptionLocID = null, string buttonLabelLocID = null, string additionalData = "", string additionalData2 = "")
	{
		if (showing)
		{
			additionalData = additionalData.Replace(' ', Globals.GENERIC_TEXT_HARD_SPACE);
			additionalData2 = additionalData2.Replace(' ', Globals.GENERIC_TEXT_HARD_SPACE);
			this.InfoBoxWindow.AddInfoBoxText(InfoSpeechesPriority.IMPORTANT_INFO_MESSAGE, Localization.Localize("ID_TUTORIAL_INFO_BOX_TITLE"), Localization.Localize(descriptionLocID).Replace("%d", additionalData).Replace("%s", additionalData).Replace("{0}", additionalData).Replace("{1}", additionalData2), buttonLabelLocID);
		}
		else
		{
			this.InfoBoxWindow.Open(false);
		}
	}

	/// <summary>
	/// Toggles the ranking panel's selection, then advances the tour. Unlike VerifyTutorialAction,
	/// it does not compare the current step first.
	/// </summary>
	public void TutorialGlowTeamBtnClicked()
	{
		TeamOverviewPanel.Instance.RankingPanel.GetComponent<RankingPanel>().TriggerSelectionToggle();
		this.NextTutorialAction();
	}
}

/*
 * Runs the menu screen shown outside a race. It switches between NGUI panels and keeps the bottom
 * bar, back button and tab sets in step with the panel on screen. Most moves log a navigation
 * analytics event, and Escape is routed to the right close action. SetCurrentPanel keeps one panel
 * active at a time in CurrentPanel, and ShopClicked stores PreviousPanel so BackButtonClicked can
 * return there. A first-run tutorial is a small state machine: ReadyToInteract starts it,
 * NextTutorialAction walks the nextTutorialState table, and click handlers advance it through
 * VerifyTutorialAction.
 */
using System;
using UnityEngine;

public class OutTourView : MonoBehaviour
{
    /// <summary>
    /// Tutorial steps, numbered 0 to 4 in this order. Those numbers index nextTutorialState. NONE
    /// is 1000, far outside that table, and means no tutorial step is waiting.
    /// </summary>
    public enum TutorialOutTour_States
    {
        MSG_WELCOME,
        MSG_AVAILABLE_LEAGUE_1,
        MSG_AVAILABLE_LEAGUE_2,
        INTERACT_BRONZE_LEAGUE,
        MSG_SELECT_TEAM,

        NONE = 1000
    }
    private string currentTutorialKey;
    /// <summary>
    /// Entry i is the step that follows step i. For example, index 3 (INTERACT_BRONZE_LEAGUE) gives
    /// MSG_SELECT_TEAM, and index 4 gives NONE, which ends the tutorial. This array must stay in
    /// the same order as the enum.
    /// </summary>
    private OutTourView.TutorialOutTour_States[] nextTutorialState = new OutTourView.TutorialOutTour_States[] { OutTourView.TutorialOutTour_States.MSG_AVAILABLE_LEAGUE_1, OutTourView.TutorialOutTour_States.MSG_AVAILABLE_LEAGUE_2, OutTourView.TutorialOutTour_States.INTERACT_BRONZE_LEAGUE, OutTourView.TutorialOutTour_States.MSG_SELECT_TEAM, OutTourView.TutorialOutTour_States.NONE };
    /// <summary>
    /// Starts at NONE, so VerifyTutorialAction and LeagueBronzeSelected do nothing for the tutorial
    /// until StartTutorial runs.
    /// </summary>
    private OutTourView.TutorialOutTour_States tutorialState = OutTourView.TutorialOutTour_States.NONE;
    /// <summary>
    /// Read in Start from the saved tutorial key and set to true when the last step ends. While it
    /// is true, ReadyToInteract will not start the tutorial again.
    /// </summary>
    private bool tutorial1Finished;
    /// <summary>
    /// Shown for the tutorial message steps and hidden at the bronze-league step, where the
    /// bronze-only area and glow below take its place.
    /// </summary>
    public GameObject TutorialBlockArea;
    public GameObject TutorialBlockArea_BronzeLeague;
    public GameObject TutorialGlow_BronzeLeague;
    public InfoBox InfoBoxWindow;
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before Start runs and after this object
    /// is destroyed.
    /// </summary>
    public static OutTourView Instance;
    public UIToggle LeaguesToggle;
    public UIToggle OptionsToggle;
    public UIToggle PartnersToggle;
    public UIToggle ProfileToggle;
    public UIToggle BikesToggle;
    public UIToggle TeamToggle;
    public UIToggle ChallengeToggle;
    public UIPanel LeaguePanel;
    public UIPanel OptionsPanel;
    public UIPanel CreditsPanel;
    public UIPanel PartnersPanel;
    public UIPanel ProfilePanel;
    public UIPanel TeamPickPanel;
    public UIPanel BikesPanel;
    public UIPanel TeamPanel;
    public UIPanel ChallengePanel;
    public UIPanel ShopPanel;
    /// <summary>
    /// The one panel SetCurrentPanel leaves active. Update and BackButtonClicked decide what to do
    /// by comparing it with the panel fields above.
    /// </summary>
    public UIPanel CurrentPanel;
    /// <summary>
    /// Only ShopClicked writes this, and only BackButtonClicked reads it, when leaving the shop.
    /// </summary>
    public UIPanel PreviousPanel;
    public GameObject[] MainMenuTabs;
    public GameObject[] TeamMenuTabs;
    public GameObject BackButton;
    public GameObject BottomUI;
    public UILabel CurrencyLabel;
    public GameObject HelpButton;
    public EtapesList EtapesList;
    /// <summary>
    /// True only while BackButtonClicked runs. If setting TeamToggle.value there calls TeamClicked,
    /// this flag stops TeamClicked from switching to TeamPanel and overriding the team-pick choice.
    /// </summary>
    private bool backClicked;
    /// <summary>
    /// The first time each of these toggles turns on, no select sound plays. Every later time it
    /// does.
    /// </summary>
    private bool isFirstTimeLeagues = true;
    private bool isFirstTimeTeams = true;

    /// <summary>
    /// ShowHelpFirstTime clears this for exactly one ShowHelp call, and ShowHelp sets it back to
    /// true when it finishes.
    /// </summary>
    private bool helpOpenedByClick = true;

    public void Start()
    {
        OutTourView.Instance = this;
        // The tutorial counts as finished once its key has been saved by NextTutorialAction.
        this.tutorial1Finished = DataLoader.HasSavedData("TutorialOutTour1");
    }
    private void OnDestroy()
    {
        OutTourView.Instance = null;
    }
    public void Update()
    {
        // Refreshed every frame, so money changes made anywhere show up without an explicit update
        // call.
        this.CurrencyLabel.text = Singleton<GameDataManager>.Instance.Player.Money.ToString();
        // Escape does nothing while help is shown. Otherwise the checks below run in priority
        // order, and each one returns after acting, so one key press triggers at most one action.
        if (Input.GetKeyUp(KeyCode.Escape) && !HelpController.Instance.HelpEnabled)
        {
            // Credits is reached from options, so Escape goes back to options instead of leaving
            // the screen.
            if (this.CurrentPanel == this.CreditsPanel)
            {
                this.OptionsClicked();
                return;
            }
            if (ConfirmationPopup.Instance.gameObject.activeInHierarchy)
            {
                ConfirmationPopup.Instance.NoBtnPressed(null);
                return;
            }
            // These are top-level tabs, so Escape asks whether to close rather than navigating
            // back.
            if (this.CurrentPanel == this.LeaguePanel || this.CurrentPanel == this.OptionsPanel || this.CurrentPanel == this.PartnersPanel || this.CurrentPanel == this.ProfilePanel)
            {
                OutTourController.Instance.ShowClosePopup();
                return;
            }
            if (this.CurrentPanel == this.TeamPanel && this.TeamPanel.GetComponent<TeamPanel>().RiderDetailPopup.activeInHierarchy)
            {
                this.TeamPanel.GetComponent<TeamPanel>().RiderDetailPopup.GetComponent<RiderDetailsPopup>().ClosePopup();
                return;
            }
            this.BackButtonClicked();
        }
    }
    public void LeaguesClicked()
    {
        // Toggle callbacks run when a toggle turns on and when it turns off. Only the change to on
        // switches panels and logs an event.
        if (this.LeaguesToggle.value)
        {
            if (!this.isFirstTimeLeagues)
            {
                Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
            }
            this.isFirstTimeLeagues = false;

            // Every navigation handler follows this pattern: mark the panel id as visited, build
            // the parameters, log the event, then switch panels.
            Singleton<FlurryStatistics>.Instance.PanelVisited(12);
            System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
            if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
            {
                // The ID is "tour", then the first letter of the league category name, then
                // "stage", then CurrentEtapeId minus 4. For example, BRONZE with CurrentEtapeId 7
                // gives "tourBstage3". With no player, or with league NONE, the value is "0".
                parameters.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
            }
            else
            {
                parameters.Add("stage_tour_ID", "0");
            }
            // Read back from the same panel index that PanelVisited was just given.
            parameters.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[12].ToString());
            FlurryHelper.LogEvent("nav_leagues", parameters);

            this.SetCurrentPanel(this.LeaguePanel);
        }
    }
    public void OptionsClicked()
    {
        // Also skipped when options is already showing. Escape on the credits panel reaches
        // options through this method, which switches only if OptionsToggle is still on.
        if (this.OptionsToggle.value && this.CurrentPanel != this.OptionsPanel)
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);

            Singleton<FlurryStatistics>.Instance.PanelVisited(14);
            System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
            if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
            {
                parameters.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
            }
            else
            {
                parameters.Add("stage_tour_ID", "0");
            }
            parameters.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[14].ToString());
            FlurryHelper.LogEvent("nav_options", parameters);

            this.SetCurrentPanel(this.OptionsPanel);
        }
    }
    public void PartnersClicked()
    {
        if (this.PartnersToggle.value)
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);

            Singleton<FlurryStatistics>.Instance.PanelVisited(15);
            System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
            if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
            {
                parameters.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
            }
            else
            {
                parameters.Add("stage_tour_ID", "0");
            }
            parameters.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[15].ToString());
            FlurryHelper.LogEvent("nav_partners", parameters);

            this.SetCurrentPanel(this.PartnersPanel);
        }
    }
    public void ProfileClicked()
    {
    }
    public void TeamClicked()
    {
        if (this.TeamToggle.value)
        {
            if (!this.isFirstTimeTeams)
            {
                Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
            }
            this.isFirstTimeTeams = false;

            Singleton<FlurryStatistics>.Instance.PanelVisited((int)FlurryStatistics.PanelID.Enum.TOGGLE_TEAM);
            System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
            if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
            {
                parameters.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
            }
            else
            {
                parameters.Add("stage_tour_ID", "0");
            }
            parameters.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[(int)FlurryStatistics.PanelID.Enum.TOGGLE_TEAM].ToString());
            FlurryHelper.LogEvent("nav_team", parameters);
            
            // Skipped while BackButtonClicked is running, so that handler's own choice of panel
            // stands. The analytics event above is still logged.
            if(!this.backClicked)
            {
                this.SetCurrentPanel(this.TeamPanel);
            }
        }
    }
    public void ChallengeClicked()
    {
        if (this.ChallengeToggle.value)
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);

            Singleton<FlurryStatistics>.Instance.PanelVisited((int)FlurryStatistics.PanelID.Enum.CHALLENGE_SCREEN);
            System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
            if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
            {
                parameters.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
            }
            else
            {
                parameters.Add("stage_tour_ID", "0");
            }
            parameters.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[(int)FlurryStatistics.PanelID.Enum.CHALLENGE_SCREEN].ToString());
            FlurryHelper.LogEvent("nav_challenges", parameters);

            this.SetCurrentPanel(this.ChallengePanel);
        }
    }
    /// <summary>
    /// There is no toggle check here, so every call logs and switches to credits.
    /// </summary>
    public void CreditsClicked()
    {
        Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);

        Singleton<FlurryStatistics>.Instance.PanelVisited(6);
        System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
        if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
        {
            parameters.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
        }
        else
        {
            parameters.Add("stage_tour_ID", "0");
        }
        parameters.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[6].ToString());
        FlurryHelper.LogEvent("nav_credits", parameters);

        this.SetCurrentPanel(this.CreditsPanel);
    }
    public void ResetClicked()
    {
        // The screen goes back to the league list, with its toggle turned on, before the
        // controller performs the reset.
        this.SetCurrentPanel(this.LeaguePanel);
        this.LeaguesToggle.value = true;
        OutTourController.Instance.ResetButtonClicked();
    }
    public void ResetTourClicked()
    {
        // Same sequence as ResetClicked, with a restart-tour analytics event logged first.
        Singleton<FlurryStatistics>.Instance.PanelVisited(25);
        System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
        if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
        {
            parameters.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
        }
        else
        {
            parameters.Add("stage_tour_ID", "0");
        }
        parameters.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[25].ToString());
        FlurryHelper.LogEvent("nav_restart_tour", parameters);

        this.SetCurrentPanel(this.LeaguePanel);
        this.LeaguesToggle.value = true;
        OutTourController.Instance.ResetTourButtonClicked();
    }
    public void UnlockAllButton()
    {
        // Same sequence as ResetClicked, but the controller's unlock-all action runs at the end.
        this.SetCurrentPanel(this.LeaguePanel);
        this.LeaguesToggle.value = true;
        OutTourController.Instance.UnlockAllButtonClicked();
    }
    public void TeamDetailsClicked()
    {
        // Team details is one of several actions (shop, back, ride, help) that end the tutorial's
        // final MSG_SELECT_TEAM step.
        this.VerifyTutorialAction(OutTourView.TutorialOutTour_States.MSG_SELECT_TEAM);
        Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
        this.BottomUI.SetActive(true);

        // Hides the main menu tabs and shows the team tabs. BackButtonClicked reverses this when
        // leaving TeamPanel or ChallengePanel.
        for (int i = 0; i < this.MainMenuTabs.Length; i++)
        {
            this.MainMenuTabs[i].SetActive(false);
        }
        for (int j = 0; j < this.TeamMenuTabs.Length; j++)
        {
            this.TeamMenuTabs[j].SetActive(true);
        }
        this.BackButton.SetActive(true);
        this.SetCurrentPanel(this.TeamPanel);
    }
    public void ShopClicked()
    {
        // Returning here keeps a second shop click from saving the shop itself as PreviousPanel,
        // which would leave back with no panel to return to.
        if (this.CurrentPanel == this.ShopPanel)
        {
            return;
        }
        this.VerifyTutorialAction(OutTourView.TutorialOutTour_States.MSG_SELECT_TEAM);

        Singleton<FlurryStatistics>.Instance.PanelVisited((int)FlurryStatistics.PanelID.Enum.BUY_MORE);
        System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
        if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
        {
            parameters.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
        }
        else
        {
            parameters.Add("stage_tour_ID", "0");
        }
        parameters.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[(int)FlurryStatistics.PanelID.Enum.BUY_MORE].ToString());
        FlurryHelper.LogEvent("nav_more_currency", parameters);
        
        // After a connection failure a notice is shown, but the shop still opens.
        if(Singleton<InAppManager>.Instance.ConnectionFailed)
        {
            Singleton<NotificationManager>.Instance.ShowNotificationFailure(Localization.Localize("SHOP_FAIL_TITLE"), Localization.Localize("SHOP_FAIL_DESCRIPTION"));
        }
        Singleton<FacebookManager>.Instance.CheckFacebookLike();
        this.BottomUI.SetActive(false);
        this.BackButton.SetActive(true);
        this.ShopPanel.gameObject.GetComponent<ShopPanel>().LoadShop();
        // Must be recorded before SetCurrentPanel replaces CurrentPanel.
        this.PreviousPanel = this.CurrentPanel;
        this.SetCurrentPanel(this.ShopPanel);
    }
    public void LeagueBronzeSelected()
    {
        Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
        // With no team yet, the player is sent to the team pick for this league and given tour
        // objectives. With a team, Globals.SCENE_TO_LOAD is set, OutTourController's MainPanel
        // fades, and the "Loading" scene is loaded from the fade callback.
        if (Singleton<GameDataManager>.Instance.Player.Team == null)
        {
            this.BottomUI.SetActive(false);
            this.BackButton.SetActive(true);
            this.SetCurrentPanel(this.TeamPickPanel);
            this.TeamPickPanel.GetComponent<TeamSelectionPanel>().SelectLeague(LeagueCategory.BRONZE);
            Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory = LeagueCategory.BRONZE;


            Singleton<TourObjectivesManager>.Instance.AssignTourObjectives(LeagueCategory.BRONZE);
        }
        else
        {
            Globals.SCENE_TO_LOAD = "Tour";
            Helper.Instance.FadePanels(OutTourController.Instance.MainPanel, null, 3f, null, delegate
            {
                SceneRedirector.LoadScene("Loading");
            });
        }
        // Set in both branches. In the no-team branch this is the second identical assignment.
        Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory = LeagueCategory.BRONZE;


        // Any running step advances here. During INTERACT_BRONZE_LEAGUE, the step this league
        // button was meant for, that moves the tutorial to MSG_SELECT_TEAM.
        if (tutorialState != TutorialOutTour_States.NONE)
        {
            NextTutorialAction();
        }
    }
    /// <summary>
    /// Same flow as LeagueBronzeSelected for SILVER, without the tutorial step.
    /// </summary>
    public void LeagueSilverSelected()
    {
        Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
        if (Singleton<GameDataManager>.Instance.Player.Team == null)
        {
            this.BottomUI.SetActive(false);
            this.BackButton.SetActive(true);
            this.SetCurrentPanel(this.TeamPickPanel);
            this.TeamPickPanel.GetComponent<TeamSelectionPanel>().SelectLeague(LeagueCategory.SILVER);
            Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory = LeagueCategory.SILVER;


            Singleton<TourObjectivesManager>.Instance.AssignTourObjectives(LeagueCategory.SILVER);
        }
        else
        {
            Globals.SCENE_TO_LOAD = "Tour";
            Helper.Instance.FadePanels(OutTourController.Instance.MainPanel, null, 3f, null, delegate
            {
                SceneRedirector.LoadScene("Loading");
            });
        }
        Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory = LeagueCategory.SILVER;
    }
    /// <summary>
    /// Same flow as LeagueBronzeSelected for GOLD, without the tutorial step.
    /// </summary>
    public void LeagueGoldeSelected()
    {
        Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
        if (Singleton<GameDataManager>.Instance.Player.Team == null)
        {
            this.BottomUI.SetActive(false);
            this.BackButton.SetActive(true);
            this.SetCurrentPanel(this.TeamPickPanel);
            this.TeamPickPanel.GetComponent<TeamSelectionPanel>().SelectLeague(LeagueCategory.GOLD);
            Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory = LeagueCategory.GOLD;


            Singleton<TourObjectivesManager>.Instance.AssignTourObjectives(LeagueCategory.GOLD);
        }
        else
        {
            Globals.SCENE_TO_LOAD = "Tour";
            Helper.Instance.FadePanels(OutTourController.Instance.MainPanel, null, 3f, null, delegate
            {
                SceneRedirector.LoadScene("Loading");
            });
        }
        Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory = LeagueCategory.GOLD;
    }
    public void BackButtonClicked()
    {
        this.VerifyTutorialAction(OutTourView.TutorialOutTour_States.MSG_SELECT_TEAM);
        this.backClicked = true;

        Singleton<FlurryStatistics>.Instance.PanelVisited((int)FlurryStatistics.PanelID.Enum.BACK);
        System.Collections.Generic.Dictionary<string, string> parameters = new System.Collections.Generic.Dictionary<string, string>();
        // Built from the GameObject name of the panel being left, in lower case. For example, a
        // panel named "ShopPanel" gives "nav_shoppanel".
        parameters.Add("last_nav_event", "nav_" + this.CurrentPanel.name.ToLower());
        if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
        {
            parameters.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
        }
        else
        {
            parameters.Add("stage_tour_ID", "0");
        }
        parameters.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[(int)FlurryStatistics.PanelID.Enum.BACK].ToString());
        FlurryHelper.LogEvent("nav_back", parameters);

        // From team or challenges, back leads to the team pick. The main tabs come back, the
        // challenge list is cleared, and the challenge toggle is turned off with its active sprite
        // hidden.
        if (this.CurrentPanel == this.TeamPanel || this.CurrentPanel == this.ChallengePanel)
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);

            this.BottomUI.SetActive(false);
            for (int i = 0; i < this.MainMenuTabs.Length; i++)
            {
                this.MainMenuTabs[i].SetActive(true);
            }
            for (int j = 0; j < this.TeamMenuTabs.Length; j++)
            {
                this.TeamMenuTabs[j].SetActive(false);
            }
            this.ChallengePanel.GetComponent<ChallengesPanel>().challengesSub.ClearList();
            this.ChallengeToggle.activeSprite.alpha = 0f;
            this.ChallengeToggle.Set(false);
            // Turning this toggle on can call TeamClicked. backClicked is still true at this
            // point, so TeamClicked leaves the panel choice to the next line.
            this.TeamToggle.value = true;
            this.SetCurrentPanel(this.TeamPickPanel);
        }
        else if (this.CurrentPanel == this.TeamPickPanel)
        {
            // From the team pick, back unloads the team list and returns to the league list with
            // the bottom bar showing and the back button hidden.
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);

            this.TeamPickPanel.GetComponent<TeamSelectionPanel>().TeamList.Unload();
            this.BottomUI.SetActive(true);
            this.BackButton.SetActive(false);
            this.SetCurrentPanel(this.LeaguePanel);
        }
        else if (this.CurrentPanel == this.ShopPanel)
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);

            // If the shop was opened from the team pick, the bottom bar stays hidden, because the
            // team pick also keeps it off.
            if (this.PreviousPanel != this.TeamPickPanel)
            {
                this.BottomUI.SetActive(true);
            }
            // The back button stays visible when returning to the team pick, the team panel or
            // challenges, since each of those has somewhere to go back to.
            if (this.PreviousPanel != this.TeamPickPanel && this.PreviousPanel != this.TeamPanel && this.PreviousPanel != this.ChallengePanel)
            {
                this.BackButton.SetActive(false);
            }
            this.SetCurrentPanel(this.PreviousPanel);
        }
        // Any other panel gets only the analytics event, and the flag is cleared.
        this.backClicked = false;
    }
    public void RideButtonClicked()
    {
        this.VerifyTutorialAction(OutTourView.TutorialOutTour_States.MSG_SELECT_TEAM);
        // The team chosen on TeamPanel is stored on the player and saved before the scene changes.
        Singleton<GameDataManager>.Instance.Player.Team = this.TeamPanel.GetComponent<TeamPanel>().CurrentTeam;
        DataSaver.SavePlayer(false);
        Singleton<SoundManager>.Instance.PlaySound("VALID", false);


        // Both globals are set before the fade, so they are already in place when the "Loading"
        // scene is loaded from the fade callback.
        Globals.SUBSCREEN_TO_LOAD = "ChallengesScreen";
        Globals.SCENE_TO_LOAD = "Tour";
        Helper.Instance.FadePanels(OutTourController.Instance.MainPanel, null, 3f, null, delegate
        {
            SceneRedirector.LoadScene("Loading");
        });
    }
    public void SetCurrentPanel(UIPanel thisPanel)
    {
        // CurrentPanel is null until the first call, so there may be no previous panel to
        // deactivate.
        if (this.CurrentPanel != null)
        {
            NGUITools.SetActive(this.CurrentPanel.gameObject, false);
        }
        // Options, credits and partners hide the help button and dim the background. Every other
        // panel shows the help button at full brightness.
        if (thisPanel == this.OptionsPanel || thisPanel == this.CreditsPanel || thisPanel == this.PartnersPanel)
        {
            this.HelpButton.SetActive(false);
            this.DimBackground(true);
        }
        else
        {
            this.HelpButton.SetActive(true);
            this.DimBackground(false);
        }
        if (thisPanel == this.PartnersPanel)
        {
            this.HelpButton.SetActive(false);
        }
        this.CurrentPanel = thisPanel;
        NGUITools.SetActive(this.CurrentPanel.gameObject, true);
    }
    private void DimBackground(bool enable)
    {
        if (enable)
        {
            // A zero duration applies the colour at once. 0.7 grey dims the screen, and white
            // restores it.
            TweenColor.Begin(base.gameObject, 0f, new Color(0.7f, 0.7f, 0.7f));
        }
        else
        {
            TweenColor.Begin(base.gameObject, 0f, new Color(1f, 1f, 1f));
        }
    }
    /// <summary>
    /// Marks the next help as shown automatically rather than by a click, then opens it.
    /// </summary>
    public void ShowHelpFirstTime()
    {
        this.helpOpenedByClick = false;
        this.ShowHelp();
    }
    public void ShowHelp()
    {
        this.VerifyTutorialAction(OutTourView.TutorialOutTour_States.MSG_SELECT_TEAM);
        Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);

        // The help page follows CurrentPanel, and the team panel's details popup takes priority
        // over the team page. On any other panel no help page opens, but the sound and the
        // tutorial check above still run.
        if (this.CurrentPanel == this.LeaguePanel)
        {
            HelpController.Instance.ShowPanel(HelpIndices.LEAGUE_LIST, this.helpOpenedByClick);
        }
        else if (this.CurrentPanel == this.TeamPickPanel)
        {
            HelpController.Instance.ShowPanel(HelpIndices.TEAM_PICK, this.helpOpenedByClick);
        }
        else if (this.CurrentPanel == this.TeamPanel)
        {
            if (this.TeamPanel.GetComponent<TeamPanel>().IsDetailsPopupVisible())
            {
                HelpController.Instance.ShowPanel(HelpIndices.CYCLIST_DETAIL, this.helpOpenedByClick);
            }
            else
            {
                HelpController.Instance.ShowPanel(HelpIndices.TEAM, this.helpOpenedByClick);
            }
        }
        else if (this.CurrentPanel == this.ChallengePanel)
        {
            HelpController.Instance.ShowPanel(HelpIndices.CHALLENGES, this.helpOpenedByClick);
        }
        this.helpOpenedByClick = true;
    }
    public void ReadyToInteract()
    {
        // The tutorial starts only on the league list and only if it has not been finished.
        // Otherwise the full block area is hidden so the menu can be used.
        if (this.CurrentPanel == this.LeaguePanel && !this.tutorial1Finished)
        {
            this.currentTutorialKey = "TutorialOutTour1";
            this.StartTutorial(OutTourView.TutorialOutTour_States.MSG_WELCOME);
        }
        else
        {
            this.TutorialBlockArea.SetActive(false);
        }

        // Display Rate App
        if (Singleton<GameDataManager>.Instance.Player.UnlockedLeagues[LeagueCategory.SILVER] && !DataLoader.HasSavedData("AndroidRateApp_2"))
        {   
            DataSaver.SaveData("AndroidRateApp_2");
            Externals.DisplayRateapp("YOUR_APP_PACKAGE_ID");
        }
        else if (Singleton<GameDataManager>.Instance.Player.UnlockedLeagues[LeagueCategory.GOLD] && !DataLoader.HasSavedData("AndroidRateApp_3"))
        {   
            DataSaver.SaveData("AndroidRateApp_3");
            Externals.DisplayRateapp("YOUR_APP_PACKAGE_ID");
        }
    }
    private void StartTutorial(OutTourView.TutorialOutTour_States state)
    {
        this.tutorialState = state;
        this.PerformNewTutorialAction();
    }
    /// <summary>
    /// Advances the tutorial only when the step now waiting is the one named. Handlers pass
    /// MSG_SELECT_TEAM so that any of their actions ends the last step.
    /// </summary>
    public void VerifyTutorialAction(OutTourView.TutorialOutTour_States tState)
    {
        if (this.tutorialState == tState)
        {
            this.NextTutorialAction();
        }
    }
    private void NextTutorialAction()
    {
        // currentTutorialKey is set only by ReadyToInteract, so the tutorial cannot advance in a
        // session where it never started.
        if (this.currentTutorialKey == null)
        {
            return;
        }
        this.PerformEndTutorialAction();
        // Moves forward through the table. For example, MSG_WELCOME (0) becomes
        // MSG_AVAILABLE_LEAGUE_1, and MSG_SELECT_TEAM (4) becomes NONE.
        this.tutorialState = this.nextTutorialState[(int)this.tutorialState];
        if (this.tutorialState == OutTourView.TutorialOutTour_States.NONE)
        {
            // Saving the key makes Start set tutorial1Finished on the next load, so the tutorial
            // does not run again.
            DataSaver.SaveData(this.currentTutorialKey);
            return;
        }
        this.PerformNewTutorialAction();
    }
    private void PerformEndTutorialAction()
    {
        OutTourView.TutorialOutTour_States tutorialState = this.tutorialState;
        // Only the final step has cleanup: it dismisses the info box and marks the tutorial
        // finished for this session.
        if (tutorialState == OutTourView.TutorialOutTour_States.MSG_SELECT_TEAM)
        {
            this.InfoBoxWindow.Open(false);
            this.tutorial1Finished = true;
        }
    }
    private void PerformNewTutorialAction()
    {
        switch (this.tutorialState)
        {
            // The three message steps each wire the box's Next button to NextTutorialAction. The
            // bronze step passes no button label, so it advances only when LeagueBronzeSelected
            // runs.
            case OutTourView.TutorialOutTour_States.MSG_WELCOME:
                this.TutorialBlockArea.SetActive(true);
                this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_1", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT",string.Empty,string.Empty);
                this.InfoBoxWindow.SetActionForButton(new System.Action(this.NextTutorialAction));
                break;
            case OutTourView.TutorialOutTour_States.MSG_AVAILABLE_LEAGUE_1:
                this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_2", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
                this.InfoBoxWindow.SetActionForButton(new System.Action(this.NextTutorialAction));
                break;
            case OutTourView.TutorialOutTour_States.MSG_AVAILABLE_LEAGUE_2:
                this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_3", "ID_TUTORIAL_INFO_BOX_BUTTON_NEXT", string.Empty, string.Empty);
                this.InfoBoxWindow.SetActionForButton(new System.Action(this.NextTutorialAction));
                break;
            case OutTourView.TutorialOutTour_States.INTERACT_BRONZE_LEAGUE:
                this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_4", null, string.Empty, string.Empty);
                // Swaps the full block area for the bronze-league one and turns its glow on.
                // MSG_SELECT_TEAM turns both off again.
                this.TutorialBlockArea_BronzeLeague.SetActive(true);
                this.TutorialBlockArea.SetActive(false);
                this.TutorialGlow_BronzeLeague.SetActive(true);
                break;
            case OutTourView.TutorialOutTour_States.MSG_SELECT_TEAM:
                this.SetInfoBoxMessage(true, "ID_TUTORIAL_OUTGAME_1_TEXT_5", null, string.Empty, string.Empty);
                this.TutorialBlockArea_BronzeLeague.SetActive(false);
                this.TutorialGlow_BronzeLeague.SetActive(false);
                break;
            default:
                break;
        }
    }
    private void SetInfoBoxMessage(bool showing, string descriptionLocID = null, string buttonLabelLocID = null, string additionalData = "", string additionalData2 = "")
    {
        if (showing)
        {
            additionalData.Replace(' ', Globals.GENERIC_TEXT_HARD_SPACE);
            additionalData2.Replace(' ', Globals.GENERIC_TEXT_HARD_SPACE);
            // In the localized text, %d, %s and {0} are all replaced by additionalData, and {1} by
            // additionalData2. Every caller here passes empty strings, so those placeholders are
            // removed.
            this.InfoBoxWindow.AddInfoBoxText(InfoSpeechesPriority.IMPORTANT_INFO_MESSAGE, Localization.Localize("ID_TUTORIAL_INFO_BOX_TITLE"), Localization.Localize(descriptionLocID).Replace("%d", additionalData).Replace("%s", additionalData).Replace("{0}", additionalData).Replace("{1}", additionalData2), buttonLabelLocID);
            return;
        }
        // Open(false) is the same call the final tutorial step uses to dismiss the box.
        this.InfoBoxWindow.Open(false);
    }
}

/*
 * Drives the tabbed team screen by routing toggle callbacks and the Escape key into
 * SetCurrentPanel, which hides the outgoing panel, undoes its side effects, prepares the incoming
 * one and refreshes the tab badges. Most navigation handlers also record a panel visit and log an
 * analytics event whose stage_tour_ID is built from the player's league category and stage id.
 * Update consumes Globals.SUBSCREEN_TO_LOAD by setting toggle values and clearing the request. The
 * shop stores the panel it was opened from in PreviousPanel so BackClicked can return there; Back
 * from other panels fades out and loads the Loading scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TeamOverviewPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Start and reset to null in OnDestroy, so it is null before Start has run and after
    /// this object is destroyed.
    /// </summary>
    public static TeamOverviewPanel Instance = null;

    /// <summary>
    /// Each click handler checks its own toggle's value first, so a call made while that toggle is
    /// switched off does nothing, apart from the tutorial check at the end of RankingClicked.
    /// </summary>
    public UIToggle RankingToggle,ChallengesToggle;
    public UIToggle TeamsToggle;
    public UIToggle StagesToggle;
    public UIToggle BikesToggle;
    public UIPanel TeamPanel;
    public UIPanel EtapesPanel;
    public UIPanel RankingPanel;
    public UIPanel ChallengesPanel;
    public UIPanel EtapeDetails;
    public UIPanel BikesPanel;
    public UIPanel ShopPanel;
    /// <summary>
    /// Null until the first SetCurrentPanel call; after that it always holds the last panel passed
    /// in.
    /// </summary>
    public UIPanel CurrentPanel;
    /// <summary>
    /// Written only by ShopClicked and read only by BackClicked when leaving the shop.
    /// </summary>
    public UIPanel PreviousPanel;
    public GameObject ChallengesBadge;
    public GameObject BikeBadge;
    public GameObject TeamBadge;
    public UILabel ChallengesBadgeLabel;
    public UILabel TeamBadgeLabel;
    public UILabel CurrencyLabel;
    public GameObject TopUI;
    public GameObject BottomUI;
    public GameObject background;
	public EtapesList EtapesList;

    /// <summary>
    /// Makes the first run of TeamClicked, BikesClicked or EtapesClicked silent; every later run of
    /// those handlers plays the select sound.
    /// </summary>
    bool isPlayedFirstTime=true;
    public void Start()
    {
        // Assigned before anything else so other objects can reach this panel through Instance
        // from this point on.
        Instance = this;
        EtapesList.LoadPanels();
        // When the stage id is 6, any pending subscreen request is dropped, so the screen always
        // opens on the team panel.
        if (GameDataManager.Instance.Player.CurrentEtapeId == 6)
        {
            Globals.SUBSCREEN_TO_LOAD = string.Empty;
        }

        // Without a pending request the team panel is shown at once; otherwise Update handles the
        // request on its first frame instead.
        if (Globals.SUBSCREEN_TO_LOAD == string.Empty)
            SetCurrentPanel(TeamPanel);
    }

    void OnDestroy()
    {
        Instance = null;
    }
    public UIButton helpButton;
    /// <summary>
    /// False only during a ShowHelp call made from ShowHelpFirstTime; ShowHelp passes it to
    /// HelpController and then sets it back to true.
    /// </summary>
    bool helpOpenedByClick=true;

    public GlowAnimation StageButtonAnim;
    public void Update()
    {

        // Each known request is cleared before the toggles change, so it runs only once. An
        // unrecognised value is never cleared and is tested again every frame. The challenges case
        // leaves the team toggle unchanged and also switches the challenges panel to its
        // objectives tab.
        if (Globals.SUBSCREEN_TO_LOAD == "BikeScreen")
        {
            Globals.SUBSCREEN_TO_LOAD = string.Empty;
            TeamsToggle.value = false;
            BikesToggle.value = true;
        }
        else if (Globals.SUBSCREEN_TO_LOAD == "StageScreen")
        {
            Globals.SUBSCREEN_TO_LOAD = string.Empty;
            TeamsToggle.value = false;
            StagesToggle.value = true;
        }
        else if (Globals.SUBSCREEN_TO_LOAD == "ChallengesScreen")
        {
            Globals.SUBSCREEN_TO_LOAD = string.Empty;
            ChallengesToggle.value = true;
            ChallengesPanel.GetComponent<ChallengesPanel>().SetObjectivesTab();
        }

        //CurrencyLabel
        if (GameDataManager.Instance != null && GameDataManager.Instance.Player != null)
            CurrencyLabel.text = GameDataManager.Instance.Player.Money.ToString();

        // Queued notifications are dequeued every frame unless the stage id is 6.
        if (GameDataManager.Instance.Player.CurrentEtapeId != 6)
            NotificationManager.Instance.DequeueNotifications();
		
        // Escape does nothing while help is shown. Otherwise it closes one thing, in this order:
        // the rider detail popup on the team panel, the stage details, the confirmation popup, the
        // bike upgrade popup when its alpha is exactly 1, and last the general back action.
        if (Input.GetKeyUp(KeyCode.Escape) && !HelpController.Instance.HelpEnabled)
        {
            if (CurrentPanel == TeamPanel && TeamPanel.GetComponent<TeamPanel>().RiderDetailPopup.activeInHierarchy)
            {
                TeamPanel.GetComponent<TeamPanel>().RiderDetailPopup.GetComponent<RiderDetailsPopup>().ClosePopup();
            }
            else if (CurrentPanel == EtapeDetails)
            {
                BackFromEtapeDetails();
            }
            else if (ConfirmationPopup.Instance.gameObject.activeInHierarchy)
            {
                ConfirmationPopup.Instance.NoBtnPressed(null);
            }
            else if (BikesUpgradePopup.Instance.GetComponent<UIPanel>().alpha == 1)
            {
                BikesUpgradePopup.Instance.CloseButtonClicked();
            }
            else
            {
                BackClicked();
            }
        }
    }

    public void ChallengesClicked()
    {
        if (ChallengesToggle.value)
        {
            SoundManager.Instance.PlaySound("MENU_SELECT", false);
            FlurryStatistics.Instance.PanelVisited((int)FlurryStatistics.PanelID.Enum.CHALLENGE_SCREEN);
            Dictionary<string, string> FlurryParams = new Dictionary<string, string>();
            // The tour part is the first character of the league category's name, and the stage
            // part is the stage id minus 4. For example, a category named Amateur with
            // CurrentEtapeId 7 gives "tourAstage3".
            FlurryParams.Add("stage_tour_ID", "tour" + GameDataManager.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (GameDataManager.Instance.Player.CurrentEtapeId - 4).ToString());
            // Reads the VisitedPanels entry for this panel id just after PanelVisited was called
            // with the same id.
            FlurryParams.Add("stages_played_till_first_time", FlurryStatistics.Instance.VisitedPanels[(int)(FlurryStatistics.PanelID.Enum.CHALLENGE_SCREEN)].ToString());

            FlurryHelper.LogEvent("nav_challenges", FlurryParams);
            SetCurrentPanel(ChallengesPanel);
        }
    }

    public void TeamClicked()
    {
        if (TeamsToggle.value)
        {
            // Select sound is skipped on the first of the three silent-first handlers to run, as
            // isPlayedFirstTime describes.
            if (!isPlayedFirstTime)
                SoundManager.Instance.PlaySound("MENU_SELECT", false);
            isPlayedFirstTime = false;

            FlurryStatistics.Instance.PanelVisited((int)FlurryStatistics.PanelID.Enum.TOGGLE_TEAM);
            Dictionary<string, string> FlurryParams = new Dictionary<string, string>();
            // With no player the tour id is logged as "0" instead of being built from the
            // category.
            if (GameDataManager.Instance.Player != null)
                FlurryParams.Add("stage_tour_ID", "tour" + GameDataManager.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (GameDataManager.Instance.Player.CurrentEtapeId - 4).ToString());
            else
                FlurryParams.Add("stage_tour_ID", "0");
            FlurryParams.Add("stages_played_till_first_time", FlurryStatistics.Instance.VisitedPanels[(int)(FlurryStatistics.PanelID.Enum.TOGGLE_TEAM)].ToString());

            FlurryHelper.LogEvent("nav_team", FlurryParams);

            SetCurrentPanel(TeamPanel);
        }
    }

    public void BikesClicked()
    {
        if (BikesToggle.value)
        {
            if (!isPlayedFirstTime)
                SoundManager.Instance.PlaySound("MENU_SELECT", false);
            isPlayedFirstTime = false;
            FlurryStatistics.Instance.PanelVisited((int)FlurryStatistics.PanelID.Enum.TOGGLE_BIKES);
            Dictionary<string, string> FlurryParams = new Dictionary<string, string>();
            FlurryParams.Add("stage_tour_ID", "tour" + GameDataManager.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (GameDataManager.Instance.Player.CurrentEtapeId - 4).ToString());
            FlurryParams.Add("stages_played_till_first_time", FlurryStatistics.Instance.VisitedPanels[(int)(FlurryStatistics.PanelID.Enum.TOGGLE_BIKES)].ToString());

            FlurryHelper.LogEvent("nav_bikes", FlurryParams);
            SetCurrentPanel(BikesPanel);
        }
    }

    public void EtapesClicked()
    {
        if (StagesToggle.value)
        {
            if (!isPlayedFirstTime)
                SoundManager.Instance.PlaySound("MENU_SELECT", false);
            // Opening the stage list stops the glow that SetCurrentPanel starts when no energy
            // points are left.
            StageButtonAnim.Stop();
            isPlayedFirstTime = false;
            FlurryStatistics.Instance.PanelVisited((int)FlurryStatistics.PanelID.Enum.STAGE_LIST);
            Dictionary<string, string> FlurryParams = new Dictionary<string, string>();
            if (GameDataManager.Instance.Player != null)
                FlurryParams.Add("stage_tour_ID", "tour" + GameDataManager.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (GameDataManager.Instance.Player.CurrentEtapeId - 4).ToString());
            else
                FlurryParams.Add("stage_tour_ID", "0");
            FlurryParams.Add("stages_played_till_first_time", FlurryStatistics.Instance.VisitedPanels[(int)(FlurryStatistics.PanelID.Enum.STAGE_LIST)].ToString());

            FlurryHelper.LogEvent("nav_stages", FlurryParams);
            SetCurrentPanel(EtapesPanel);
            // ShowCurrent runs after the panel has been made visible by SetCurrentPanel.
            EtapesList.ShowCurrent();

            MenuController.Instance.VerifyStartTutorial(MenuController.TutorialTour_States.WAIT_OPEN_STAGE);
        }
    }

    public void ShopClicked()
    {
        // Returning early when the shop is already open keeps PreviousPanel from being set to the
        // shop itself, which would make Back reopen the shop.
        if (CurrentPanel == ShopPanel) return;

        FlurryStatistics.Instance.PanelVisited((int)FlurryStatistics.PanelID.Enum.BUY_MORE);

        Dictionary<string, string> FlurryParams = new Dictionary<string, string>();

        if (GameDataManager.Instance.Player != null)
            FlurryParams.Add("stage_tour_ID", "tour" + GameDataManager.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (GameDataManager.Instance.Player.CurrentEtapeId - 4).ToString());
        else
            FlurryParams.Add("stage_tour_ID", "0");
        FlurryParams.Add("stages_played_till_first_time", FlurryStatistics.Instance.VisitedPanels[(int)(FlurryStatistics.PanelID.Enum.BUY_MORE)].ToString());

        FlurryHelper.LogEvent("nav_more_currency", FlurryParams);

        // A failed store connection shows a notice, but the shop is still loaded and opened
        // afterwards.
        if (InAppManager.Instance.ConnectionFailed)
        {
            NotificationManager.Instance.ShowNotificationFailure(Localization.Localize("SHOP_FAIL_TITLE"), Localization.Localize("SHOP_FAIL_DESCRIPTION"));
        }

        FacebookManager.Instance.CheckFacebookLike();
        SoundManager.Instance.PlaySound("MENU_SELECT", false);
        ShopPanel.gameObject.GetComponent<ShopPanel>().LoadShop();
        // The bottom bar stays hidden while the shop is open and is shown again by BackClicked.
        BottomUI.SetActive(false);
        // Saved before SetCurrentPanel, because SetCurrentPanel overwrites CurrentPanel.
        PreviousPanel = CurrentPanel;
        SetCurrentPanel(ShopPanel);
    }

    /// <summary>
    /// Always returns from stage details to the stage list. The last_nav_event value is "nav_" plus
    /// the current panel's object name in lower case; for example, an object named EtapeDetails
    /// gives "nav_etapedetails".
    /// </summary>
    public void BackFromEtapeDetails()
    {
        SoundManager.Instance.PlaySound("MENU_SELECT", false);
        FlurryStatistics.Instance.PanelVisited((int)FlurryStatistics.PanelID.Enum.BACK);
        Dictionary<string, string> FlurryParams = new Dictionary<string, string>();
        FlurryParams.Add("last_nav_event", "nav_" + CurrentPanel.name.ToLower());
        if (GameDataManager.Instance.Player != null && GameDataManager.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
            FlurryParams.Add("stage_tour_ID", "tour" + GameDataManager.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (GameDataManager.Instance.Player.CurrentEtapeId - 4).ToString());
        else
            FlurryParams.Add("stage_tour_ID", "0");
        FlurryParams.Add("stages_played_till_first_time", FlurryStatistics.Instance.VisitedPanels[(int)FlurryStatistics.PanelID.Enum.BACK].ToString());

        FlurryHelper.LogEvent("nav_back", FlurryParams);
        // Resets the colour tint of the main help button, which SetCurrentPanel hands back to
        // HelpController when details is left.
        helpButton.defaultColor = Color.white;
        SetCurrentPanel(EtapesPanel);
    }

    public void RankingClicked()
    {
        if (RankingToggle.value)
        {
            SoundManager.Instance.PlaySound("MENU_SELECT", false);
            FlurryStatistics.Instance.PanelVisited((int)FlurryStatistics.PanelID.Enum.RANKING_STAGE);
            Dictionary<string, string> FlurryParams = new Dictionary<string, string>();
            if (GameDataManager.Instance.Player != null && GameDataManager.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
                FlurryParams.Add("stage_tour_ID", "tour" + GameDataManager.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (GameDataManager.Instance.Player.CurrentEtapeId - 4).ToString());
            else
                FlurryParams.Add("stage_tour_ID", "0");
            FlurryParams.Add("stages_played_till_first_time", FlurryStatistics.Instance.VisitedPanels[(int)(FlurryStatistics.PanelID.Enum.RANKING_STAGE)].ToString());

            FlurryHelper.LogEvent("nav_ranking", FlurryParams);
            SetCurrentPanel(RankingPanel);
        }		
        
		// Placed outside the toggle check, so the tutorial step is checked on every call,
		// including when the ranking toggle turns off.
		MenuController.Instance.VerifyTutorialAction(MenuController.TutorialTour_States.INTERACT_RANKING_BUTTON);
    }

    /// <summary>
    /// Hides the top bar and points HelpController at the details panel's help button.
    /// SetCurrentPanel restores both when the details panel is left.
    /// </summary>
    public void EtapeDetailsClicked()
    {
        SoundManager.Instance.PlaySound("MENU_SELECT", false);

        TopUI.SetActive(false);

        SetCurrentPanel(EtapeDetails);

        HelpController.Instance.helpButton = EtapeDetailPanel.Instance.help;
        MenuController.Instance.VerifyStartTutorial(MenuController.TutorialTour_States.MSG_TOPOLOGY_A1);
        MenuController.Instance.VerifyTutorialAction(MenuController.TutorialTour_States.INTERACT_STAGE_INFO_BUTTON);
    }
    public void BackClicked()
    {
        SoundManager.Instance.PlaySound("MENU_SELECT", false);
        FlurryStatistics.Instance.PanelVisited((int)FlurryStatistics.PanelID.Enum.BACK);
        Dictionary<string, string> FlurryParams = new Dictionary<string, string>();
        FlurryParams.Add("last_nav_event", "nav_" + CurrentPanel.name.ToLower());
        if (GameDataManager.Instance.Player != null && GameDataManager.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
            FlurryParams.Add("stage_tour_ID", "tour" + GameDataManager.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (GameDataManager.Instance.Player.CurrentEtapeId - 4).ToString());
        else
            FlurryParams.Add("stage_tour_ID", "0");
        FlurryParams.Add("stages_played_till_first_time", FlurryStatistics.Instance.VisitedPanels[(int)FlurryStatistics.PanelID.Enum.BACK].ToString());

        FlurryHelper.LogEvent("nav_back", FlurryParams);

        // Leaving the shop restores the bottom bar and the panel saved by ShopClicked, with no
        // scene change.
        if (CurrentPanel == ShopPanel)
        {
            BottomUI.SetActive(true);
            SetCurrentPanel(PreviousPanel);
        }
        else
        {
            // Any other Back clears the notification queue, sets the next scene to OutTour and
            // loads the Loading scene once the main panel has faded out over 3 seconds.
            NotificationManager.Instance.ClearNotificationQueue();
            
            Globals.SCENE_TO_LOAD = "OutTour";
            Helper.Instance.FadePanels(MenuController.Instance.MainPanel, null, 3f, null, delegate() { SceneRedirector.LoadScene("Loading");});           
        }
    }

    /// <summary>
    /// The cleanup steps read CurrentPanel while it still holds the outgoing panel, and it is only
    /// replaced near the end. They also run when thisPanel is the panel already shown, which hides
    /// it and shows it again.
    /// </summary>
    public void SetCurrentPanel(UIPanel thisPanel)
    {
        if (CurrentPanel != null)
        {
            // The stage list is only made fully transparent and stays active, while every other
            // outgoing panel is deactivated.
            if (CurrentPanel == EtapesPanel)
                CurrentPanel.alpha = 0;
            else
                NGUITools.SetActive(CurrentPanel.gameObject, false);
        }
      
        // Undoes what the outgoing panel changed: stage details gives the help button back and
        // shows the top bar again, ranking turns off its podium background, the team panel leaves
        // details mode and challenges turns off its background.
        if (CurrentPanel == EtapeDetails)
        {
            HelpController.Instance.helpButton = helpButton;
            TopUI.SetActive(true);
        }
        else if (CurrentPanel == RankingPanel)
        {
            RankingPanel rankingPanel = RankingPanel.GetComponent<RankingPanel>();
            rankingPanel.SetPodiumBackground(false);
        }
        else if (CurrentPanel == TeamPanel)
        {
            TeamPanel teamPanel = TeamPanel.GetComponent<TeamPanel>();
            teamPanel.detailsMode = false;
        }
        else if (CurrentPanel == ChallengesPanel)
        {
            EnableChallengesBackground(false);           
        }

        //this second if is to avoid disabling buttonmessage right before hiding panels to ETAPE DETAILS
        if (thisPanel == EtapeDetails)
        {
            StagesToggle.GetComponent<UIButtonMessage>().enabled = true;
        }
        else
        {
            StagesToggle.GetComponent<UIButtonMessage>().enabled = false;
        }

        if (thisPanel == ChallengesPanel)
        {
            EnableChallengesBackground(true);
            thisPanel.GetComponent<ChallengesPanel>().UpdateBadge();
        }
        else if (thisPanel == RankingPanel)
        {
            RankingPanel rankingPanel = RankingPanel.GetComponent<RankingPanel>();
            rankingPanel.SetPodiumBackground(rankingPanel.DisplayPodium);
        }
        else if (thisPanel == BikesPanel)
        {
            thisPanel.GetComponent<BikesUpgradePanel>().ForceUpdate = true;
        }

        // If the player has no energy points left, the stage toggle glows on any panel except the
        // stage list, which stops the glow when it is opened.
        if (thisPanel != EtapesPanel && GameDataManager.Instance.Player.EnergyPointsAvailable <= 0)
        {
            StageButtonAnim.Play();
        }

        // Challenges and bikes get a darkened background; every other panel resets it to white.
        DimBackground(thisPanel == ChallengesPanel || thisPanel == BikesPanel);
        
        CurrentPanel = thisPanel;

        // Alpha is set back to 1 because the stage list was hidden through alpha alone; activating
        // the object would not undo that.
        CurrentPanel.alpha = 1;
        NGUITools.SetActive(CurrentPanel.gameObject, true);

        if (CurrentPanel == BikesPanel)
        {
            MenuController.Instance.VerifyStartTutorial(MenuController.TutorialTour_States.MSG_BIKE_1);
        }
        else if (CurrentPanel == TeamPanel)
        {
            MenuController.Instance.VerifyStartTutorial(MenuController.TutorialTour_States.MSG_TEAM_INFO_1);
        }
        // Badges are refreshed after every switch, so the badge of the newly selected tab is
        // hidden.
        ShowBadges();
    }
    /// <summary>
    /// The tween has a duration of zero, so the colour changes right away.
    /// </summary>
    private void DimBackground(bool enable)
    {
        if (enable)
        {
            TweenColor.Begin(background, 0f, new Color(.3f, .3f, .3f));
        }
        else
        {
            TweenColor.Begin(background, 0f, new Color(1f, 1f, 1f));
        }
    }
    /// <summary>
    /// Looks up the child called ChallengesBackground by name on every call.
    /// </summary>
    private void EnableChallengesBackground(bool enable)
    {
        background.transform.FindChild("ChallengesBackground").gameObject.SetActive(enable);
    }

    /// <summary>
    /// Set changes both toggles, moving the screen from the stage list to the team tab.
    /// </summary>
    public void JumpToTeamPanel()
    {
        TeamsToggle.Set(true);
        StagesToggle.Set(false);
    }

    /// <summary>
    /// Each badge is hidden while its own tab is selected and is recomputed only when another tab
    /// is active.
    /// </summary>
    public void ShowBadges()
    {
        //Team
        if (!TeamsToggle.value)
        {
            // Badge only show if there are cyclists to heal and if there are energy points available
            bool IsFullHealth = true;
            foreach (CyclistData Cyclist in GameDataManager.Instance.Player.Team.CyclistsDataList)
                IsFullHealth &= Cyclist.Energy >= 10000f;
            // With zero or fewer energy points there is nothing to spend on healing, so the badge
            // is hidden. When shown, it displays the number of available points.
            IsFullHealth |= (GameDataManager.Instance.Player.EnergyPointsAvailable <= 0);

            TeamBadge.SetActive(!IsFullHealth);
            TeamBadgeLabel.text = "" + GameDataManager.Instance.Player.EnergyPointsAvailable;
        }
        else
        {
            TeamBadge.SetActive(false);
        }

        //Bikes
        if (!BikesToggle.value)
        {
            BikeBadge.SetActive(GameDataManager.Instance.Bike.CanBeUpgraded());
        }
        else
        {
            BikeBadge.SetActive(false);
        }

        //Challenges
        if (!ChallengesToggle.value)
        {
            var ListOfAchievedChallenges = ChallengeManager.Instance.ChallengesList;
            // Counts challenges that are achieved but not yet claimed, either player challenges
            // checked with id -1 or challenges assigned to the player's team. For example, two
            // such challenges make the label read "2".
            int AchievedCount = ListOfAchievedChallenges.FindAll(c =>
                (c.IsPlayerChallenge && c.IsAchieved(-1) && !c.IsClaimed(-1)) ||
                (c.IsAssigned(GameDataManager.Instance.Player.Team.TeamId) &&
                c.IsAchieved(GameDataManager.Instance.Player.Team.TeamId) && !c.IsClaimed(GameDataManager.Instance.Player.Team.TeamId))).Count;
            if (AchievedCount > 0)
            {
                ChallengesBadgeLabel.text = "" + AchievedCount;
                ChallengesBadge.SetActive(true);
            }
            else
            {
                ChallengesBadge.SetActive(false);
            }
        }
        else
        {
            ChallengesBadge.SetActive(false);
        }


    }
    
    /// <summary>
    /// Skipped while a subscreen request is pending, so automatic help does not open before Update
    /// has switched to the requested screen.
    /// </summary>
    public void ShowHelpFirstTime()
    {   
        if (Globals.SUBSCREEN_TO_LOAD != string.Empty)
            return;
              
        helpOpenedByClick=false;
        ShowHelp();
    }

    public void ShowHelp()
    {   
        SoundManager.Instance.PlaySound("MENU_SELECT", false);

        // Chooses the help page for the current panel. Challenges first switches to its objectives
        // tab; the team panel uses the cyclist detail page while its popup is visible; bikes first
        // closes the selected item. For the shop, no page opens but the sound still plays.
        if (CurrentPanel == RankingPanel) HelpController.Instance.ShowPanel(HelpIndices.RANKING, helpOpenedByClick);
        else if (CurrentPanel == ChallengesPanel) {ChallengesPanel.GetComponent<ChallengesPanel>().ObjectivesButton.GetComponent<UIToggle>().value=true; HelpController.Instance.ShowPanel(HelpIndices.CHALLENGES, helpOpenedByClick);}
        else if (CurrentPanel == TeamPanel) { if (TeamPanel.GetComponent<TeamPanel>().IsDetailsPopupVisible()) HelpController.Instance.ShowPanel(HelpIndices.CYCLIST_DETAIL, helpOpenedByClick); else HelpController.Instance.ShowPanel(HelpIndices.TEAM, helpOpenedByClick); }
        else if (CurrentPanel == EtapesPanel) HelpController.Instance.ShowPanel(HelpIndices.LEAGUE_LIST, helpOpenedByClick);
        else if (CurrentPanel == EtapeDetails) HelpController.Instance.ShowPanel(HelpIndices.STAGE_DETAIL, helpOpenedByClick);
        else if (CurrentPanel == BikesPanel) { BikesPanel.GetComponent<BikesUpgradePanel>().ClosePanelSelected(null); HelpController.Instance.ShowPanel(HelpIndices.BIKE, helpOpenedByClick); }            
        
        // Restored so that every later ShowHelp call counts as opened by a click.
        helpOpenedByClick=true;
    }
}

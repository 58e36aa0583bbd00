/*
 * Drives a tabbed challenges screen with objectives, open challenges and completed challenges
 * tabs, passing the current team to both sub panels and keeping a badge count of unclaimed
 * rewards. Callers switch tabs through the Set* methods, which only raise flags, and Update
 * applies them on its next frame before refreshing the Game Center button. Toggle callbacks put
 * the sub panels back into team view and recount the badge, and ObjectivesOpened logs an analytics
 * event. A static Instance exposes the live panel to other code from Start until destruction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengesPanel : MonoBehaviour
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before this panel has started and after
    /// it is gone.
    /// </summary>
    public static ChallengesPanel Instance;

    public UILabel teamName;
    public UISprite teamJersey;

    public GameObject ObjectivesButton;
    public GameObject ChallengesButton;
    public GameObject CompletedButton;

    public UIToggle ObjectivesToggle;
    public UIToggle ChallengesToggle;
    public UIToggle CompletedToggle;

    public GameObject Buttons;
    public GameObject PodiumBottomBar;

    public GameObject ChallengesBadge;
    public UILabel ChallengesBadgeLabel;

    public UIButton GameCenterButton;

    public ChallengesSubpanel challengesSub;
    public ChallangesCompletedSubPanel completedSub;
    public UISprite GameCenterButtonSprite;
    /// <summary>
    /// Passed into SocialManager.UpdateGameCenterButton each frame and replaced by the value it
    /// returns.
    /// </summary>
    private float GameCenterUpdateTimer;

    public TeamData CurrentTeam;

    /// <summary>
    /// Pending tab switches raised by the Set* methods and consumed once by Update;
    /// isPlayerChallenge is the view applied along with a pending challenge tab.
    /// </summary>
    private bool setObjectivesTab;
    private bool setChallengeTab;
    private bool isPlayerChallenge;

    void Start()
    {
        Instance = this;

        // Without a player team the name, jersey and sub panel teams stay unset until a later
        // InitWithTeam call.
        if (Singleton<GameDataManager>.Instance.Player.Team != null)
        {
            InitWithTeam(Singleton<GameDataManager>.Instance.Player.Team);
        }

        // The Game Center button must have a child named Sprite carrying a UISprite for this
        // lookup to succeed.
        GameCenterButtonSprite = GameCenterButton.gameObject.transform.FindChild("Sprite").GetComponent<UISprite>();

        ChallengesButton.GetComponent<UIToggle>().@value = true;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Update()
    {
        // The view flag is written before ForceUpdate so the sub panel's next rebuild lists the
        // requested player or team challenges.
        if (this.setChallengeTab)
        {
            this.ChallengesButton.GetComponent<UIToggle>().@value = true;
            this.challengesSub.PlayerChallangesView = this.isPlayerChallenge;
            this.challengesSub.ForceUpdate = true;
            this.setChallengeTab = false;
        }
        if (this.setObjectivesTab)
        {
            this.ObjectivesButton.GetComponent<UIToggle>().@value = true;
            this.setObjectivesTab = false;
        }

        this.GameCenterUpdateTimer = SocialManager.UpdateGameCenterButton(true, this.GameCenterButtonSprite, this.GameCenterButton.gameObject, this.GameCenterUpdateTimer, true);

    }

    /// <summary>
    /// Both sub panels get the same team, but only the challenges list is forced to rebuild;
    /// teamData must not be null because ShortName and TeamId are read at once.
    /// </summary>
    public void InitWithTeam(TeamData teamData)
    {
        CurrentTeam = teamData;
        challengesSub.CurrentTeam = teamData;
        completedSub.CurrentTeam = teamData;
        challengesSub.ForceUpdate = true;
        teamName.text = CurrentTeam.ShortName;
        teamJersey.spriteName = "team_icon_" + teamData.TeamId;
    }

    /// <summary>
    /// Toggle callback: each tab whose toggle is on plays the select sound and recounts the badge.
    /// Opening the challenges or completed tab puts a sub panel that was in player view back into
    /// team view and rewrites its header.
    /// </summary>
    public void OnTogglePanels()
    {
        if (ObjectivesToggle.@value)
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
            UpdateBadge();
        }
        if (ChallengesToggle.@value)
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");

            if (challengesSub.PlayerChallangesView)
            {
                challengesSub.PlayerChallangesView = false;
                challengesSub.ViewType.text = Localization.Localize("ID_CHALLENGES_TEAM").ToUpper() + " " + CurrentTeam.ShortName.ToUpper();
            }
            UpdateBadge();
        }
        if (CompletedToggle.@value
        )
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
            if (completedSub.PlayerChallangesView)
            {
                completedSub.PlayerChallangesView = false;
                completedSub.ViewType.text = Localization.Localize("ID_CHALLENGES_TEAM").ToUpper() + " " + CurrentTeam.ShortName.ToUpper();
            }
            UpdateBadge();
            // Only the completed list is forced to rebuild on this path.
            completedSub.ForceUpdate = true;
        }
    }

    /// <summary>
    /// Counts rewards waiting to be claimed: player challenges achieved but unclaimed, plus
    /// challenges assigned to the current team that it achieved but has not claimed. Two such
    /// player challenges and one team challenge show "3"; zero hides the badge. With no team the
    /// badge keeps its previous state.
    /// </summary>
    public void UpdateBadge()
    {
        if (CurrentTeam != null)
        {
            int numberChall = Singleton<ChallengeManager>.Instance.ChallengesList.FindAll(c => (c.IsPlayerChallenge && c.IsAchieved() && !c.IsClaimed()) ||
                                                                                                 (c.IsAssigned(CurrentTeam.TeamId) && c.IsAchieved(CurrentTeam.TeamId) && !c.IsClaimed(CurrentTeam.TeamId))).Count;

            if (numberChall > 0)
            {
                ChallengesBadgeLabel.text = "" + numberChall;
                ChallengesBadge.SetActive(true);
            }
            else
            {
                ChallengesBadge.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides the objectives tab and asks Update to open the challenges tab, keeping whichever
    /// player or team view was last requested.
    /// </summary>
    public void SetDetailsMode()
    {
        gameObject.GetComponent<UIPanel>().alpha = 1;
        ObjectivesButton.SetActive(false);
        this.setChallengeTab = true;
    }

    /// <summary>
    /// Selects the objectives toggle at once, unlike the deferred Set* methods, and swaps the tab
    /// buttons for the podium bar.
    /// </summary>
    public void SetPodiumMode()
    {
        gameObject.GetComponent<UIPanel>().alpha = 1;
        ObjectivesButton.GetComponent<UIToggle>().@value = true;
        PodiumBottomBar.SetActive(true);
        Buttons.SetActive(false);
    }

    /// <summary>
    /// The panel starts fully transparent and fades in over two seconds, while the objectives tab
    /// is selected on the next Update.
    /// </summary>
    public void SetObjectivesTab()
    {
        gameObject.GetComponent<UIPanel>().alpha = 0;
        this.setObjectivesTab = true;
        TweenAlpha.Begin(gameObject,2f, 1);
    }

    public void SetChallengeTab()
    {
        gameObject.GetComponent<UIPanel>().alpha = 1;
        this.setChallengeTab = true;
        this.isPlayerChallenge = false;
    }

    public void SetPlayerChallengeTab()
    {
        gameObject.GetComponent<UIPanel>().alpha = 1;
        this.setChallengeTab = true;
        this.isPlayerChallenge = true;
    }

    public void OnGameCenterButtonClick()
    {
        Singleton<SocialManager>.Instance.OnGameCenterButtonClick(JerseyType.UNKNOWN, -1);
    }

    public void ChallengesOpened()
    {
    }

    public void ObjectivesOpened()
    {
        Singleton<FlurryStatistics>.Instance.PanelVisited(13);

        Dictionary<string, string> param = new Dictionary<string, string>();
        // stage_tour_ID joins the first character of the league category's enum name with
        // CurrentEtapeId minus 4; with no player or no league it is "0".
        if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
        {
            param.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4));
        }
        else
        {
            param.Add("stage_tour_ID", "0");
        }
        // Reads the visit counter for the same panel number just passed to PanelVisited.
        param.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[13].ToString());
        FlurryHelper.LogEvent("nav_objectives", param);
    }

    public void CompletedOpened()
    {
    }
}

/*
 * Builds a scrolling list of challenge rows for either one team or the player, showing unclaimed
 * challenges or, when the instance is a ChallangesCompletedSubPanel, claimed ones. Update rebuilds
 * the list through the PopulateList coroutine when forced or when the challenge manager has saved
 * since the last rebuild. Between rebuilds it switches off rows far from the visible scroll area.
 * Two panels are linked through OtherChallangesPanel: the arrow button flips both between player
 * and team view and rebuilds both, and each rebuild writes both headers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChallengesSubpanel : MonoBehaviour
{
    public UIScrollView ScrollViewParent;
    public ChallengesSubpanel OtherChallangesPanel;
    public UIPanel Panel;
    public UIGrid Grid;
    /// <summary>
    /// true lists the player's own challenges and false those assigned to CurrentTeam; the owning
    /// ChallengesPanel and the linked panel also write it.
    /// </summary>
    public bool PlayerChallangesView = true;
    public GameObject ItemPrefabObject;
    public UILabel ViewType;
    public UIProgressBar ProgressBar;
    public UILabel ProgressBarLabel;

    public LoadingBar LoadingBar;

    public TeamData CurrentTeam;

    /// <summary>
    /// Starts true so the first Update builds the list.
    /// </summary>
    public bool ForceUpdate = true;

    /// <summary>
    /// Row objects created by PopulateList in list order; the visibility pass in Update walks them.
    /// </summary>
    private List<GameObject> ChallangeItems = new List<GameObject>();

    /// <summary>
    /// Time.realtimeSinceStartup of the last rebuild, compared against
    /// ChallengeManager.LastTimeChallengesSaved.
    /// </summary>
    private float LastTimeChallengesUpdated;
    /// <summary>
    /// Vertical spacing between rows: row n sits at y = -150 * n.
    /// </summary>
    private float cellHeight = 150.0f;

    /// <summary>
    /// populatingList blocks the visibility pass while rows are being created; cellsNeedsRecreation
    /// stays true from a rebuild request in Update until PopulateList finishes.
    /// </summary>
    private bool populatingList;
    private bool cellsNeedsRecreation;

    /// <summary>
    /// CurrentTeam must be set by now, from the player or an earlier InitWithTeam, because its
    /// ShortName is read.
    /// </summary>
    protected void Start()
    {
        if (Singleton<GameDataManager>.Instance.Player.Team != null)
        {
            CurrentTeam = Singleton<GameDataManager>.Instance.Player.Team;
        }
        ViewType.text = Localization.Localize("ID_CHALLENGES_TEAM").ToUpper() + " " + CurrentTeam.ShortName.ToUpper();
    }

    protected void Update()
    {
        if (ForceUpdate || LastTimeChallengesUpdated < Singleton<ChallengeManager>.Instance.LastTimeChallengesSaved)
        {
            ForceUpdate = false;
            LastTimeChallengesUpdated = Time.realtimeSinceStartup;
            cellsNeedsRecreation = true;
            // Cancels any rebuild still running so that only one PopulateList fills ChallangeItems
            // at a time.
            StopAllCoroutines();
            StartCoroutine(PopulateList());
        }

        if (!populatingList)
        {
            foreach (GameObject item in ChallangeItems)
            {
                // A row stays active only while its depth -y lies within two screen heights of the
                // panel's y offset. With Screen.height 1000 and panel y 3000, a row at y -600
                // gives 600 + 2000 = 2600 < 3000 and is hidden, while a row at -2000 stays shown.
                if (-item.transform.localPosition.y + Screen.height * 2 < Panel.transform.localPosition.y ||
                    -item.transform.localPosition.y > Panel.transform.localPosition.y + Screen.height * 2)
                {
                    item.SetActive(false);
                }
                else
                {
                    item.SetActive(true);
                }
            }
        }
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Unity stops coroutines when the object is deactivated, so a rebuild cut off that way leaves
    /// cellsNeedsRecreation true and is restarted here.
    /// </summary>
    private void OnEnable()
    {
        if (cellsNeedsRecreation)
        {
            ForceUpdate = false;
            LastTimeChallengesUpdated = Time.realtimeSinceStartup;
            StopAllCoroutines();
            StartCoroutine(PopulateList());
        }
    }

    //Clear but keep the list
    public void ClearList()
    {
        // Rows are hidden first because Destroy only takes effect at the end of the frame.
        foreach (GameObject item in ChallangeItems)
        {
            item.SetActive(false);
            Destroy(item);
        }

        ChallangeItems.Clear();
    }

    //Create the list from the Model
    private IEnumerator PopulateList()
    {
        // The subclass runs this same coroutine to list claimed challenges instead of unclaimed
        // ones.
        bool fromCompleted = this is ChallangesCompletedSubPanel;
        // The linked panel's header and this one get the same title, so the pair always names the
        // same view.
        OtherChallangesPanel.ViewType.text = PlayerChallangesView ? Localization.Localize("ID_GLOBAL_CHALLENGES").ToUpper() : Localization.Localize("ID_CHALLENGES_TEAM").ToUpper() + " " + CurrentTeam.ShortName.ToUpper();

        ViewType.text = PlayerChallangesView ? Localization.Localize("ID_GLOBAL_CHALLENGES").ToUpper() : Localization.Localize("ID_CHALLENGES_TEAM").ToUpper() + " " + CurrentTeam.ShortName.ToUpper();

        // Challenges are first chosen by view, player ones or those assigned to the team. The next
        // step keeps those whose claimed state matches fromCompleted and puts achieved ones first,
        // since ordering by !achieved sorts false before true.
        List<Challenge> currentChallanges = Singleton<ChallengeManager>.Instance.ChallengesList.FindAll(c => PlayerChallangesView && c.IsPlayerChallenge || !PlayerChallangesView && c.IsAssigned(CurrentTeam.TeamId));

        List<Challenge> challangesToShow = currentChallanges.FindAll(c => (c.IsPlayerChallenge ? c.IsClaimed() : c.IsClaimed(CurrentTeam.TeamId)) == fromCompleted).OrderBy(c => !(c.IsPlayerChallenge ? c.IsAchieved() : c.IsAchieved(CurrentTeam.TeamId))).ToList();
        LoadingBar.LoadingBarSprite.fillAmount = 0.1f;

        if (challangesToShow.Count > 0)
            LoadingBar.gameObject.SetActive(true);
        // One frame passes with the loading bar showing before the old rows are cleared and new
        // ones built.
        yield return null;
        if (ChallangeItems.Count > 0)
            ClearList();

        populatingList = true;

        LoadingBar.LoadingBarSprite.fillAmount = 0.15f;
        yield return null;

        int count = 0;
        foreach (Challenge challange in challangesToShow)
        {
            GameObject go = Instantiate(ItemPrefabObject) as GameObject;
            go.transform.parent = Grid.transform;
            // count is still the zero-based index here; it is incremented at the background line
            // below, so rows 0, 2, 4 get the striped background.
            go.transform.localPosition = new Vector3(0, count * -cellHeight, 0);
            go.transform.localScale = Vector3.one;
            ChallangeItems.Add(go);

            UIWidget widget = go.GetComponent<UIWidget>();
            // Anchoring left and right to this subpanel stretches each row to its width.
            widget.leftAnchor.target = base.transform;
            widget.leftAnchor.absolute = 0;

            widget.rightAnchor.target = base.transform;
            widget.rightAnchor.absolute = 0;

            ChallengesItem challangeItem = go.GetComponent<ChallengesItem>();

            challangeItem.Background.enabled = (count++%2 == 0);

            challangeItem.ChallengesSubpanel = this;
            challangeItem.SetChallangeData(challange, CurrentTeam, fromCompleted);
            
            // After the increment count is one-based, so rows from the eleventh on start inactive
            // until the visibility pass in Update takes them over.
            if (count > 10)
            {
                go.SetActive(false);
            }

            // Every 25 rows the bar shows the share done and a frame passes; with 60 rows it reads
            // about 0.42, then 0.83, then 1.
            if (count % 25 == 0)
            {
                LoadingBar.LoadingBarSprite.fillAmount = (float)count / (float)challangesToShow.Count;
                yield return null;
            }
        }
        LoadingBar.LoadingBarSprite.fillAmount = 1f;
        yield return null;
        LoadingBar.gameObject.SetActive(false);

        ScrollViewParent.ResetPosition();
        ScrollViewParent.UpdateScrollbars(true);

        Panel.Refresh();

        if (ProgressBar != null && ProgressBarLabel != null)
        {
            // The bar counts achieved challenges among all in the current view, claimed or not: 3
            // of 12 gives 0.25 and a label like 3/12 followed by the localized word. An empty view
            // shows 0 instead of dividing by zero.
            int achievedNumber = currentChallanges.FindAll(c => c.IsPlayerChallenge ? c.IsAchieved() : c.IsAchieved(CurrentTeam.TeamId)).Count;

            ProgressBar.value = currentChallanges.Count > 0 ? (float)achievedNumber / (float)currentChallanges.Count : 0f;
            ProgressBarLabel.text = achievedNumber + "/" + currentChallanges.Count + " " + Localization.Localize("ID_CHALLENGES_COMPLETED").ToUpper();
        }

        populatingList = false;
        cellsNeedsRecreation = false;
    }

    public void OnArrowClick()
    {
        Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
        // Both linked panels switch together and both rebuild on their next Update.
        OtherChallangesPanel.PlayerChallangesView = PlayerChallangesView = !PlayerChallangesView;
        OtherChallangesPanel.ForceUpdate = true;
        ForceUpdate = true;
        // Example: the completed panel switching to player view logs
        // nav_challenges_completed_global.
        string panelId = this is ChallangesCompletedSubPanel ? "nav_challenges_completed" : "nav_challenges";
        panelId += OtherChallangesPanel.PlayerChallangesView ? "_global" : "_team";

        int panelIdNumber = 0;

        // The subclass test must come first because every instance of this class also passes the
        // ChallengesSubpanel test.
        if (this is ChallangesCompletedSubPanel)
        {
            if (OtherChallangesPanel.PlayerChallangesView)
            {
                panelIdNumber = 3;
            }
            else
            {
                panelIdNumber = 4;
            }
        }
        else if (this is ChallengesSubpanel)
        {
            if (OtherChallangesPanel.PlayerChallangesView)
            {
                panelIdNumber = 5;
            }
            else
            {
                panelIdNumber = 32;
            }
        }

        Singleton<FlurryStatistics>.Instance.PanelVisited(panelIdNumber);
        Dictionary<string, string> param = new Dictionary<string, string>();
        if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
        {
            param.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4));
        }
        else
        {
            param.Add("stage_tour_ID", "0");
        }
        param.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[panelIdNumber].ToString());
        FlurryHelper.LogEvent(panelId, param);

        OtherChallangesPanel.ViewType.text = PlayerChallangesView ? Localization.Localize("ID_GLOBAL_CHALLENGES").ToUpper() : Localization.Localize("ID_CHALLENGES_TEAM").ToUpper() + " " + CurrentTeam.ShortName.ToUpper();

        ViewType.text = PlayerChallangesView ? Localization.Localize("ID_GLOBAL_CHALLENGES").ToUpper() : Localization.Localize("ID_CHALLENGES_TEAM").ToUpper() + " " + CurrentTeam.ShortName.ToUpper();
  
    }
}

using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
#if UNITY_IPHONE
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
#endif

public class RankingPanel : MonoBehaviour
{
    public UIToggle YellowToggle, GreenToggle, PolkaToggle, WhiteToggle, TeamToggle, StageRankingToggle;
    public UILabel TitleLabel, TimeOrPointsLabel;
    public UIToggle SelectionToggle, PodiumToggle;
    public GameObject ContinueButton, BackButton;
    public GameObject PodiumView, RankingList, TopCell, RankingBackground;
    public UISprite BackgroundSprite;
    public UIAtlas TourAtlas, PodiumAtlas;
    public RankingList Ranking;
    public RankingPodium RankingPodium;
    public bool DisplayPodium = false;
    private bool displayAll;
    private bool delayReload;
    public UIButton GameCenterButton;
    public UISprite GameCenterButtonSprite;
    private float GameCenterUpdateTimer = 0f; //To debounce button play visual updates
    public bool StageRankingFirstTimeSound = false, SelectionFirstTimeSound = false;

    void Awake()
    {
        displayAll = true;
        TimeOrPointsLabel = transform.gameObject.transform.FindChild("RankingTopCell").FindChild("TimeContainer").FindChild("TimeLabel").GetComponent<UILabel>();
    }

    // Use this for initialization
    void Start()
    {
        if (GameCenterButton != null)
        {
            GameCenterButtonSprite = GameCenterButton.GetComponent<UISprite>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (delayReload && Ranking.CellsCreated)
        {
            delayReload = false;
            Reload();
        }
        if (GameCenterButton != null)
        {
            GameCenterUpdateTimer = SocialManager.UpdateGameCenterButton(true, GameCenterButtonSprite, GameCenterButton.gameObject, GameCenterUpdateTimer);
        }

    }

    public void ShowEndRanking()
    {
        TitleLabel.text = Localization.Localize("ID_RANKINGS_STAGE_FINAL_RANKINGS").ToUpper();
        BackButton.SetActive(false);
        ContinueButton.SetActive(true);
        StageRankingToggle.value = true;
        Reload();
    }

    public void ShowIntermediateRanking()
    {
        TitleLabel.text = Localization.Localize("ID_RANKINGS_CURRENT_RANKINGS").ToUpper();
        BackButton.SetActive(true);
        ContinueButton.SetActive(false);
        StageRankingToggle.value = true;
        Reload();
    }

    public void Reload()
    {
        if (!Ranking.CellsCreated)
        {
            delayReload = true;
            return;
        }
        //Para la ampliación del podio
        if (PodiumToggle != null && PodiumToggle.value)
        {
            if (YellowToggle.value)
            {
                RankingPodium.SetCyclistRanking(Singleton<GameDataManager>.Instance.CyclistDataList.OrderBy(c => 10000 * c.TotalTime).ToList(), JerseyType.YELLOW);
            }
            else if (GreenToggle.value)
            {
                RankingPodium.SetCyclistRanking(Singleton<GameDataManager>.Instance.CyclistDataList.OrderByDescending(c => (c.GreenPoints + 1f / (c.TotalTime + 1f)) * 10000).ToList(), JerseyType.GREEN);
            }
            else if (PolkaToggle.value)
            {
                RankingPodium.SetCyclistRanking(Singleton<GameDataManager>.Instance.CyclistDataList.OrderByDescending(c => (c.PolkaPoints + 1f / (c.TotalTime + 1f)) * 10000).ToList(), JerseyType.POLKA);
            }
            else if (WhiteToggle.value)
            {
                RankingPodium.SetCyclistRanking(Singleton<GameDataManager>.Instance.CyclistDataList.Where(cyclist => cyclist.Age < 26).OrderBy(cyclist => cyclist.TotalTime * 10000).ToList(), JerseyType.WHITE);
            }
            else if (TeamToggle != null && TeamToggle.value)
            {
                RankingPodium.SetTeamRanking(Singleton<GameDataManager>.Instance.TeamDataDictionary.Values.OrderBy(team => team.TotalTime() * 10000).ToList());
            }
        }
        else
        {
            if (YellowToggle.value)
            {
                TimeOrPointsLabel.text = Localization.Localize(GameplayController.Instance != null && !GameplayController.Instance.EtapeFinished ? "ID_RANKINGS_ESTIM_TIME" : "ID_RANKINGS_TIME");
                if (GameplayController.Instance != null && !GameplayController.Instance.IsTimeTrial && !GameplayController.Instance.EtapeFinished)
                {
                    if (!DeviceHelper.ShouldOptimizePerformance())
                    {
                        Ranking.LoadYellowRanking(Singleton<StatisticsHelper>.Instance.YellowRanking, displayAll);
                    }
                    else
                    {
                        List<Cyclist> rankingAndInactive = new List<Cyclist>(Singleton<StatisticsHelper>.Instance.YellowRanking);
                        List<Team> allTeams = GameplayController.Instance.Teams;
                        foreach (Team team in allTeams)
                        {
                            if (team.data.TeamId != Singleton<GameDataManager>.Instance.Player.Team.TeamId)
                            {
                                team.CalculateValuesForInactives();
                                foreach (Cyclist cyclist in team.InactiveCyclists)
                                {
                                    rankingAndInactive.Add(cyclist);
                                }
                            }
                        }
                        Ranking.LoadYellowRanking(rankingAndInactive.OrderBy(c => 10000 * c.VirtualTotalTime).ToArray(), displayAll);
                    }
                }
                else
                {
                    Ranking.LoadYellowRanking(Singleton<GameDataManager>.Instance.CyclistDataList.OrderBy(c => 10000 * c.TotalTime).ToList(), displayAll);
                }
            }
            else if (GreenToggle.value)
            {
                TimeOrPointsLabel.text = Localization.Localize("ID_RANKINGS_POINTS");
                if (GameplayController.Instance != null && !GameplayController.Instance.IsTimeTrial && !GameplayController.Instance.EtapeFinished)
                {
                    if (!DeviceHelper.ShouldOptimizePerformance())
                    {
                        Ranking.LoadGreenRanking(Singleton<StatisticsHelper>.Instance.GreenRanking, displayAll);
                    }
                    else
                    {
                        List<Cyclist> rankingAndInactive = new List<Cyclist>(Singleton<StatisticsHelper>.Instance.GreenRanking);
                        List<Team> allTeams = GameplayController.Instance.Teams;
                        foreach (Team team in allTeams)
                        {
                            if (team.data.TeamId != Singleton<GameDataManager>.Instance.Player.Team.TeamId)
                            {
                                foreach (Cyclist cyclist in team.InactiveCyclists)
                                {
                                    rankingAndInactive.Add(cyclist);
                                }
                            }
                        }
                        Ranking.LoadGreenRanking(rankingAndInactive.OrderByDescending(c => (c.VirtualGreenPoints + 1f / (c.data.TotalTime + 1f)) * 10000).ToArray(), displayAll);
                    }
                }
                else
                {
                    Ranking.LoadGreenRanking(Singleton<GameDataManager>.Instance.CyclistDataList.OrderByDescending(c => (c.GreenPoints + 1f / (c.TotalTime + 1f)) * 10000).ToList(), displayAll);
                }
            }
            else if (PolkaToggle.value)
            {
                TimeOrPointsLabel.text = Localization.Localize("ID_RANKINGS_POINTS");
                if (GameplayController.Instance != null && !GameplayController.Instance.IsTimeTrial && !GameplayController.Instance.EtapeFinished)
                {
                    if (!DeviceHelper.ShouldOptimizePerformance())
                    {
                        Ranking.LoadPolkaRanking(Singleton<StatisticsHelper>.Instance.PolkaRanking, displayAll);
                    }
                    else
                    {
                        List<Cyclist> rankingAndInactive = new List<Cyclist>(Singleton<StatisticsHelper>.Instance.PolkaRanking);
                        List<Team> allTeams = GameplayController.Instance.Teams;
                        foreach (Team team in allTeams)
                        {
                            if (team.data.TeamId != Singleton<GameDataManager>.Instance.Player.Team.TeamId)
                            {
                                foreach (Cyclist cyclist in team.InactiveCyclists)
                                {
                                    rankingAndInactive.Add(cyclist);
                                }
                            }
                        }
                        Ranking.LoadPolkaRanking(rankingAndInactive.OrderByDescending(c => ((c.VirtualPolkaPoints) + 1f / (c.data.TotalTime + 1f)) * 10000).ToArray(), displayAll);
                    }
                }
                else
                {
                    Ranking.LoadPolkaRanking(Singleton<GameDataManager>.Instance.CyclistDataList.OrderByDescending(c => (c.PolkaPoints + 1f / (c.TotalTime + 1f)) * 10000).ToList(), displayAll);
                }
            }
            else if (WhiteToggle.value)
            {
                TimeOrPointsLabel.text = Localization.Localize(GameplayController.Instance != null && !GameplayController.Instance.EtapeFinished ? "ID_RANKINGS_ESTIM_TIME" : "ID_RANKINGS_TIME");
                if (GameplayController.Instance != null && !GameplayController.Instance.IsTimeTrial && !GameplayController.Instance.EtapeFinished)
                {
                    if (!DeviceHelper.ShouldOptimizePerformance())
                    {
                        Ranking.LoadWhiteRanking(Singleton<StatisticsHelper>.Instance.WhiteRanking, displayAll);
                    }
                    else
                    {
                        List<Cyclist> rankingAndInactive = new List<Cyclist>(Singleton<StatisticsHelper>.Instance.WhiteRanking);
                        List<Team> allTeams = GameplayController.Instance.Teams;
                        foreach (Team team in allTeams)
                        {
                            if (team.data.TeamId != Singleton<GameDataManager>.Instance.Player.Team.TeamId)
                            {
                                team.CalculateValuesForInactives();
                                foreach (Cyclist cyclist in team.InactiveCyclists)
                                {
                                    if (cyclist.data.Age <= 25)
                                    {
                                        rankingAndInactive.Add(cyclist);
                                    }
                                }
                            }
                        }
                        Ranking.LoadWhiteRanking(rankingAndInactive.OrderBy(c => 10000 * c.VirtualTotalTime).ToArray(), displayAll);
                    }
                }
                else
                {
                    Ranking.LoadWhiteRanking(Singleton<GameDataManager>.Instance.CyclistDataList.Where(cyclist => cyclist.Age < 26).OrderBy(cyclist => cyclist.TotalTime * 10000).ToList(), displayAll);
                }
            }
            else if (TeamToggle != null && TeamToggle.value)
            {
                TimeOrPointsLabel.text = Localization.Localize(GameplayController.Instance != null && !GameplayController.Instance.EtapeFinished ? "ID_RANKINGS_ESTIM_TIME" : "ID_RANKINGS_TIME");
                Ranking.LoadTeamRanking(Singleton<GameDataManager>.Instance.TeamDataDictionary.Values.OrderBy(team => team.TotalTime()).ToList(), displayAll);
            }
            else if (StageRankingToggle != null && StageRankingToggle.value && GameplayController.Instance != null)
            {
                if (GameplayController.Instance.EtapeFinished)
                {
                    TimeOrPointsLabel.text = Localization.Localize("ID_RANKINGS_TIME");
                    Ranking.LoadStageRanking(GameplayController.Instance.Map.LastGateData, displayAll);
                }
                else
                {
                    TimeOrPointsLabel.text = Localization.Localize("ID_RANKINGS_DISTANCE");
                    if (!DeviceHelper.ShouldOptimizePerformance())
                    {
                        Ranking.LoadIntermediateStageRanking(GameplayController.Instance.Cyclists, displayAll);
                    }
                    else
                    {
                        List<Cyclist> rankingAndInactive = new List<Cyclist>(GameplayController.Instance.Cyclists);
                        List<Team> allTeams = GameplayController.Instance.Teams;
                        foreach (Team team in allTeams)
                        {
                            if (team.data.TeamId != Singleton<GameDataManager>.Instance.Player.Team.TeamId)
                            {
                                team.CalculateValuesForInactives();
                                foreach (Cyclist cyclist in team.InactiveCyclists)
                                {
                                    rankingAndInactive.Add(cyclist);
                                }
                            }
                        }
                        Ranking.LoadIntermediateStageRanking(rankingAndInactive.OrderByDescending(c => c.Position.x).ToList(), displayAll);
                    }
                }
            }
        }
        HelpController.Instance.ShowPanel(HelpIndices.RANKING, false);
    }

    public void YellowRankClicked()
    {
        if (YellowToggle.value)
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
            Singleton<FlurryStatistics>.Instance.PanelVisited(23);
            Dictionary<string, string> FlurryParams = new Dictionary<string, string>();
            string filterUsed = "none";
            if (PodiumToggle != null && PodiumToggle.value)
            {
                filterUsed = "podium";
            }
            if (SelectionToggle != null && SelectionToggle.value)
            {
                filterUsed = "team";
            }
            FlurryParams.Add("filter_used", filterUsed);
            if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
            {
                FlurryParams.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
            }
            else
            {
                FlurryParams.Add("stage_tour_ID", "0");
            }
            FlurryParams.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[23].ToString());
            FlurryHelper.LogEvent("nav_ranking_yellow", FlurryParams);
            Reload();
        }
    }

    public void GreenRankClicked()
    {
        if (GreenToggle.value)
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
            Singleton<FlurryStatistics>.Instance.PanelVisited(19);
            Dictionary<string, string> FlurryParams = new Dictionary<string, string>();
            string filterUsed = "none";
            if (PodiumToggle != null && PodiumToggle.value)
            {
                filterUsed = "podium";
            }
            if (SelectionToggle != null && SelectionToggle.value)
            {
                filterUsed = "team";
            }
            FlurryParams.Add("filter_used", filterUsed);
            if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
            {
                FlurryParams.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
            }
            else
            {
                FlurryParams.Add("stage_tour_ID", "0");
            }
            FlurryParams.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[19].ToString());
            FlurryHelper.LogEvent("nav_ranking_green", FlurryParams);
            Reload();
        }
    }

    public void PolkaRankClicked()
    {
        if (PolkaToggle.value)
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
            Singleton<FlurryStatistics>.Instance.PanelVisited(20);
            Dictionary<string, string> FlurryParams = new Dictionary<string, string>();
            string filterUsed = "none";
            if (PodiumToggle != null && PodiumToggle.value)
            {
                filterUsed = "podium";
            }
            if (SelectionToggle != null && SelectionToggle.value)
            {
                filterUsed = "team";
            }
            FlurryParams.Add("filter_used", filterUsed);
            if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
            {
                FlurryParams.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
            }
            else
            {
                FlurryParams.Add("stage_tour_ID", "0");
            }
            FlurryParams.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[20].ToString());
            FlurryHelper.LogEvent("nav_ranking_polka", FlurryParams);
            Reload();
        }
    }

    public void WhiteRankClicked()
    {
        if (WhiteToggle.value)
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
            Singleton<FlurryStatistics>.Instance.PanelVisited(22);
            Dictionary<string, string> FlurryParams = new Dictionary<string, string>();
            string filterUsed = "none";
            if (PodiumToggle != null && PodiumToggle.value)
            {
                filterUsed = "podium";
            }
            if (SelectionToggle != null && SelectionToggle.value)
            {
                filterUsed = "team";
            }
            FlurryParams.Add("filter_used", filterUsed);
            if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
            {
                FlurryParams.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
            }
            else
            {
                FlurryParams.Add("stage_tour_ID", "0");
            }
            FlurryParams.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[22].ToString());
            FlurryHelper.LogEvent("nav_ranking_white", FlurryParams);
            Reload();
        }
    }

    public void TeamRankClicked()
    {
        if (TeamToggle.value)
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
            Singleton<FlurryStatistics>.Instance.PanelVisited(21);
            Dictionary<string, string> FlurryParams = new Dictionary<string, string>();
            string filterUsed = "none";
            if (PodiumToggle != null && PodiumToggle.value)
            {
                filterUsed = "podium";
            }
            if (SelectionToggle != null && SelectionToggle.value)
            {
                filterUsed = "team";
            }
            FlurryParams.Add("filter_used", filterUsed);
            if (Singleton<GameDataManager>.Instance.Player != null && Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory != LeagueCategory.NONE)
            {
                FlurryParams.Add("stage_tour_ID", "tour" + Singleton<GameDataManager>.Instance.Player.CurrentLeagueCategory.ToString()[0] + "stage" + (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 4).ToString());
            }
            else
            {
                FlurryParams.Add("stage_tour_ID", "0");
            }
            FlurryParams.Add("stages_played_till_first_time", Singleton<FlurryStatistics>.Instance.VisitedPanels[21].ToString());
            FlurryHelper.LogEvent("nav_ranking_team", FlurryParams);
            Reload();
        }
    }

    public void StageRankingClicked()
    {
        if (StageRankingToggle.value)
        {
            if (GameplayController.Instance != null && StageRankingFirstTimeSound)
            {
                Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
            }
            StageRankingFirstTimeSound = true;
            Reload();
        }
    }

    public void TriggerSelectionToggle()
    {
        SelectionToggle.Set(!SelectionToggle.value);
    }

    public void SelectionButtonClicked()
    {
        if (GameplayController.Instance != null && SelectionFirstTimeSound)
        {
            Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
        }
        SelectionFirstTimeSound = true;
        displayAll = !SelectionToggle.value;
        Reload();
    }

    public void ContinueButtonClicked()
    {
        Singleton<SoundManager>.Instance.PlaySound("VALID");
        Singleton<SoundManager>.Instance.StopAllMusics();
        Invoke("GoToTourScene", 1f);
    }

    public void GoToTourScene()
    {
        if (Singleton<GameDataManager>.Instance.Player.CurrentEtapeId - 5 == Singleton<GameDataManager>.Instance.GetNumberOfNormalEtapes())
        {
            Globals.SCENE_TO_LOAD = "Podium";
            SceneRedirector.LoadScene("Loading");
        }
        else
        {
            Globals.DISPLAY_INTERSTICIAL = true;
            Globals.SCENE_TO_LOAD = "Tour";
            SceneRedirector.LoadScene("Loading");
        }
    }

    public void PodiumButtonClicked()
    {
        Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
        DisplayPodium = PodiumToggle.value;
        PodiumView.SetActive(PodiumToggle.value);
        RankingList.SetActive(!PodiumToggle.value);
        TopCell.SetActive(!PodiumToggle.value);
        RankingBackground.SetActive(!PodiumToggle.value);
        if (PodiumToggle.value)
        {
            BackgroundSprite.atlas = PodiumAtlas;
            BackgroundSprite.spriteName = "bg";
        }
        else
        {
            BackgroundSprite.atlas = TourAtlas;
            BackgroundSprite.spriteName = "bg";
        }
        Reload();
    }

    public void SetPodiumBackground(bool isPodium)
    {
        if (BackgroundSprite == null)
        {
            BackgroundSprite = transform.parent.FindChild("Background").GetComponent<UISprite>();
        }
        if (isPodium)
        {
            BackgroundSprite.atlas = PodiumAtlas;
            BackgroundSprite.spriteName = "bg";
            BackgroundSprite.color = Color.white;
        }
        else
        {
            BackgroundSprite.atlas = TourAtlas;
            BackgroundSprite.spriteName = "bg";
            BackgroundSprite.color = Color.white;
        }
    }

    public void OnGameCenterButtonClick()
    {
        JerseyType jerseyType = JerseyType.YELLOW;
        if (YellowToggle.value)
        {
            jerseyType = JerseyType.YELLOW;
        }
        else if (GreenToggle.value)
        {
            jerseyType = JerseyType.GREEN;
        }
        else if (PolkaToggle.value)
        {
            jerseyType = JerseyType.POLKA;
        }
        else if (WhiteToggle.value)
        {
            jerseyType = JerseyType.YELLOW;
        }
        else if (TeamToggle != null && TeamToggle.value)
        {
            jerseyType = JerseyType.TEAM;
        }
        Singleton<SocialManager>.Instance.OnGameCenterButtonClick(jerseyType, -1);
    }

}

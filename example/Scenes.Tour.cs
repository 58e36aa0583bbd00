// The Tour scene: the team's menu between stages (MenuController, TeamOverviewPanel and its panels).
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The menu is assembled under an inactive root, and fields are wired by hand where a specific
    /// object is needed. Fill then supplies the remaining null fields of the game's components, and
    /// the root is activated last.
    /// </summary>
    static void Tour()
    {
        // Root returns the object inactive, so nothing under it wakes until the SetActive at the
        // end.
        GameObject root = Root("Tour");
        MainCamera(root);
        GameObject ui = UIRoot(root);
        MenuController menu = Add<MenuController>(ui, "MenuController");
        menu.MainPanel = Panel(ui, "MainPanel");
        // The main panel starts at alpha 0 and stays invisible until something raises its alpha.
        menu.MainPanel.alpha = 0f;
        menu.InfoBoxWindow = InfoBox(ui, "InfoBoxWindow");
        ConfirmationPopup(ui);
        Help(ui);
        CoinAnimation coins = Add<CoinAnimation>(ui, "CoinAnimation");
        coins.endingCoin = Add<UISprite>(ui, "EndingCoin").gameObject;

        // The team overview is a panel inside MainPanel. Its object carries both the UIPanel given
        // to the menu and the TeamOverviewPanel logic.
        TeamOverviewPanel overview = Panel(menu.MainPanel.gameObject, "TeamOverview").gameObject.AddComponent<TeamOverviewPanel>();
        GameObject o = overview.gameObject;
        menu.TeamOverview = o.GetComponent<UIPanel>();
        overview.CurrencyLabel = Label(o, "CurrencyLabel");
        // The overview is in as the scene opens: a tween of no duration finishes at Start and asks for the first-time help.
        TweenAlpha comingIn = o.AddComponent<TweenAlpha>();
        comingIn.from = comingIn.to = 1f;
        comingIn.duration = 0f;
        comingIn.onFinished.Add(new EventDelegate(overview, "ShowHelpFirstTime"));
        Add<UISprite>(o, "Background");
        overview.background = Child(o, "background");
        Child(overview.background, "ChallengesBackground");
        overview.TopUI = Child(o, "TopUI");
        overview.BottomUI = Child(o, "BottomUI");
        // Only the help button's UIButton is kept on the overview. Shop and Back are plain message
        // buttons whose taps call ShopClicked and BackClicked on the overview object.
        overview.helpButton = Button(overview.TopUI, "HelpButton", o, "ShowHelp").AddComponent<UIButton>();
        Button(overview.TopUI, "ShopButton", o, "ShopClicked");
        Button(overview.TopUI, "BackButton", o, "BackClicked");
        overview.StageButtonAnim = Add<GlowAnimation>(overview.BottomUI, "StageButtonAnim");
        overview.StageButtonAnim.gameObject.AddComponent<UISprite>();

        // The tabs: a toggle group; the stages tab also takes the stage list back from a stage's details.
        overview.TeamsToggle = Toggle(overview.BottomUI, "TeamTab", false, 2, overview, "TeamClicked");
        overview.TeamBadge = Child(overview.TeamsToggle.gameObject, "TeamBadge");
        overview.TeamBadgeLabel = Label(overview.TeamBadge, "TeamBadgeLabel");
        overview.BikesToggle = Toggle(overview.BottomUI, "BikesTab", false, 2, overview, "BikesClicked");
        overview.StagesToggle = Toggle(overview.BottomUI, "StagesTab", false, 2, overview, "EtapesClicked");
        // The stages tab carries both its toggle callback and a tap message, so tapping it also
        // calls BackFromEtapeDetails and leaves a stage's details.
        OnTap(overview.StagesToggle.gameObject, o, "BackFromEtapeDetails");
        overview.RankingToggle = Toggle(overview.BottomUI, "RankingTab", false, 2, overview, "RankingClicked");
        overview.ChallengesToggle = Toggle(overview.BottomUI, "ChallengesTab", false, 2, overview, "ChallengesClicked");
        overview.ChallengesBadge = Child(overview.ChallengesToggle.gameObject, "ChallengesBadge");
        overview.ChallengesBadgeLabel = Label(overview.ChallengesBadge, "ChallengesBadgeLabel");

        overview.TeamPanel = Panel(o, "TeamPanel", false);
        // The team panel's component is kept because the energy blocker below leaves its
        // AutoAssignButton open.
        TeamPanel team = TeamPanel(overview.TeamPanel);

        // Stages: a card per stage in a centring scroll view.
        overview.EtapesPanel = Panel(o, "EtapesPanel", false);
        // The menu and the overview hold the same stage panel object.
        menu.EtapeSelectionPanel = overview.EtapesPanel;
        GameObject scroll = Child(overview.EtapesPanel.gameObject, "EtapesList");
        scroll.AddComponent<UIScrollView>();
        // UICenterOnChild makes the scroll view settle with one card centred, and it moves the
        // view through the SpringPanel added with it.
        scroll.AddComponent<UICenterOnChild>();
        scroll.AddComponent<SpringPanel>();
        EtapesList etapes = scroll.AddComponent<EtapesList>();
        overview.EtapesList = etapes;
        etapes.EnergyPopup = Child(overview.EtapesPanel.gameObject, "EnergyPopup");
        // The popup's buttons send AssignClicked and StartClicked to the list object, where
        // EtapesList lives, and the popup starts hidden.
        Button(etapes.EnergyPopup, "AssignButton", scroll, "AssignClicked");
        Button(etapes.EnergyPopup, "StartAnywayButton", scroll, "StartClicked");
        etapes.EnergyPopup.SetActive(false);
        etapes.LeftArrow = Child(overview.EtapesPanel.gameObject, "LeftArrow");
        etapes.RightArrow = Child(overview.EtapesPanel.gameObject, "RightArrow");
        // The card is built as a prefab, kept out of the scene, and handed to the list as
        // EtapePanelPrefab, so live cards are copies of it.
        GameObject card = Prefab("EtapeCard");
        EtapePanel panel = card.AddComponent<EtapePanel>();
        panel.GameCenterButton = Add<UIButton>(card, "GameCenterButton");
        panel.GameCenterButton.gameObject.AddComponent<UISprite>();
        OnTap(panel.GameCenterButton.gameObject, card, "OnGameCenterButtonClick");
        panel.StageButtonAnim = Add<GlowAnimation>(card, "StageButtonAnim");
        panel.DetailsButton = Child(card, "StageDetailsButton");
        panel.StartButton = Child(card, "StageStartButton");
        panel.ReplayButton = Child(card, "StageReplayButton");
        panel.LockedSprite = Child(card, "LockedSprite");
        Covering(panel.LockedSprite, card);
        // With isPrefab true, a field of one of the game's component types takes such a component
        // already inside the card or stays null, with no new child added. GameObject, Transform
        // and plug-in component fields still get new children.
        Fill(card, true);
        etapes.EtapePanelPrefab = card;

        // A stage's details: its gates on the profile and in a list.
        overview.EtapeDetails = Panel(o, "EtapeDetails", false);
        menu.EtapeDetail = overview.EtapeDetails;
        EtapeDetailPanel details = overview.EtapeDetails.gameObject.AddComponent<EtapeDetailPanel>();
        details.mapBackground = Add<UISprite>(details.gameObject, "mapBackground");
        // categoryIcons is a Transform whose direct children are the five named icons, in that
        // order.
        details.categoryIcons = Child(details.gameObject, "categoryIcons").transform;
        foreach (string icon in new[] { "bruk", "clock", "road", "plant", "mountains" })
            Child(details.categoryIcons.gameObject, icon);
        details.GatesList = Add<GatesDetailsList>(details.gameObject, "GatesList");
        // The gates list lays its poles on the same map background sprite that the details panel
        // holds.
        details.GatesList.MapContainer = details.mapBackground;
        details.GatesList.Grid = Add<UIGrid>(details.GatesList.gameObject, "Grid");
        // Each row of the gate grid is 120 units high.
        details.GatesList.Grid.cellHeight = 120f;
        GameObject cell = Prefab("GateCell");
        cell.AddComponent<GateCell>();
        // The gate cell and the gate pole are filled as prefabs, like the stage card.
        Fill(cell, true);
        details.GatesList.GateCellPrefab = cell;
        GameObject pole = Prefab("GatePole");
        pole.AddComponent<UIWidget>();
        pole.AddComponent<EtapeDetailsGatePole>();
        Fill(pole, true);
        details.GatesList.GatePolePrefab = pole;
        // The details' own back button calls the same BackFromEtapeDetails on the overview as a
        // tap on the stages tab.
        Button(details.gameObject, "BackFromDetailsButton", o, "BackFromEtapeDetails");

        overview.RankingPanel = Panel(o, "RankingPanel", false);
        RankingPanel ranking = RankingPanel(overview.RankingPanel);
        // The glow is a button directly under the UI root, and its tap calls
        // TutorialGlowTeamBtnClicked on the menu.
        menu.TutorialRankingTeamGlow = Button(ui, "TutorialRankingTeamGlow", menu.gameObject, "TutorialGlowTeamBtnClicked");
        // Transform.Find with a plain name searches only direct children, and RankingPanel creates
        // SelectionButton directly on the ranking object, so the lookup succeeds. The glow then
        // covers both the Selection toggle and that button.
        Covering(menu.TutorialRankingTeamGlow, ranking.SelectionToggle.gameObject).Over.Add(ranking.transform.Find("SelectionButton").gameObject);
        menu.TutorialRankingTeamGlow.SetActive(false);

        overview.ChallengesPanel = Panel(o, "ChallengesPanel", false);
        menu.ChallengesPanel = overview.ChallengesPanel;
        ChallengesPanel(overview.ChallengesPanel);

        overview.BikesPanel = Panel(o, "BikesPanel", false);
        BikesPanel(overview.BikesPanel);
        overview.ShopPanel = Panel(o, "ShopPanel", false);
        ShopPanel(overview.ShopPanel);

        // The Tour tutorial's blockers: each covers the menu but for what its step asks the player to tap.
        GameObject main = menu.MainPanel.gameObject;
        menu.TutorialBlockArea = Child(menu.gameObject, "TutorialBlockArea");
        // The area blocker covers the whole main panel with nothing left open. Unlike the other
        // four blockers, it is left active.
        Covering(menu.TutorialBlockArea, main);
        menu.TutorialBlockInfoButton = Child(menu.gameObject, "TutorialBlockInfoButton");
        // A name is given rather than an object because the card is a prefab: the
        // StageDetailsButton children of its copies share that name but are different objects.
        Covering(menu.TutorialBlockInfoButton, main).OpenNamed.Add(panel.DetailsButton.name);
        menu.TutorialBlockRankingBtn = Child(menu.gameObject, "TutorialBlockRankingBtn");
        Covering(menu.TutorialBlockRankingBtn, main, overview.RankingToggle.gameObject);
        menu.TutorialBlockRankingTeamBtn = Child(menu.gameObject, "TutorialBlockRankingTeamBtn");
        Covering(menu.TutorialBlockRankingTeamBtn, main, ranking.SelectionToggle.gameObject, ranking.transform.Find("SelectionButton").gameObject);
        menu.TutorialBlockEnergy = Child(menu.gameObject, "TutorialBlockEnergy");
        // The energy blocker leaves the team panel's auto-assign button open, plus anything named
        // AddEnergyButton.
        Covering(menu.TutorialBlockEnergy, main, team.AutoAssignButton.gameObject).OpenNamed.Add("AddEnergyButton");
        // The four step blockers start hidden. TutorialBlockArea is not among them.
        foreach (GameObject block in new[] { menu.TutorialBlockInfoButton, menu.TutorialBlockRankingBtn, menu.TutorialBlockRankingTeamBtn, menu.TutorialBlockEnergy })
            block.SetActive(false);

        // CurrentPanel and PreviousPanel of TeamOverviewPanel stay null. Every other null field of
        // the game's components under the root gets an existing match or a new child.
        Fill(root, false, "TeamOverviewPanel.CurrentPanel", "TeamOverviewPanel.PreviousPanel");
        // Activation comes after Fill, so the components' Awake sees filled fields.
        root.SetActive(true);
    }

    /// <summary>The rankings: jersey and stage toggles over a list of a cell per rider.</summary>
    static RankingPanel RankingPanel(UIPanel parent)
    {
        RankingPanel r = parent.gameObject.AddComponent<RankingPanel>();
        GameObject p = r.gameObject;
        // The top cell is made first and is later given to the list as its TopCell.
        GameObject top = Child(p, "RankingTopCell");
        top.AddComponent<UIWidget>();
        Label(Child(top, "TimeContainer"), "TimeLabel");
        // The six ranking toggles share group 3, so exactly one is on at a time, and the yellow
        // one starts on.
        r.YellowToggle = Toggle(p, "YellowRanking", true, 3, r, "YellowRankClicked");
        r.GreenToggle = Toggle(p, "GreenRanking", false, 3, r, "GreenRankClicked");
        r.PolkaToggle = Toggle(p, "PolkaRanking", false, 3, r, "PolkaRankClicked");
        r.WhiteToggle = Toggle(p, "WhiteRanking", false, 3, r, "WhiteRankClicked");
        r.TeamToggle = Toggle(p, "TeamRanking", false, 3, r, "TeamRankClicked");
        r.StageRankingToggle = Toggle(p, "StageRanking", false, 3, r, "StageRankingClicked");
        // Selection and Podium use group 0, so each switches on and off by itself.
        r.SelectionToggle = Toggle(p, "Selection", false, 0, r, "SelectionButtonClicked");
        // SelectionButton is a separate tap target beside the toggle and sends
        // TriggerSelectionToggle to the panel object. The tutorial glow and blocker find it by
        // this name.
        Button(p, "SelectionButton", p, "TriggerSelectionToggle");
        r.PodiumToggle = Toggle(p, "PodiumToggle", false, 0, r, "PodiumButtonClicked");
        r.ContinueButton = Button(p, "ContinueButton", p, "ContinueButtonClicked");
        // The continue button starts hidden.
        r.ContinueButton.SetActive(false);
        r.BackButton = Child(p, "BackButton");
        // The GameCenterButton sits on a TopBar widget made for it.
        r.GameCenterButton = Add<UIButton>(Add<UIWidget>(p, "TopBar").gameObject, "GameCenterButton");
        r.GameCenterButton.gameObject.AddComponent<UISprite>();
        OnTap(r.GameCenterButton.gameObject, p, "OnGameCenterButtonClick");
        r.Ranking = Add<RankingList>(p, "RankingList");
        r.Ranking.LoadingBar = Add<LoadingBar>(r.Ranking.gameObject, "LoadingBar");
        r.Ranking.gameObject.AddComponent<UIScrollView>();
        r.Ranking.TopCell = top;
        r.Ranking.Grid = Add<UIGrid>(r.Ranking.gameObject, "Grid");
        GameObject rankCell = Prefab("RankingCell");
        rankCell.AddComponent<UIWidget>();
        rankCell.AddComponent<RankingCell>();
        // The ranking cell is filled as a prefab and handed to the list, which keeps its rows in
        // the Grid.
        Fill(rankCell, true);
        r.Ranking.RankingCellPrefab = rankCell;
        r.RankingPodium = Add<RankingPodium>(p, "RankingPodium");
        // Places 1 to 3 are added in order, so Names[0] and Teams[0] are Place1Name and
        // Place1Team.
        for (int i = 1; i <= 3; i++)
        {
            r.RankingPodium.Names.Add(Label(r.RankingPodium.gameObject, "Place" + i + "Name"));
            r.RankingPodium.Teams.Add(Label(r.RankingPodium.gameObject, "Place" + i + "Team"));
        }
        r.PodiumView = r.RankingPodium.gameObject;
        // The podium view starts hidden.
        r.PodiumView.SetActive(false);
        return r;
    }

    /// <summary>The bike's five parts, their stats and the purchase popup.</summary>
    static BikesUpgradePanel BikesPanel(UIPanel parent)
    {
        BikesUpgradePanel b = parent.gameObject.AddComponent<BikesUpgradePanel>();
        GameObject p = b.gameObject;
        b.PanelSelected = Panel(p, "PanelSelected");
        // The selected-part panel starts at alpha 0. Its buy and max-level panels both sit inside
        // it.
        b.PanelSelected.alpha = 0f;
        b.PanelButtonBuy = Panel(b.PanelSelected.gameObject, "PanelButtonBuy");
        Button(b.PanelButtonBuy.gameObject, "BuyButton", p, "ButtonBuyClicked");
        b.PanelMaxLevel = Panel(b.PanelSelected.gameObject, "PanelMaxLevel");
        b.LabelPartName = Label(b.PanelSelected.gameObject, "LabelPartName");
        b.LabelPartLevel = Label(b.PanelSelected.gameObject, "LabelPartLevel");
        b.LabelPartDescription = Label(b.PanelSelected.gameObject, "LabelPartDescription");
        b.LabelPrice = Label(b.PanelButtonBuy.gameObject, "LabelPrice");
        Button(b.PanelSelected.gameObject, "CloseButton", p, "ClosePanelSelected");
        b.ButtonFullUpgrade = Add<UIWidget>(p, "ButtonFullUpgrade");
        Button(b.ButtonFullUpgrade.gameObject, "FullUpgradeButton", p, "FullUpgradeButtonClicked");
        b.PanelParts = Panel(p, "PanelParts");
        // Index i ties BikeButtons[i], PartButtons[i], Stars[i] and LabelAmount[i] to one part.
        // The button is named from the BikePartType with value i, so i = 0 takes the name of the
        // first part type.
        for (int i = 0; i < 5; i++)
        {
            string part = ((BikePartType)i).ToString();
            // Every part button sends BikeButtonPressed to the panel object.
            BikesPartButton button = Button(b.PanelParts.gameObject, part, p, "BikeButtonPressed").AddComponent<BikesPartButton>();
            button.Background = button.gameObject.AddComponent<UISprite>();
            b.BikeButtons.Add(button);
            b.PartButtons.Add(button.gameObject);
            b.Stars.Add(Add<UISprite>(p, "Star" + i));
            b.LabelAmount.Add(Label(button.gameObject, "Amount"));
        }
        // The stat index is shared across the four lists. Index 1, for example, makes StaminaBar,
        // StaminaExtra, StaminaPoints and StaminaExtraPoints.
        string[] stats = { "Speed", "Stamina", "Cardio", "Strength" };
        for (int i = 0; i < 4; i++)
        {
            b.BlueFill.Add(Add<UISprite>(p, stats[i] + "Bar"));
            b.GreenFill.Add(Add<UISprite>(p, stats[i] + "Extra"));
            b.LabelPoints.Add(Label(p, stats[i] + "Points"));
            b.LabelExtraPoints.Add(Label(p, stats[i] + "ExtraPoints"));
        }
        for (int i = 0; i < 6; i++) b.Lines.Add(Add<UISprite>(p, "Line" + i));
        // Badges gets five slots, one per part button, each a child named Badge of its button.
        // This relies on the first loop having added five buttons.
        b.Badges = new GameObject[5];
        for (int i = 0; i < 5; i++) b.Badges[i] = Child(b.BikeButtons[i].gameObject, "Badge");

        // The popup starts with the scene (its Start sets Instance, read by the back key), hidden by its alpha.
        BikesUpgradePopup popup = Panel(parent.transform.parent.gameObject, "BikesUpgradePopup").gameObject.AddComponent<BikesUpgradePopup>();
        popup.GetComponent<UIPanel>().alpha = 0f;
        Button(popup.gameObject, "ConfirmBuyButton", popup.gameObject, "BuyButtonClicked");
        Button(popup.gameObject, "CancelBuyButton", popup.gameObject, "CloseButtonClicked");
        // The popup's six stat lists follow the same stat index as the panel's.
        for (int i = 0; i < 4; i++)
        {
            popup.LabelPoints.Add(Label(popup.gameObject, stats[i] + "Points"));
            popup.LabelPoints2.Add(Label(popup.gameObject, stats[i] + "Points2"));
            popup.LabelExtraPoints.Add(Label(popup.gameObject, stats[i] + "ExtraPoints"));
            popup.FillBar.Add(Add<UISprite>(popup.gameObject, stats[i] + "Bar"));
            popup.FillBar2.Add(Add<UISprite>(popup.gameObject, stats[i] + "Bar2"));
            popup.GreenFill.Add(Add<UISprite>(popup.gameObject, stats[i] + "Extra"));
        }
        return b;
    }
}

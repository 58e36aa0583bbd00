// The menu scenes: OutTour (main menu) and the panels it shares with the Tour and Podium scenes.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The camera the UI draws through, with NGUI's UICamera (Helper lives on it).</summary>
    static void MainCamera(GameObject root)
    {
        GameObject camera = Child(root, "Main Camera");
        camera.AddComponent<Camera>();
        // Host.TouchOn looks up the first UICamera and counts touch as on when there is none or
        // its useTouch is set, so the UICamera added here is what the call, click, press and type
        // commands check before they act.
        camera.AddComponent<UICamera>();
    }

    /// <summary>The help pages over a scene's UI, one per page number, each with a close button.</summary>
    static HelpController Help(GameObject ui)
    {
        HelpController help = Add<HelpController>(ui, "Help");
        // Twelve pages, HelpPage0 to HelpPage11, each take the localization key of their own
        // index, ID_HELP_0 to ID_HELP_11.
        for (int i = 0; i < 12; i++)
        {
            GameObject page = Child(help.gameObject, "HelpPage" + i);
            Label(page, "Text").gameObject.AddComponent<UILocalize>().key = "ID_HELP_" + i;
            // Each close button names the Help object itself, not the page, with HidePanel.
            Button(page, "HelpCloseButton", help.gameObject, "HidePanel");
            // Each page is switched off before it joins HelpPanels, so GameObject.Find, which
            // skips inactive objects, and Host.Show see no page until one is turned on.
            page.SetActive(false);
            help.HelpPanels.Add(page);
        }
        return help;
    }

    static ShopPanel ShopPanel(UIPanel panel)
    {
        ShopPanel shop = panel.gameObject.AddComponent<ShopPanel>();
        shop.ProductPrefab = Prefab("ShopProduct");
        // The collider matters to Host.Find: a name not found as an object is matched against
        // label text and resolves to the first object with a BoxCollider at or above that label,
        // so a tap on a product's Name or Coins text lands on the product.
        shop.ProductPrefab.AddComponent<BoxCollider>();
        Label(shop.ProductPrefab, "Name");
        Label(shop.ProductPrefab, "Coins");
        return shop;
    }

    static GameObject UIRoot(GameObject root)
    {
        UIRoot ui = Add<UIRoot>(root, "UI Root");
        // Host.Visible halves the larger of this and Screen.height: on a 1920 by 1080 screen half
        // is 540, so a UI position counts as shown while |y| is at most 540 and |x| at most 540 ×
        // 1920 / 1080 = 960.
        ui.minimumHeight = 1080;
        return ui.gameObject;
    }

    static UIPanel Panel(GameObject parent, string name, bool active = true)
    {
        UIPanel panel = Add<UIPanel>(parent, name);
        // A panel made inactive here stays out of GameObject.Find and FindObjectsOfType, so
        // commands cannot reach its buttons and Show lists none of its labels until the game
        // activates it.
        panel.gameObject.SetActive(active);
        return panel;
    }

    static ConfirmationPopup ConfirmationPopup(GameObject parent)
    {
        // The popup takes Panel's default and starts active; Yes and No both name the popup itself
        // as their target.
        ConfirmationPopup popup = Panel(parent, "ConfirmationPopup").gameObject.AddComponent<ConfirmationPopup>();
        Button(popup.gameObject, "Yes", popup.gameObject, "YesBtnPressed");
        Button(popup.gameObject, "No", popup.gameObject, "NoBtnPressed");
        return popup;
    }

    /// <summary>The message box, anchored near the top edge of the screen: it slides itself with its texts
    /// and button down into view, and back up out of it.</summary>
    static InfoBox InfoBox(GameObject parent, string name)
    {
        GameObject anchor = Child(parent, "TopAnchor");
        // The anchor sits 440 above centre, inside the ±540 limit that Host.Visible uses at 1080
        // height, so the box counts as shown only while its own offset keeps the sum within that
        // limit.
        anchor.transform.localPosition = new Vector3(0f, 440f, 0f);
        InfoBox box = Add<InfoBox>(anchor, name);
        // The box is its own InfoBoxParent, so whatever the component moves or hides through that
        // field is the object that holds the labels and button below.
        box.InfoBoxParent = box.gameObject;
        box.InfoBoxTitleLabel = Label(box.gameObject, "InfoBoxTitleLabel");
        box.InfoBoxMessageLabel = Label(box.gameObject, "InfoBoxMessageLabel");
        box.InfoBoxButton = Child(box.gameObject, "InfoBoxButton");
        box.InfoBoxButtonLabel = Label(box.InfoBoxButton, "InfoBoxButtonLabel");
        return box;
    }

    /// <summary>A team's riders with their energy, on its own panel (TeamPanel).</summary>
    static TeamPanel TeamPanel(UIPanel panel)
    {
        TeamPanel team = panel.gameObject.AddComponent<TeamPanel>();
        Button(panel.gameObject, "AutoAssignButton", panel.gameObject, "OnAutoAssignClick").AddComponent<UIImageButton>();
        // Button returns the new GameObject, which gets the UIImageButton; Transform.Find then
        // looks up that same direct child by name to store the component in the field.
        team.AutoAssignButton = panel.transform.Find("AutoAssignButton").GetComponent<UIImageButton>();
        team.RiderDetailPopup = Child(panel.gameObject, "RiderDetailPopup");
        team.RiderDetailPopup.AddComponent<RiderDetailsPopup>();
        Button(team.RiderDetailPopup, "CloseButton", team.RiderDetailPopup, "ClosePopup");
        // The popup is built with its close button and then hidden, so its CloseButton cannot be
        // found by name until the popup is shown.
        team.RiderDetailPopup.SetActive(false);

        // The row prefab's two buttons sit in its cells but both name the row object itself, with
        // ShowDetailsPopup and OnEnergyAddClick.
        GameObject row = Prefab("TeamRow");
        TeamPanelRow r = row.AddComponent<TeamPanelRow>();
        GameObject cell1 = Child(row, "CyclistTableCell1"), cell2 = Child(row, "CyclistTableCell2");
        Button(cell1, "DetailsButton", row, "ShowDetailsPopup");
        r.cyclistName = Label(cell1, "cyclistName");
        r.cyclistType = Label(cell1, "cyclistType");
        r.cyclistTypeIcon = Add<UISprite>(cell1, "cyclistTypeIcon");
        r.starObject = Child(cell1, "starObject");
        // The ten energy sprites are created in order under the second cell, each stored in the
        // field with the same number, one to ten.
        r.energyBarFillPart1 = Add<UISprite>(cell2, "energyBarFillPart1"); r.energyBarFillPart2 = Add<UISprite>(cell2, "energyBarFillPart2");
        r.energyBarFillPart3 = Add<UISprite>(cell2, "energyBarFillPart3"); r.energyBarFillPart4 = Add<UISprite>(cell2, "energyBarFillPart4");
        r.energyBarFillPart5 = Add<UISprite>(cell2, "energyBarFillPart5"); r.energyBarFillPart6 = Add<UISprite>(cell2, "energyBarFillPart6");
        r.energyBarFillPart7 = Add<UISprite>(cell2, "energyBarFillPart7"); r.energyBarFillPart8 = Add<UISprite>(cell2, "energyBarFillPart8");
        r.energyBarFillPart9 = Add<UISprite>(cell2, "energyBarFillPart9"); r.energyBarFillPart10 = Add<UISprite>(cell2, "energyBarFillPart10");
        GameObject add = Button(cell2, "AddEnergyButton", row, "OnEnergyAddClick");
        r.AddEnergyButton = add.AddComponent<UIImageButton>();
        // The image button sits on the button object itself, while its icon is a separate sprite
        // child of it.
        r.AddEnergyButtonIcon = Add<UISprite>(add, "AddEnergyButtonIcon");
        team.teamRowPrefab = row;
        return team;
    }

    /// <summary>The challenges and objectives of a team, with the challenge list's item prefab.</summary>
    static ChallengesPanel ChallengesPanel(UIPanel panel)
    {
        ChallengesPanel c = panel.gameObject.AddComponent<ChallengesPanel>();
        c.Buttons = Child(panel.gameObject, "Buttons");
        // The three tabs start off and all report to OnTogglePanels on the component; their
        // GameObjects are also kept in the Button fields below.
        c.ObjectivesToggle = Toggle(c.Buttons, "ObjectivesButton", false, 20, c, "OnTogglePanels");
        c.ChallengesToggle = Toggle(c.Buttons, "ChallengesButton", false, 20, c, "OnTogglePanels");
        c.CompletedToggle = Toggle(c.Buttons, "CompletedButton", false, 20, c, "OnTogglePanels");
        c.ObjectivesButton = c.ObjectivesToggle.gameObject;
        c.ChallengesButton = c.ChallengesToggle.gameObject;
        c.CompletedButton = c.CompletedToggle.gameObject;
        // Each tab object is also given to OnTap with the panel object and its own handler name:
        // ObjectivesOpened, ChallengesOpened or CompletedOpened.
        OnTap(c.ObjectivesButton, panel.gameObject, "ObjectivesOpened");
        OnTap(c.ChallengesButton, panel.gameObject, "ChallengesOpened");
        OnTap(c.CompletedButton, panel.gameObject, "CompletedOpened");
        c.GameCenterButton = Add<UIButton>(panel.gameObject, "GameCenterButton");
        Add<UISprite>(c.GameCenterButton.gameObject, "Sprite");
        OnTap(c.GameCenterButton.gameObject, panel.gameObject, "OnGameCenterButtonClick");
        c.ChallengesBadge = Child(panel.gameObject, "ChallengesBadge");
        c.ChallengesBadgeLabel = Label(c.ChallengesBadge, "ChallengesBadgeLabel");
        c.PodiumBottomBar = Child(panel.gameObject, "PodiumBottomBar");
        // The bottom bar starts hidden; the Podium scene puts its MainMenuButton on it, so that
        // button is out of reach until the bar is shown.
        c.PodiumBottomBar.SetActive(false);

        // One ChallengeItem prefab serves both the open and completed subpanels, assigned in the
        // loop below.
        GameObject item = Prefab("ChallengeItem");
        item.AddComponent<UIWidget>();
        ChallengesItem i = item.AddComponent<ChallengesItem>();
        // The claim button names the item itself with OnClaimClick.
        i.ClaimButton = Button(item, "ClaimButton", item, "OnClaimClick").AddComponent<UIButton>();
        Fill(item, true);

        ObjectivesSubpanel objectives = Add<ObjectivesSubpanel>(panel.gameObject, "ObjectivesSub");
        objectives.Grid = Add<UIGrid>(objectives.gameObject, "Grid");
        objectives.Grid.transform.localPosition = new Vector3(0f, 300f, 0f);
        // UIGrid lays rows downward one cellHeight apart from the grid, so if ObjectivesSub and
        // its parents sit at the origin, rows fall at 300, 150, 0, -150, -300 and -450, the sixth
        // being the last inside the ±540 limit of Host.Visible at 1080 height.
        objectives.Grid.cellHeight = 150f;
        objectives.ItemPrefabObject = Prefab("ObjectiveItem");
        // The collider lets a tap on an objective's label text resolve to the row in Host.Find,
        // and the row names itself with OnClaimClick.
        objectives.ItemPrefabObject.AddComponent<BoxCollider>();
        ObjectivesItem row = objectives.ItemPrefabObject.AddComponent<ObjectivesItem>();
        OnTap(row.gameObject, row.gameObject, "OnClaimClick");
        Fill(row.gameObject, true);
        Switches(c.ObjectivesToggle, objectives.gameObject);
        // Hidden here to match its toggle, which starts off; the Podium scene turns it back on
        // after this method returns.
        objectives.gameObject.SetActive(false);

        c.challengesSub = Add<ChallengesSubpanel>(panel.gameObject, "ChallengesSub");
        c.completedSub = Add<ChallangesCompletedSubPanel>(panel.gameObject, "CompletedSub");
        // Each subpanel holds the other in OtherChallangesPanel, so the open and completed lists
        // can reach one another in both directions.
        c.challengesSub.OtherChallangesPanel = c.completedSub;
        c.completedSub.OtherChallangesPanel = c.challengesSub;
        Switches(c.ChallengesToggle, c.challengesSub.gameObject);
        Switches(c.CompletedToggle, c.completedSub.gameObject);
        // Only the completed list is hidden here; the open list keeps its active state.
        c.completedSub.gameObject.SetActive(false);
        // The array holds both subpanels as ChallengesSubpanel, so the completed type derives from
        // it; each gets the shared item prefab, its own UIPanel, UIScrollView, loading bar and an
        // Arrow button naming itself with OnArrowClick.
        foreach (ChallengesSubpanel sub in new ChallengesSubpanel[] { c.challengesSub, c.completedSub })
        {
            sub.ItemPrefabObject = item;
            sub.Panel = sub.gameObject.AddComponent<UIPanel>();
            sub.ScrollViewParent = sub.gameObject.AddComponent<UIScrollView>();
            sub.LoadingBar = Add<LoadingBar>(sub.gameObject, "LoadingBar");
            Button(sub.gameObject, "Arrow", sub.gameObject, "OnArrowClick");
        }
        return c;
    }

    /// <summary>The toggle shows the object while it is on and hides it while off, as NGUI's UIToggledObjects.</summary>
    static void Switches(UIToggle toggle, GameObject shown)
    {
        // The lambda captures this toggle and object, so every call makes its own delegate; each
        // change copies the toggle's value to the object's active state, so turning
        // ChallengesButton off hides ChallengesSub.
        toggle.onChange.Add(new EventDelegate(() => shown.SetActive(toggle.value)));
    }

    static void OutTour()
    {
        GameObject root = Root("OutTour");
        MainCamera(root);
        GameObject ui = UIRoot(root);
        OutTourController controller = Add<OutTourController>(root, "OutTourController");
        UIPanel main = Panel(ui, "MainPanel");
        OutTourView view = Add<OutTourView>(main.gameObject, "OutTourView");
        GameObject v = view.gameObject;
        controller.MainPanel = main;
        controller.OuttourView = view;
        controller.ConfirmationPopup = ConfirmationPopup(ui);
        Help(ui);

        // The tabs: a toggle group, each calling its handler on the view.
        GameObject tabs = Child(v, "MainMenuTabs");
        // Each main tab calls its own Clicked handler on the view, and LeaguesTab alone starts on,
        // matching the league panel being the current one.
        view.LeaguesToggle = Toggle(tabs, "LeaguesTab", true, 1, view, "LeaguesClicked");
        view.OptionsToggle = Toggle(tabs, "OptionsTab", false, 1, view, "OptionsClicked");
        view.PartnersToggle = Toggle(tabs, "PartnersTab", false, 1, view, "PartnersClicked");
        view.ProfileToggle = Toggle(tabs, "ProfileTab", false, 1, view, "ProfileClicked");
        // The two arrays hold four main tabs and two team tabs; BikesTab belongs to neither and
        // has no target or handler.
        view.MainMenuTabs = new[] { view.LeaguesToggle.gameObject, view.OptionsToggle.gameObject, view.PartnersToggle.gameObject, view.ProfileToggle.gameObject };
        view.TeamToggle = Toggle(tabs, "TeamTab", false, 1, view, "TeamClicked");
        view.ChallengeToggle = Toggle(tabs, "ChallengeTab", false, 1, view, "ChallengeClicked");
        view.BikesToggle = Toggle(tabs, "BikesTab", false, 1, null, null);
        view.TeamMenuTabs = new[] { view.TeamToggle.gameObject, view.ChallengeToggle.gameObject };
        // The team, challenge and bikes tabs start hidden, so only the four main tabs can be
        // tapped at first.
        view.TeamToggle.gameObject.SetActive(false);
        view.ChallengeToggle.gameObject.SetActive(false);
        view.BikesToggle.gameObject.SetActive(false);

        // Leagues: one button each, locked until unlocked.
        view.LeaguePanel = Panel(v, "LeaguePanel");
        controller.LeagueSelectionPanel = view.LeaguePanel;
        // The third entry builds the handler name LeagueGoldeSelected, while the i == 2 case names
        // the object itself LeagueGold.
        string[] leagues = { "Bronze", "Silver", "Golde" };
        for (int i = 0; i < 3; i++)
        {
            LeagueButton league = Button(view.LeaguePanel.gameObject, "League" + (i == 2 ? "Gold" : leagues[i]), v, "League" + leagues[i] + "Selected").AddComponent<LeagueButton>();
            // The loop index becomes the category: Bronze gets the enum value 0, Silver 1 and the
            // third league 2.
            league.Category = (LeagueCategory)i;
            league.LockIcon = Child(league.gameObject, "Lock");
        }
        // The league panel is the only one of the view's panels created active, and it is the
        // view's starting CurrentPanel.
        view.CurrentPanel = view.LeaguePanel;

        view.OptionsPanel = Panel(v, "OptionsPanel", false);
        Button(view.OptionsPanel.gameObject, "ResetTourButton", v, "ResetTourClicked");
        Button(view.OptionsPanel.gameObject, "ResetButton", v, "ResetClicked");
        // This handler carries the same name as its button, UnlockAllButton.
        Button(view.OptionsPanel.gameObject, "UnlockAllButton", v, "UnlockAllButton");
        Button(view.OptionsPanel.gameObject, "CreditsButton", v, "CreditsClicked");

        view.CreditsPanel = Panel(v, "CreditsPanel", false);
        Credits credits = view.CreditsPanel.gameObject.AddComponent<Credits>();
        credits.ScrollSpeed = 0.2f;
        credits.ScrollPanel = Child(view.CreditsPanel.gameObject, "ScrollPanel");
        credits.CreditsParent = Child(credits.ScrollPanel, "CreditsParent").transform;
        // Each credits prefab carries a UILabel and a BoxCollider, so in Host.Find a credits
        // line's text resolves to the line itself.
        credits.BiggestTitlePrefab = CreditsLabel("BiggestTitle");
        credits.BigTitlePrefab = CreditsLabel("BigTitle");
        credits.TitlePrefab = CreditsLabel("Title");
        credits.NormalTextPrefab = CreditsLabel("NormalText");

        view.PartnersPanel = Panel(v, "PartnersPanel", false);
        view.PartnersPanel.gameObject.AddComponent<PartnersPanel>();
        foreach (string site in new[] { "Aso", "Festina", "Eurosport" })
            Button(view.PartnersPanel.gameObject, site + "Button", view.PartnersPanel.gameObject, "Visit" + site + "Site");
        view.ProfilePanel = Panel(v, "ProfilePanel", false);
        view.BikesPanel = Panel(v, "BikesPanel", false);

        // Team pick: the league's team cards in a centring scroll view, page dots and arrows.
        view.TeamPickPanel = Panel(v, "TeamPickPanel", false);
        TweenAlpha comingIn = view.TeamPickPanel.gameObject.AddComponent<TweenAlpha>();
        comingIn.to = 1f;
        comingIn.duration = 1f;
        // The fade-in ends at alpha 1 after one second, 30 frames of Host's 1/30 s each, and then
        // calls ShowHelpFirstTime on the view.
        comingIn.onFinished.Add(new EventDelegate(view, "ShowHelpFirstTime"));
        controller.TeamSelectionPanel = view.TeamPickPanel;
        TeamSelectionPanel pick = view.TeamPickPanel.gameObject.AddComponent<TeamSelectionPanel>();
        GameObject dot = Prefab("ScrollPoint");
        dot.AddComponent<UIToggle>();
        pick.ScrollPointPrefab = dot;
        pick.TeamList = Add<TeamList>(view.TeamPickPanel.gameObject, "TeamList");
        // The centring component sits on the team list object itself, beside TeamList.
        pick.CenterOnChild = pick.TeamList.gameObject.AddComponent<UICenterOnChild>();
        GameObject card = Prefab("TeamCard");
        card.AddComponent<TeamContainer>();
        Label(card, "Name");
        pick.TeamList.TeamContainerPrefab = card;
        pick.CyclistList = Add<CyclistList>(view.TeamPickPanel.gameObject, "CyclistList");
        pick.CyclistList.CyclistRows = new CyclistListRow[5];
        // The array is sized to five before the loop, so Row1 to Row5 fill every slot in order.
        for (int i = 0; i < 5; i++) pick.CyclistList.CyclistRows[i] = Add<CyclistListRow>(pick.CyclistList.gameObject, "Row" + (i + 1));
        Button(view.TeamPickPanel.gameObject, "SelectTeamButton", view.TeamPickPanel.gameObject, "SelectTeamButtonClicked");
        // SelectTeamButton names the team pick panel, while this one names the view.
        Button(view.TeamPickPanel.gameObject, "TeamDetailsButton", v, "TeamDetailsClicked");

        view.TeamPanel = Panel(v, "TeamPanel", false);
        TeamPanel(view.TeamPanel);
        // RideButton is added after TeamPanel built the panel's contents and names the view, not
        // the panel.
        Button(view.TeamPanel.gameObject, "RideButton", v, "RideButtonClicked");
        view.ChallengePanel = Panel(v, "ChallengePanel", false);
        ChallengesPanel(view.ChallengePanel);
        view.ShopPanel = Panel(v, "ShopPanel", false);
        ShopPanel(view.ShopPanel);

        view.BackButton = Button(v, "BackButton", v, "BackButtonClicked");
        // The back button starts hidden.
        view.BackButton.SetActive(false);
        view.BottomUI = Child(v, "BottomUI");
        Button(view.BottomUI, "ShopButton", v, "ShopClicked");
        view.HelpButton = Button(v, "HelpButton", v, "ShowHelp");
        view.InfoBoxWindow = InfoBox(v, "InfoBoxWindow");
        view.TutorialBlockArea = Child(v, "TutorialBlockArea");
        // Cover.Hit consults only active Cover components, so this block area redirects taps only
        // while it is active.
        Covering(view.TutorialBlockArea, v, view.InfoBoxWindow.gameObject);
        view.TutorialBlockArea_BronzeLeague = Child(v, "TutorialBlockArea_BronzeLeague");
        // LeagueBronze is looked up as a direct child of the league panel, where the loop above
        // named it; it is passed along with the info box.
        Covering(view.TutorialBlockArea_BronzeLeague, v, view.InfoBoxWindow.gameObject, view.LeaguePanel.transform.Find("LeagueBronze").gameObject);
        view.TutorialGlow_BronzeLeague = Child(v, "TutorialGlow_BronzeLeague");
        // Hidden from the start, this second block area and its glow redirect and show nothing
        // until the game turns them on.
        view.TutorialBlockArea_BronzeLeague.SetActive(false);
        view.TutorialGlow_BronzeLeague.SetActive(false);

        Fill(root, false, "OutTourView.EtapesList", "OutTourView.PreviousPanel");
        // The root is switched on only after every field and child above is set.
        root.SetActive(true);
    }

    static GameObject CreditsLabel(string name)
    {
        GameObject label = Prefab(name);
        label.AddComponent<UILabel>();
        label.AddComponent<BoxCollider>();
        return label;
    }
}

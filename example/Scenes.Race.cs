// The race scenes: TourMap (the stage's loading screen) and Gameplay (loaded on top of it), with the
// prefabs the race instantiates: the map, the gates, the riders, the race UI and its rider boxes.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    static void TourMap()
    {
        GameObject root = Root("TourMap");
        MainCamera(root);
        GameObject ui = UIRoot(root);
        TourMapSceneController controller = Add<TourMapSceneController>(root, "TourMapSceneController");
        controller.LoadingPanel = Add<LoadingPanel>(ui, "LoadingPanel");
        controller.LoadingPanel.ProgressBar = Add<UISprite>(controller.LoadingPanel.gameObject, "ProgressBar");
        // The start button names the controller with ActivateScene and starts hidden, so a click
        // on StartRaceButton finds no active object by that name until it is shown.
        controller.LoadingPanel.StartButton = Button(controller.LoadingPanel.gameObject, "StartRaceButton", controller.gameObject, "ActivateScene");
        controller.LoadingPanel.StartButton.SetActive(false);
        Fill(root);
        root.SetActive(true);
    }

    static void Gameplay()
    {
        GameObject root = Root("Gameplay");
        GameplayController controller = Add<GameplayController>(root, "GameplayController");
        // The race camera is a plain Camera with no UICamera; the race UI prefab carries its own
        // UICamera.
        controller.MainCamera = Add<Camera>(root, "GameCamera");
        controller.MapPrefab = Prefab("Map");
        controller.MapPrefab.AddComponent<Map>();
        Fill(controller.MapPrefab, true);
        // Three gates times three slopes give nine prefabs; the empty slope yields names such as
        // TrackGateFinish, the others names such as TrackGateHardAscMountain.
        foreach (string gate in new[] { "Finish", "IntermediateSprint", "Mountain" })
            foreach (string slope in new[] { "", "HardAsc", "LightAsc" })
            {
                GameObject prefab = Prefab("TrackGate" + slope + gate);
                prefab.AddComponent<tk2dSprite>();
                // Type.GetField finds only public fields, so each name, such as
                // TrackGateLightAscIntermediateSprintPrefab, needs a public field on
                // GameplayController; a missing one gives null and SetValue throws, ending the
                // scene's build.
                typeof(GameplayController).GetField("TrackGate" + slope + gate + "Prefab").SetValue(controller, prefab);
            }
        controller.RestockZonePrefab = Prefab("RestockZone");
        controller.RestockZonePrefab.AddComponent<tk2dSprite>();
        controller.CyclistPrefab = CyclistPrefab();
        // Both prefabs are built by the two methods below and only stored here.
        controller.GameplayUIPrefab = GameplayUIPrefab();
        Fill(root, false, "GameplayController.MiniMap", "GameplayController.Map");
        root.SetActive(true);
    }

    /// <summary>The end of the tour: the jersey winners and the winning team, the final rankings and the
    /// end-of-tour challenges.</summary>
    static void Podium()
    {
        GameObject root = Root("Podium");
        MainCamera(root);
        GameObject ui = UIRoot(root);
        Add<UISprite>(ui, "Background");
        CoinAnimation coins = Add<CoinAnimation>(ui, "CoinAnimation");
        // EndingCoin is a sprite under the UI root beside CoinAnimation, not a child of it.
        coins.endingCoin = Add<UISprite>(ui, "EndingCoin").gameObject;
        // The popup is created but no field keeps it.
        ConfirmationPopup(ui);
        Help(ui);
        PodiumPanel podium = Panel(ui, "PodiumPanel").gameObject.AddComponent<PodiumPanel>();
        GameObject p = podium.gameObject;
        podium.PodiumContainer = Child(p, "PodiumContainer");
        // The jersey winners, the winning team and the player's win sit on the podium and hide with it.
        foreach (FieldInfo f in typeof(PodiumPanel).GetFields())
            if (f.FieldType == typeof(UILabel) && f.Name != "CurrencyLabel") f.SetValue(podium, Label(podium.PodiumContainer, f.Name));
        Button(podium.PodiumContainer, "FinalStatsButton", p, "FinalStatsClicked");
        Button(podium.PodiumContainer, "EndOfTourButton", p, "EndOfTourClicked");
        podium.BackButton = Button(p, "BackButton", p, "BackButtonClicked");
        // The back button, top bar and left challenge border all start hidden.
        podium.BackButton.SetActive(false);
        podium.TopUI = Child(p, "TopUI");
        podium.TopUI.SetActive(false);
        podium.LeftChallengeBorder = Child(p, "LeftChallengeBorder");
        podium.LeftChallengeBorder.SetActive(false);
        // The ranking panel is made inactive, then filled by RankingPanel; the podium keeps its
        // GameObject rather than the UIPanel.
        UIPanel ranking = Panel(p, "RankingPanel", false);
        RankingPanel(ranking);
        podium.RankingPanel = ranking.gameObject;
        podium.ChallengesPanel = Panel(p, "ChallengesPanel");
        ChallengesPanel challenges = ChallengesPanel(podium.ChallengesPanel);
        // The button goes on the bottom bar that ChallengesPanel left hidden.
        Button(challenges.PodiumBottomBar, "MainMenuButton", p, "MainMenuClicked");
        // In podium mode the panel shows the objectives alone: its tabs are hidden before they start.
        challenges.challengesSub.gameObject.SetActive(false);
        // Transform.Find takes the direct child ObjectivesSub, which ChallengesPanel switched off;
        // with completed hidden there and challenges just above, objectives is the one list left
        // on.
        challenges.transform.Find("ObjectivesSub").gameObject.SetActive(true);
        Fill(root);
        root.SetActive(true);
    }

    /// <summary>A rider: its animation layers, name label, selection mark, trail, shadow and points pop-up.</summary>
    static GameObject CyclistPrefab()
    {
        GameObject c = Prefab("Cyclist");
        c.AddComponent<Renderer>();
        GameObject name = Child(c, "NameLabel");
        Child(name, "TextMesh").AddComponent<TextMesh>();
        Child(name, "ShadowTextMesh").AddComponent<TextMesh>();
        GameObject animation = Child(c, "Animation");
        Child(animation, "Outline").AddComponent<tk2dSpriteAnimator>();
        GameObject main = Child(animation, "Main");
        // Main and Jersey each get their animation component and a Renderer, while Outline gets
        // only a tk2dSpriteAnimator.
        main.AddComponent<CyclistAnimationMain>();
        main.AddComponent<Renderer>();
        GameObject jersey = Child(animation, "Jersey");
        jersey.AddComponent<CyclistAnimationJersey>();
        jersey.AddComponent<Renderer>();
        Child(Child(c, "SelectionIndicator"), "Sprite").AddComponent<Animation>();
        Child(Child(c, "Trail"), "Sprite").AddComponent<tk2dSprite>();
        Child(Child(c, "Shadow"), "Sprite").AddComponent<tk2dSprite>();
        CyclistPointsAquiredAnimation points = Add<CyclistPointsAquiredAnimation>(c, "PointsAquiredAnimation");
        points.PointsLabel = Add<TextMesh>(points.gameObject, "PointsLabel");
        points.PointsLabelShadow = Add<TextMesh>(points.gameObject, "PointsLabelShadow");
        points.JerseySprite = Add<tk2dSprite>(points.gameObject, "JerseySprite");
        // The pop-up moves through an Animation on its own object, with its two text meshes and
        // jersey sprite as children.
        points.MoveAnimation = points.gameObject.AddComponent<Animation>();
        return c;
    }

    /// <summary>The race UI: rider boxes, action wheel, sprint QTE, HUD with minimap, rankings, info box.</summary>
    static GameObject GameplayUIPrefab()
    {
        GameObject ui = Prefab("GameplayUI");
        // The race UI has its own UIRoot at the same 1080 minimum height as the menus, so
        // Host.Visible applies the same ±540 limit to it.
        ui.AddComponent<UIRoot>().minimumHeight = 1080;
        Child(ui, "UICamera").AddComponent<UICamera>();
        GameplayUI g = ui.AddComponent<GameplayUI>();

        GameObject box = Prefab("CyclistBox");
        CyclistBox b = box.AddComponent<CyclistBox>();
        b.CyclistBoxCollider = box.AddComponent<BoxCollider>();
        // The box keeps its collider in CyclistBoxCollider and names itself with Clicked.
        OnTap(box, box, "Clicked");
        b.HeartSprite = Add<UISprite>(box, "HeartSprite");
        b.HeartSpriteAnimation = b.HeartSprite.gameObject.AddComponent<Animation>();
        b.HeartSpriteAnimationClipNormal = new AnimationClip { name = "HeartPumping" };
        b.HeartSpriteAnimationClipRecovery = new AnimationClip { name = "HeartRecovery" };
        b.HeartSpriteAnimation.AddClip(b.HeartSpriteAnimationClipNormal, "HeartPumping");
        // Each clip is added to the Animation under the name it was created with, HeartPumping and
        // HeartRecovery.
        b.HeartSpriteAnimation.AddClip(b.HeartSpriteAnimationClipRecovery, "HeartRecovery");
        b.EnergyBarFillingAnimator = Child(box, "EnergyBarFilling").AddComponent<Animator>();
        Fill(box, true);
        g.CyclistBoxPrefab = box;
        // The boxes hang from the screen's left edge, low enough that all five slots (y 663 to -270) are on screen.
        g.CyclistBoxesParent = Child(ui, "CyclistBoxesParent");
        // On a 1920 by 1080 screen, x -860 lies 100 inside Host.Visible's horizontal limit of 960.
        g.CyclistBoxesParent.transform.localPosition = new Vector3(-860f, -170f, 0f);

        GameObject reward = Prefab("InstantReward");
        reward.AddComponent<InstantReward>();
        Fill(reward, true);
        g.InstantRewardPrefab = reward;

        Actionwheel wheel = Add<Actionwheel>(ui, "ActionWheel");
        g.ActionWheelUI = wheel;
        foreach (string action in new[] { "SlowPace", "RideAlong", "FastPace", "Attack", "TeamAttack", "Sprint", "Gel", "Water" })
        {
            // Each action gets a button naming the wheel with On, the action and Click, such as
            // OnGelClick.
            UIButton button = Button(wheel.gameObject, action + "Button", wheel.gameObject, "On" + action + "Click").AddComponent<UIButton>();
            // The UIButton is stored by reflection in the public field of the action's name plus
            // Button, such as GelButton.
            typeof(Actionwheel).GetField(action + "Button").SetValue(wheel, button);
        }
        Button(wheel.gameObject, "CloseWheelButton", wheel.gameObject, "OnCloseClick");
        // The wheel starts hidden, so its eight buttons and its close button cannot be found until
        // it is shown.
        wheel.gameObject.SetActive(false);

        QTEUI qte = Add<QTEUI>(ui, "QTE");
        g.QTEUI = qte;
        Button(qte.gameObject, "QTELeft", qte.gameObject, "LeftTap");
        Button(qte.gameObject, "QTERight", qte.gameObject, "RightTap");

        IngameHUD hud = Add<IngameHUD>(ui, "InGameHUD");
        g.InGameHUD = hud;
        hud.Minimap = Add<MiniMap>(hud.gameObject, "Minimap");
        // Six groups, Group1 to Group6, join Minimap.Groups in that order, each with a Count label
        // and a Blink child that starts hidden.
        for (int i = 0; i < 6; i++)
        {
            UISprite group = Add<UISprite>(hud.Minimap.gameObject, "Group" + (i + 1));
            Label(group.gameObject, "Count");
            Child(group.gameObject, "Blink").SetActive(false);
            hud.Minimap.Groups.Add(group);
        }
        // MapButton starts on and GroupsButton off, both reporting to MinimapViewShouldChange on
        // the HUD.
        hud.ButtonMap = Toggle(hud.gameObject, "MapButton", true, 5, hud, "MinimapViewShouldChange");
        hud.ButtonGroups = Toggle(hud.gameObject, "GroupsButton", false, 5, hud, "MinimapViewShouldChange");
        // Each toggle is also given to OnTap with the UI root and its own handler,
        // MinimapButtonClicked or GroupsButtonClicked.
        OnTap(hud.ButtonMap.gameObject, ui, "MinimapButtonClicked");
        OnTap(hud.ButtonGroups.gameObject, ui, "GroupsButtonClicked");

        g.EndRankingPanel = Panel(ui, "EndRankingPanel", false).gameObject;
        RankingPanel(g.EndRankingPanel.GetComponent<UIPanel>());
        Add<UISprite>(ui, "Background");
        g.InfoBox = InfoBox(ui, "InfoBox");
        g.ConfirmationPopup = ConfirmationPopup(ui);
        g.BlackFade = Panel(ui, "BlackFade");
        // With BlackFade at alpha 0, Host.Alpha multiplies any widget under it down to 0, so Show
        // treats its contents as hidden; the panels made after it are siblings and keep their own
        // alpha.
        g.BlackFade.alpha = 0f;
        g.SettingsPanel = Panel(ui, "SettingsPanel", false);
        Button(g.SettingsPanel.gameObject, "QuitButton", ui, "OnQuitClick");
        Button(g.SettingsPanel.gameObject, "ResumeButton", ui, "HideSettings");
        g.FastForwardingButton = Button(ui, "FastForwardButton", ui, "OnFastForwardClick");
        g.PauseButton = Button(ui, "PauseButton", ui, "OnPauseClick");
        g.SettingsButton = Button(ui, "SettingsButton", ui, "ShowSettings");
        g.RankingButton = Button(ui, "RankingButton", ui, "ShowIntermediateRanking").AddComponent<UIButton>();
        Button(g.EndRankingPanel, "BackFromRankingButton", ui, "BackFromRanking");
        Button(ui, "HelpButton", ui, "ShowHelp");
        // Help builds a page set under the race UI; each page's close button, already aimed at
        // HidePanel, is also given HideHelp on the UI root.
        foreach (GameObject page in Help(ui).HelpPanels) OnTap(page.transform.Find("HelpCloseButton").gameObject, ui, "HideHelp");
        g.AIDebugWindow = Child(ui, "AIDebugWindow");
        AIDebugWindow debug = g.AIDebugWindow.AddComponent<AIDebugWindow>();
        debug.Input = Add<UIInput>(g.AIDebugWindow, "AIDebugInput");
        // The debug input submits into onInputSubmit; Host's type command sets the input's value
        // and then calls Submit.
        debug.Input.onSubmit.Add(new EventDelegate(debug, "onInputSubmit"));
        debug.PanelInfo = Panel(g.AIDebugWindow, "PanelInfo");
        debug.PauseBtn = Add<UIButtonMessage>(g.AIDebugWindow, "AIPauseButton");
        debug.SpeedBtn = Add<UIButtonMessage>(g.AIDebugWindow, "AISpeedButton");
        Button(ui, "AIDebugButton", ui, "ShowHideAIWindow");
        Fill(ui, true);
        return ui;
    }
}

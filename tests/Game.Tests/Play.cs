using System.IO;
using UnityEngine;

/// <summary>Plays the game as the program does: a fresh start on a save folder, then typed commands.</summary>
public static class Play
{
    public static string Saves;

    /// <summary>Starts the program afresh, on a new save folder unless one is given (a later run).</summary>
    public static void Start(string saves = null)
    {
        Saves = saves ?? Path.Combine(Path.GetTempPath(), "saves-" + Path.GetRandomFileName());
        Application.persistentDataPath = Saves;
        Globals.SCENE_TO_LOAD = null;
        Globals.SUBSCREEN_TO_LOAD = "";
        Globals.FIRST_LOADING_DONE = false;
        Globals.DISPLAY_INTERSTICIAL = false;
        Debug.Quiet = true;
        Host.Boot();
    }

    /// <summary>Runs each command as typed; returns what the last one printed.</summary>
    public static string Do(params string[] commands)
    {
        string output = "";
        foreach (string command in commands) output = Host.Execute(command);
        return output;
    }

    public static string Scene { get { return Application.loadedLevelName; } }

    /// <summary>The text of a key in the language the game loaded.</summary>
    public static string T(string key) { return Localization.Localize(key); }

    /// <summary>The Tour menu of a player who took the first bronze team, its tutorials of the menu and of the stage list
    /// played through, back on the team tab.</summary>
    public static void ToTour()
    {
        ToMainMenu();
        Do("click LeagueBronze", "run 30", "click SelectTeamButton", "run 250", "press InfoBoxWindow", "run 15", "press InfoBoxWindow", "run 15",
            "click StagesTab", "run 40", "press InfoBoxWindow", "run 15", "press InfoBoxWindow", "run 15", "click TeamTab", "run 5");
    }

    /// <summary>The Tour menu's Bikes tab, its first-time tutorial played through.</summary>
    public static void ToBikes()
    {
        Do("click BikesTab", "run 20", "press InfoBoxWindow", "run 15", "press InfoBoxWindow", "run 15");
    }

    /// <summary>The first tour stage started from the Tour menu (tutorials skipped), the race begun.</summary>
    public static void ToRace()
    {
        ToTour();
        Do("click StagesTab", "run 40", "click 5/StageStartButton", "run 5", "click Yes", "run 250", "click StartRaceButton", "run 30");
    }

    /// <summary>A tour stage started from the Tour menu of a player who has come to it (tutorials skipped); setup
    /// changes the saved tour before the game is started again.</summary>
    public static void ToStage(int etapeId, System.Action setup = null)
    {
        ToTour();
        if (setup != null) setup();
        Player player = GameDataManager.Instance.Player;
        player.CurrentEtapeId = etapeId;
        player.TutorialSkipped = true;
        DataSaver.SavePlayer();
        ToMainMenu(Saves);
        Do("click LeagueBronze", "run 250", "click StagesTab", "run 60", "click " + etapeId + "/StageStartButton", "run 250", "click StartRaceButton", "run 30");
    }

    /// <summary>A tutorial stage started from the Tour menu, the first message shown (5 s in).</summary>
    public static void ToTutorial(int id)
    {
        ToTour();
        GameDataManager.Instance.Player.CurrentTutorialId = id - 1;
        DataSaver.SavePlayer();
        ToMainMenu(Saves);
        Do("click LeagueBronze", "run 250", "click StagesTab", "run 60", "click " + id + "/StageStartButton", "run 250", "click StartRaceButton", "run 170");
    }

    /// <summary>Opens the action wheel on the rider whose box shows that name and picks the action button.</summary>
    public static void Choose(string rider, string actionButton)
    {
        Do("click " + rider, "run 2", "click " + rider, "run 2", "click " + actionButton, "run 2");
    }

    /// <summary>The main menu, its first-run tutorial played through (three Next taps, Bronze, back).</summary>
    public static void ToMainMenu(string saves = null)
    {
        Start(saves);
        Do("run 100");
        if (GameObject.Find("InfoBoxWindow") != null && GameObject.Find("TutorialBlockArea") != null)
            Do("press InfoBoxWindow", "run 15", "press InfoBoxWindow", "run 15", "press InfoBoxWindow", "run 15",
                "click LeagueBronze", "run 30", "click BackButton", "run 5");
    }
}

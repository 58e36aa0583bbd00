/*
 * Plays each tutorial stage from Play.ToTutorial and follows the info box's messages step by step.
 * Play.ToTutorial saves the tutorial id minus one, so finishing must raise it back to the id.
 * Messages are matched as patterns built from the localized text, so filled-in placeholders still
 * match. Do waits 15 steps after each command so the next message has slid in before it is
 * checked.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The four tutorial stages, played to their end.</summary>
public class TutorialTests
{
    /// <summary>
    /// GameObject.Find returns null when the label is absent, so reading Message then fails the
    /// test with an exception.
    /// </summary>
    static string Message { get { return GameObject.Find("InfoBoxMessageLabel").GetComponent<UILabel>().text; } }

    /// <summary>Each command, then the time the info box takes to slide its next message in.</summary>
    static void Do(params string[] commands)
    {
        foreach (string command in commands) Play.Do(command, "run 15");
    }

    static void AssertFinished(int id)
    {
        // 2500 steps let the stage end and the game return to Tour. The id must match both in
        // memory and in the saved PlayerInfo JSON.
        Play.Do("run 2500");
        Assert.Equal("Tour", Play.Scene);
        Assert.Equal(id, GameDataManager.Instance.Player.CurrentTutorialId);
        Assert.Contains("\"CurrentTutorialId\":\"" + id + "\"", DataLoader.LoadData("PlayerInfo"));
    }

    [Fact]
    public void Tutorial1TeachesTheWheelSlowPaceAndRideAlong()
    {
        Play.ToTutorial(1);
        AssertShows("ID_TUTORIAL_1_TEXT_1");
        Do("press InfoBox");
        AssertShows("ID_TUTORIAL_1_TEXT_2");
        Assert.Contains("CyclistBox(Clone)/NameLabel: Rider 1-1", Play.Do("show"));
        Do("click Rider 1-1", "click FastPaceButton");
        AssertShows("ID_TUTORIAL_1_TEXT_3");
        // Ride Along before Slow Pace leaves the message on TEXT_3. Only after Slow Pace does Ride
        // Along move it to TEXT_5.
        Do("click Rider 1-1", "click RideAlongButton");
        AssertShows("ID_TUTORIAL_1_TEXT_3");
        Do("click SlowPaceButton");
        Assert.IsType<CyclistSlowPaceState>(GameplayController.Instance.Cyclists[0].State);
        Do("click Rider 1-1", "click RideAlongButton");
        AssertShows("ID_TUTORIAL_1_TEXT_5");
        Do("press InfoBox");
        AssertFinished(1);
    }

    [Fact]
    public void Tutorial2TeachesAttacksAndTheSprintTaps()
    {
        Play.ToTutorial(2);
        Do("press InfoBox");
        Do("click Rider 1-1", "click AttackButton");
        AssertShows("ID_TUTORIAL_2_TEXT_3");
        Do("press InfoBox", "press InfoBox", "press InfoBox");
        Do("click Rider 1-1", "click TeamAttackButton");
        Do("click Rider 1-1", "click SlowPaceButton");
        AssertShows("ID_TUTORIAL_2_TEXT_8");
        Do("click Rider 1-2", "click SprintButton");
        // Each of the four taps waits 60 steps first. TEXT_10 shows before every tap, and TEXT_11
        // follows the fourth.
        for (int tap = 0; tap < 4; tap++)
        {
            Play.Do("run 60");
            AssertShows("ID_TUTORIAL_2_TEXT_10");
            Do("click QTERight");
        }
        AssertShows("ID_TUTORIAL_2_TEXT_11");
        Do("press InfoBox");
        AssertFinished(2);
    }

    /// <summary>The text of the key as the info box shows it, its placeholders filled with anything.</summary>
    static string Pattern(string key)
    {
        // The text is escaped so it matches literally, then %d, %s and escaped {n} placeholders
        // become ".*". For example, "{0} km" escapes to "\{0}\ km" and becomes "^.*\ km$".
        return "^" + Regex.Replace(Regex.Escape(Localization.Localize(key)), @"%[ds]|\\\{\d}", ".*") + "$";
    }

    static void AssertShows(string key) { Assert.Matches(Pattern(key), Message); }

    /// <summary>Runs until the info box shows the key's message, a minute at most.</summary>
    static void RunUntil(string key)
    {
        // The check runs before each wait, so a message already shown costs no steps. 120 waits of
        // 15 steps make 1800 steps, the minute named above. The AssertShows that follows fails the
        // test if the message never came.
        for (int i = 0; i < 120 && !Regex.IsMatch(Message, Pattern(key)); i++) Play.Do("run 15");
        AssertShows(key);
    }

    [Fact]
    public void Tutorial3TeachesAttackGelWaterAndTheRestockZone()
    {
        Play.ToTutorial(3);
        Do("press InfoBox", "click Rider 1-3", "click AttackButton");
        AssertShows("ID_TUTORIAL_3_TEXT_3");
        RunUntil("ID_TUTORIAL_3_TEXT_4");
        Do("press InfoBox", "click Rider 1-3", "click GelButton");
        RunUntil("ID_TUTORIAL_3_TEXT_6");
        Do("press InfoBox", "click Rider 1-3", "click WaterButton");
        RunUntil("ID_TUTORIAL_3_TEXT_8");
        Do("press InfoBox");
        AssertShows("ID_TUTORIAL_3_TEXT_9");
        Do("press InfoBox");
        RunUntil("ID_TUTORIAL_3_TEXT_10");
        Do("press InfoBox");
        AssertFinished(3);
    }

    [Fact]
    public void Tutorial4TeachesTheGroupsTheMinimapAndTheGates()
    {
        Play.ToTutorial(4);
        Do("press InfoBox");
        AssertShows("ID_TUTORIAL_4_TEXT_2");
        Do("click GroupsButton");
        AssertShows("ID_TUTORIAL_4_TEXT_3");
        Do("click Group2");
        AssertShows("ID_TUTORIAL_4_TEXT_4");
        Do("click MapButton");
        AssertShows("ID_TUTORIAL_4_TEXT_5");
        Do("click Rider 1-1");
        // Race messages such as the intermediate win come between tutorial texts, so the test
        // waits for them by key.
        RunUntil("ID_SPEECH_BOX_ALL_INTERMEDIARYWIN");
        Do("press InfoBox");
        AssertShows("ID_TUTORIAL_4_TEXT_6");
        Do("press InfoBox");
        RunUntil("ID_SPEECH_BOX_ALL_FIRSTRIDERSDOWN");
        Do("press InfoBox");
        AssertShows("ID_TUTORIAL_4_TEXT_7");
        Do("press InfoBox");
        AssertFinished(4);
    }
}

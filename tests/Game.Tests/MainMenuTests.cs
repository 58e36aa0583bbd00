/*
 * Plays the main menu through Play's text commands (click, press, key, run, show). It checks the
 * result through the objects on screen, GameDataManager, the saved data and Engine.QuitRequested.
 * Active treats a panel as open when GameObject.Find finds it by name. Play.ToMainMenu(Play.Saves)
 * and Play.Start(Play.Saves) restart on the saves written so far, so a test can check what
 * survives a restart. Play.Start without saves is a first run, which is when the outgame tutorial
 * appears.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The main menu (OutTour scene) as a player uses it.</summary>
public class MainMenuTests
{
    static bool Active(string name) { return GameObject.Find(name) != null; }

    [Fact]
    public void ChoosingABronzeTeamSavesItWithTheTourObjectivesAndGoesToTheTour()
    {
        Play.ToMainMenu();
        // One RightArrow press moves the Bronze pick on to Team 2.
        Play.Do("click LeagueBronze", "run 30", "press RightArrow", "run 5");
        Assert.Contains("CurrentTeamName: Team 2", Play.Do("show"));

        Play.Do("click SelectTeamButton", "run 120");

        // Selecting a team sets Tour as the next scene and leaves OutTour within 120 frames.
        Assert.Equal("Tour", Globals.SCENE_TO_LOAD);
        Assert.NotEqual("OutTour", Play.Scene);
        GameDataManager data = GameDataManager.Instance;
        Assert.Equal(2, data.Player.Team.TeamId);
        Assert.Equal(LeagueCategory.BRONZE, data.Player.CurrentLeagueCategory);
        Assert.Equal(5, TourObjectivesManager.Instance.TourObjectives.Count);
        // The saved PlayerInfo text holds the team id as a quoted string.
        Assert.Contains("\"TeamId\":\"2\"", DataLoader.LoadData("PlayerInfo"));
    }

    [Fact]
    public void SilverIsRefusedWhileLockedAndOpensAfterUnlockAll()
    {
        Play.ToMainMenu();
        // While Silver is locked, clicking it opens no team pick.
        Play.Do("click LeagueSilver", "run 5");
        Assert.False(Active("TeamPickPanel"));

        Play.Do("click OptionsTab", "click UnlockAllButton", "run 5", "click LeagueSilver", "run 5");
        Assert.True(Active("TeamPickPanel"));
        // Silver's first team is Team 4, matching TeamsSilver 4 to 6 in the data tests.
        Assert.Contains("CurrentTeamName: Team 4", Play.Do("show"));

        // Unlock All also opens Gold, and that survives a restart on the same saves.
        Play.ToMainMenu(Play.Saves);
        Assert.True(GameDataManager.Instance.Player.UnlockedLeagues[LeagueCategory.GOLD]);
    }

    [Fact]
    public void ResetAllForgetsTheTeamSoTheLeagueAsksForOneAgain()
    {
        Play.ToMainMenu();
        Play.Do("click LeagueBronze", "run 30", "click SelectTeamButton", "run 120");
        Play.ToMainMenu(Play.Saves);
        Assert.NotNull(GameDataManager.Instance.Player.Team);

        // Reset clears the team at once, so the next Bronze click asks for a team again.
        Play.Do("click OptionsTab", "click ResetButton", "run 5");
        Assert.Null(GameDataManager.Instance.Player.Team);
        Play.Do("click LeagueBronze", "run 5");
        Assert.True(Active("TeamPickPanel"));
    }

    [Fact]
    public void CreditsScrollAndPartnersOpen()
    {
        Play.ToMainMenu();
        Play.Do("click OptionsTab", "click CreditsButton", "run 2");
        Assert.Contains("CreditsParent/ID_CREDITS_BIG_TITLE", Play.Do("show"));
        Transform scroll = GameObject.Find("ScrollPanel").transform;
        float start = scroll.localPosition.y;
        Play.Do("run 60");
        // In 60 frames (2 s at 30 frames a second) the credits must move up by more than 100
        // units.
        Assert.True(scroll.localPosition.y > start + 100);

        Play.Do("click PartnersTab");
        Assert.True(Active("PartnersPanel"));
        Assert.False(Active("CreditsPanel"));
    }

    [Fact]
    public void HelpShowsThePageOfThePanelAndCloses()
    {
        Play.ToMainMenu();
        Play.Do("click HelpButton");
        Assert.Contains("HelpPage0/Text: " + Play.T("ID_HELP_0"), Play.Do("show"));
        // Escape closes the help page without opening the quit confirmation that Escape brings up
        // elsewhere on the menu.
        Play.Do("key Escape", "run 1");
        Assert.False(Active("HelpPage0"));
        Assert.False(Active("ConfirmationPopup"));

        // With the Bronze league open, help shows page 3 instead of page 0, so the page follows
        // the panel in front.
        Play.Do("click LeagueBronze", "run 5", "click HelpButton");
        Assert.Contains("HelpPage3/Text: " + Play.T("ID_HELP_3"), Play.Do("show"));
        Play.Do("click HelpCloseButton");
        Assert.False(Active("HelpPage3"));
    }

    [Fact]
    public void TheMachinesLanguagePicksTheLanguageOfTheTexts()
    {
        SystemLanguage machine = Application.systemLanguage;
        // The language is set before Play.Start and restored in finally so that the tests after
        // this one keep the machine's language.
        Application.systemLanguage = SystemLanguage.French;
        try
        {
            Play.Start();
            Play.Do("run 100");
            Assert.Contains("InfoBoxMessageLabel: Bienvenue ! Menez votre équipe", Play.Do("show"));
        }
        finally
        {
            Application.systemLanguage = machine;
        }
    }

    [Fact]
    public void EscapeAsksToQuitAndYesQuits()
    {
        Play.ToMainMenu();
        Play.Do("key Escape", "run 1");
        Assert.True(Active("ConfirmationPopup"));
        Play.Do("click No");
        Assert.False(Active("ConfirmationPopup"));
        // Answering No must not request quitting.
        Assert.False(Engine.QuitRequested);

        Play.Do("key Escape", "run 1", "click Yes");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void FirstRunTutorialWalksToTheBronzeLeagueAndEndsWithTheTeamPick()
    {
        Play.Start();
        Play.Do("run 100");
        Assert.Contains(Play.T("ID_TUTORIAL_OUTGAME_1_TEXT_1"), Play.Do("show"));
        Play.Do("click LeagueBronze", "run 5");
        // During the tutorial, an early Bronze click does not open the team pick.
        Assert.False(Active("TeamPickPanel"));
        // Three presses on the info box move the tutorial on to its fourth text, which points at
        // the Bronze league.
        Play.Do("press InfoBoxWindow", "run 15", "press InfoBoxWindow", "run 15", "press InfoBoxWindow", "run 30");
        Assert.Contains(Play.T("ID_TUTORIAL_OUTGAME_1_TEXT_4"), Play.Do("show"));
        Assert.True(Active("TutorialGlow_BronzeLeague"));
        Play.Do("click OptionsTab", "run 5");
        // The Options tab stays closed while the tutorial points at Bronze.
        Assert.False(Active("OptionsPanel"));

        Play.Do("click LeagueBronze", "run 20");
        Assert.Contains(Play.T("ID_TUTORIAL_OUTGAME_1_TEXT_5"), Play.Do("show"));
        Play.Do("click SelectTeamButton", "run 120");
        // Finishing the team pick saves the TutorialOutTour1 flag. Restarting on those saves then
        // shows no info box.
        Assert.True(DataLoader.HasSavedData("TutorialOutTour1"));

        Play.Start(Play.Saves);
        Play.Do("run 100");
        Assert.DoesNotContain("InfoBoxMessageLabel", Play.Do("show"));
    }
}

/*
 * Races the first tour stage through the typed commands of Play and checks the results on the
 * game's singletons: GameDataManager for tour data and GameplayController for the live race. Each
 * test begins with Play.ToRace, which boots on a new temporary save folder, so no test reads
 * another test's saves. "run N" advances the game N steps, and 30 steps make a second, as
 * TutorialTests' 120 × 15 step minute shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Racing a tour stage (TourMap and Gameplay scenes) as a player does.</summary>
public class RaceTests
{
    /// <summary>
    /// A getter and not a cached field, so each read reaches GameDataManager.Instance as it stands,
    /// even after Play.ToMainMenu boots again.
    /// </summary>
    static GameDataManager Data { get { return GameDataManager.Instance; } }

    static Cyclist Rider(string name)
    {
        // First throws when no rider has that full name, so a misspelt name fails the test at
        // once.
        return GameplayController.Instance.Cyclists.First(c => c.data.FullName == name);
    }

    [Fact]
    public void AStageRacesToItsRankingAndItsResultsAreSaved()
    {
        Play.ToRace();
        Assert.Equal("Gameplay", Play.Scene);
        // Choose taps the rider twice to open the action wheel, then taps the action. The attack
        // state is checked at once, before any step runs.
        Play.Choose("Rider 1-1", "AttackButton");
        Assert.IsType<CyclistAttackState>(Rider("Rider 1-1").State);

        Play.Do("run 1800");
        Play.Choose("Rider 1-2", "SprintButton");
        CyclistPlayer sprinter = (CyclistPlayer)Rider("Rider 1-2");
        Assert.IsType<CyclistSprintState>(sprinter.State);
        Assert.NotNull(GameObject.Find("QTE/MainPanel"));
        Play.Do("click QTERight");
        Assert.True(sprinter.QTE.IsStarted);
        Assert.Equal(0, sprinter.QTE.FailsInARow);
        for (int i = 0; i < 20; i++) Play.Do("click QTERight", "click QTELeft");

        // Every screen over 84 × 30 = 2520 steps goes into a set, because a message that came and
        // went during the race would be missed by a check on the last screen alone.
        var messages = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 84; i++) messages.Add(Play.Do("run 30", "show"));
        Assert.Contains(messages, screen => screen.Contains("InfoBoxMessageLabel: " + Play.T("ID_SPEECH_BOX_ALL_FINAL10KMETAPE")));
        Assert.True(GameplayController.Instance.EtapeFinished);
        Assert.NotNull(GameObject.Find("EndRankingPanel"));
        // Index 4 holds the stage that ToRace starts through its "5/StageStartButton" card. The
        // list runs from id 1 at index 0, as TourEndTests also uses.
        EtapeData stage = Data.EtapeDataList[4];
        Assert.Equal(45, stage.LastGate.Ranking.Count);
        Assert.Single(Data.CyclistDataList, c => c.IsYellowJersey);
        Assert.Single(Data.CyclistDataList, c => c.IsGreenJersey);
        Assert.All(Data.CyclistDataList, c => Assert.True(c.TotalTime > 0f));

        Play.Do("click ContinueButton", "run 200");
        Assert.Equal("Tour", Play.Scene);
        // Booting again on the same folder makes the checks below read what the game saved, not
        // what it held in memory. The stage id has moved from 5 to 6.
        Play.ToMainMenu(Play.Saves);
        Assert.Equal(6, Data.Player.CurrentEtapeId);
        Assert.Contains(Data.CyclistDataList, c => c.GreenPoints > 0);
        Assert.Contains(Data.CyclistDataList, c => c.IsYellowJersey);
        Assert.True(DataLoader.HasSavedData("EtapeInfo_5"));
    }

    [Fact]
    public void QuittingAStageConfirmedGivesBackTheMoneyAndLeavesTheStageToRace()
    {
        Play.ToRace();
        Play.Do("run 900");
        Assert.True(Data.Player.Money > 0);
        // After No the race must still be running. The confirmed quit below is the one that
        // leaves.
        Play.Do("click SettingsButton", "click QuitButton", "click No");
        Assert.Equal("Gameplay", Play.Scene);

        Play.Do("click QuitButton", "click Yes", "run 250");
        Assert.Equal("Tour", Play.Scene);
        Assert.Equal(0, Data.Player.Money);
        // The money earned in the race is gone and the stage id is still 5, so the same stage
        // waits to be raced again.
        Assert.Equal(5, Data.Player.CurrentEtapeId);
    }

    [Fact]
    public void PauseHelpTheIntermediateRankingAndFastForwardDriveTheRaceClock()
    {
        Play.ToRace();
        float start = GameplayController.Instance.GetCurrentRaceTime();
        Play.Do("click PauseButton", "run 30");
        Assert.Equal(start, GameplayController.Instance.GetCurrentRaceTime());
        Play.Do("click PauseButton", "run 30");
        // The race time that 30 steps add at normal speed. The later checks compare against this
        // value.
        float normal = GameplayController.Instance.GetCurrentRaceTime() - start;
        Assert.True(normal > 0f);

        Play.Do("click HelpButton", "run 30");
        // Help freezes the clock like Pause, compared to three decimals.
        Assert.Equal(start + normal, GameplayController.Instance.GetCurrentRaceTime(), 3);
        Play.Do("click HelpCloseButton", "run 30");
        Assert.True(GameplayController.Instance.GetCurrentRaceTime() > start + normal);

        Play.Do("click RankingButton", "run 5");
        Assert.Contains("EndRankingPanel/TitleLabel: " + Play.T("ID_RANKINGS_CURRENT_RANKINGS").ToUpper(), Play.Do("show"));
        float shown = GameplayController.Instance.GetCurrentRaceTime();
        Play.Do("run 30");
        Assert.Equal(shown, GameplayController.Instance.GetCurrentRaceTime());
        Play.Do("click BackFromRankingButton", "click FastForwardButton", "run 30");
        // Fast forward must add about twice the normal amount over the same 30 steps. For example,
        // if normal were 1.0 s, the gain must lie between 1.9 s and 2.1 s.
        Assert.InRange(GameplayController.Instance.GetCurrentRaceTime() - shown, 1.9f * normal, 2.1f * normal);
    }
}

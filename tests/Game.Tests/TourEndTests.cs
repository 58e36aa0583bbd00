/*
 * Starts the time trial and the last tour stage through Play.ToStage, which saves the stage id and
 * reboots, then runs each one to its end. The tests check the made-up field, the podium screens,
 * the unlocked league and the next scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The time-trial stage, and the end of the tour on the podium.</summary>
public class TourEndTests
{
    static GameDataManager Data { get { return GameDataManager.Instance; } }

    [Fact]
    public void TheTimeTrialRidesTheBestRiderAloneAndMakesUpTheOthersTimes()
    {
        // Stage id 24 is the stage whose card shows the clock icon in TourMenuTests.
        Play.ToStage(24);
        Assert.True(GameplayController.Instance.IsTimeTrial);
        Cyclist rider = Assert.Single(GameplayController.Instance.Cyclists);
        // "Best" is the rider with the highest sum of the four parameters. On a tie,
        // OrderByDescending keeps list order, so the first of the tied riders wins.
        CyclistData best = Data.Player.Team.CyclistsDataList.OrderByDescending(c => c.CardioParam + c.StaminaParam + c.SpeedParam + c.StrengthParam).First();
        Assert.Same(best, rider.data);

        Play.Do("run 2500");
        Assert.True(GameplayController.Instance.EtapeFinished);
        // Index 23 is stage id 24.
        EtapeData stage = Data.EtapeDataList[23];
        Assert.Equal(45, stage.LastGate.Ranking.Count);
        // All 45 finishing times, including the times made up for riders who did not ride, must
        // fall between 3700 s and 4300 s.
        Assert.All(stage.LastGate.CyclistsTime, t => Assert.InRange(t, 3700f, 4300f));
        // Indices run from 0 to 44, so the range 1 to 43 checks that the ridden time neither won
        // nor came last.
        Assert.InRange(stage.LastGate.Ranking.IndexOf(best.CyclistId), 1, 43);
        RankingPanel end = Object.FindObjectOfType<RankingPanel>();
        Assert.True(end.StageRankingToggle.value);
        Assert.False(end.YellowToggle.value);
        Assert.Single(Data.CyclistDataList, c => c.IsYellowJersey);
        // Every rider on the team ends with the ridden rider's energy, and that energy is below
        // 10000.
        Assert.All(Data.Player.Team.CyclistsDataList, c => Assert.Equal(best.Energy, c.Energy));
        Assert.True(best.Energy < 10000f);

        Play.Do("click ContinueButton", "run 250");
        Assert.Equal("Tour", Play.Scene);
        Assert.Equal(25, Data.Player.CurrentEtapeId);
    }

    [Fact]
    public void AfterTheLastStageThePodiumShowsTheWinnersAndTheNextLeagueOpens()
    {
        Play.ToStage(25);
        Play.Do("run 2500", "click ContinueButton", "run 250");
        Assert.Equal("Podium", Play.Scene);
        Assert.True(Data.Player.UnlockedLeagues[LeagueCategory.SILVER]);

        string screen = Play.Do("show");
        // The yellow jersey goes to the lowest total time. If times tie, OrderBy keeps list order.
        CyclistData yellow = Data.CyclistDataList.OrderBy(c => c.TotalTime).First();
        Assert.Contains("PodiumContainer/YellowRiderName: " + yellow.FullName, screen);
        Assert.Contains("PodiumContainer/WinningTeamName: " + Data.TeamDataDictionary.Values.OrderBy(t => t.TotalTime()).First().FullName, screen);

        Play.Do("click FinalStatsButton", "run 60", "click PodiumToggle", "run 30");
        screen = Play.Do("show");
        Assert.Contains("RankingPodium/Place1Name: " + yellow.FullName, screen);
        // The podium toggle swaps the container, so the first-screen name label must be gone.
        Assert.DoesNotContain("YellowRiderName", screen);
        Play.Do("click BackButton", "click EndOfTourButton", "run 30");
        screen = Play.Do("show");
        Assert.All(TourObjectivesManager.Instance.TourObjectives, o => Assert.Contains("ChallengesPanel/ObjectivesSub/Grid/ObjectiveItem/ObjectiveName: " + o.LocalizationID, screen));

        Play.Do("click MainMenuButton", "run 250");
        Assert.Equal("OutTour", Play.Scene);
        Play.Do("click LeagueSilver", "run 30");
        // In the Silver league just opened, Team 4 is offered as the current team.
        Assert.Contains("CurrentTeamName: Team 4", Play.Do("show"));
    }
}

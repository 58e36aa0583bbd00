/*
 * Runs races through Play's text commands and checks the computer riders in two ways: through the
 * CyclistNPC objects in GameplayController, and through what AIDebugManager records or the debug
 * window prints. Each test starts from Play.ToRace or Play.ToStage and advances frames with "run
 * N". Some tests then read the riders' strategy and state objects. Others open the AI debug
 * window, type a rider into it and match the text that "show" returns.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Computer riders racing through their objectives' networks, team attacks and the AI debug window.</summary>
public class ComputerRiderTests
{
    [Fact]
    public void ComputerRidersTakeTheActionsTheirNetworksChoose()
    {
        Play.ToRace();
        Play.Do("run 1500");
        var npcs = GameplayController.Instance.Cyclists.OfType<CyclistNPC>().ToList();
        Assert.All(npcs, c => Assert.IsType<AICyclistStrategy>(c.strategy));
        AIDebugManager debug = AIDebugManager.Instance;
        // Integer division rounds down, so with 21 computer riders at least 10 must have network
        // info recorded, the same as with 20.
        Assert.True(debug.CyclistLastNeuralInfo.Count >= npcs.Count / 2);
        // The action name is taken as the text after the last space of each debug message, and at
        // least three different names must appear.
        string[] actions = debug.Messages.Select(m => m.Substring(m.LastIndexOf(' ') + 1)).Distinct().ToArray();
        Assert.True(actions.Length >= 3, string.Join(",", actions));
        // At least one rider must be in a state other than riding along.
        Assert.Contains(npcs, c => !(c.State is CyclistRideAlongState));
    }

    [Fact]
    public void ATeamAttackTakesATeammateAlongAsItsSupport()
    {
        Play.ToRace();
        Play.Choose("Rider 1-1", "TeamAttackButton");
        Cyclist leader = GameplayController.Instance.Cyclists.First(c => c.data.FullName == "Rider 1-1");
        Assert.IsType<CyclistTeamAttackState>(leader.State);
        Cyclist support = leader.Team.Cyclists.Single(c => c.State is CyclistTeamAttackSupporterState);
        // The leader and its supporter must use the same acceleration value.
        Assert.Equal(((CyclistTeamAttackState)leader.State).TeamAttackAcceleration, ((CyclistTeamAttackSupporterState)support.State).TeamAttackAcceleration);
    }

    [Fact]
    public void TheMountainsLeaderAimingAtTheTopFiveTakesARivalFromTheRanking()
    {
        // The callback gives Rider 2-3 100 mountains points and saves the rider before the stage
        // is played.
        Play.ToStage(5, () =>
        {
            CyclistData climber = GameDataManager.Instance.CyclistDataList.First(c => c.FullName == "Rider 2-3");
            climber.PolkaPoints = 100;
            DataSaver.SaveCyclist(climber);
        });
        Play.Do("click AIDebugButton", "type AIDebugInput Rider 2-3", "run 600");
        string screen = Play.Do("show");
        Assert.Contains("AIDebugWindow/LabelObjective: " + AIObjectiveType.BE_TOP_FIVE_POLKA_JERSEY, screen);
        // The rival is shown as a three-digit number in brackets followed by a rider name.
        Assert.Matches("AIDebugWindow/LabelRival: \\[\\d{3}\\] Rider ", screen);
    }

    [Fact]
    public void TheDebugWindowShowsTheChosenRidersObjectiveAndNetwork()
    {
        Play.ToRace();
        Play.Do("run 1200", "click AIDebugButton", "type AIDebugInput #3", "run 900");
        string screen = Play.Do("show");
        Assert.Matches("AIDebugWindow/LabelName: \\[\\d{3}\\] Rider", screen);
        Assert.Matches("AIDebugWindow/LabelObjective: [A-Z_]+", screen);
        // Twelve input values are required, each printed as 0.x or 1.x: eleven "d.d, " groups,
        // then one more. The output line below has nine values.
        Assert.Matches("AIDebugWindow/LabelNeuralInput: ([01]\\.\\d, ){11}[01]\\.\\d", screen);
        Assert.Matches("AIDebugWindow/LabelNeuralOutput: ([01]\\.\\d, ){8}[01]\\.\\d", screen);
    }
}

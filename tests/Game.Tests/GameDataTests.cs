/*
 * Loads the game's data through GameDataManager and checks what it holds: league teams, riders,
 * stages and their gates, number parsing under a decimal-comma culture, and saved progress.
 * FreshLoad is the shared starting point. It resets the engine, points
 * Application.persistentDataPath at the given folder and calls Load, so two calls on one folder
 * read each other's saves. NewSaveFolder gives each test its own randomly named folder under the
 * temp path.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's tables and maps as GameDataManager.Load reads them, and progress saved across runs.</summary>
public class GameDataTests
{
    static GameDataManager FreshLoad(string saves)
    {
        Engine.Reset();
        // The path must be set before Load, because the saves are read from it; the reload tests
        // depend on this.
        Application.persistentDataPath = saves;
        GameDataManager data = GameDataManager.Instance;
        data.Load();
        return data;
    }

    static string NewSaveFolder()
    {
        return Path.Combine(Path.GetTempPath(), "saves-" + Path.GetRandomFileName());
    }

    [Fact]
    public void LoadReadsTeamsRidersStagesAndTheGatesOfEachMap()
    {
        GameDataManager data = FreshLoad(NewSaveFolder());

        Assert.Equal(new[] { 1, 2, 3 }, data.TeamsBronze);
        Assert.Equal(new[] { 4, 5, 6 }, data.TeamsSilver);
        Assert.Equal(new[] { 7, 8, 9 }, data.TeamsGold);
        Assert.All(data.TeamDataDictionary.Values, t => Assert.Equal(5, t.CyclistsDataList.Count));
        Assert.Equal(45, data.CyclistDataList.Count);
        // Stage ids 1 to 4 sit at list indexes 0 to 3 and are all tutorials; index 4 is tour stage
        // 1.
        Assert.All(Enumerable.Range(1, 4), id => Assert.Equal(EtapeType.ETAPE_TUTORIAL, data.EtapeDataList[id - 1].Type));
        Assert.Equal(21, data.GetNumberOfNormalEtapes());
        Assert.Equal(6, data.EtapeDataList[8].EnvironmentType);
        // Among stage index 20's gates in track order, the first whose type is at or above
        // GATE_TYPE_POLKA_HC must be the HC climb itself, so this check relies on the enum's
        // order.
        Assert.Equal(EtapeGateType.GATE_TYPE_POLKA_HC, data.EtapeDataList[20].EtapeGateDataDictionary.Values.OrderBy(g => g.TilePosition).First(g => g.Type >= EtapeGateType.GATE_TYPE_POLKA_HC).Type);
        Assert.Equal(EtapeType.ETAPE_TIME_TRIAL, data.EtapeDataList[23].Type);
        Assert.Equal("Paris", data.EtapeDataList[24].EndCity);

        EtapeData stage1 = data.EtapeDataList[4];
        Assert.Equal(1, stage1.EtapeTourId);
        // Gates are stored in a dictionary, so they are sorted by TilePosition to check them in
        // race order.
        var gates = stage1.EtapeGateDataDictionary.Values.OrderBy(g => g.TilePosition).ToList();
        Assert.Equal(new[] { EtapeGateType.GATE_TYPE_START_LINE, EtapeGateType.GATE_TYPE_INTERMEDIATE_SPRINT, EtapeGateType.GATE_TYPE_POLKA_4, EtapeGateType.GATE_TYPE_RESTOCK, EtapeGateType.GATE_TYPE_FINISH_LINE },
            gates.Select(g => g.Type));
        Assert.Equal(new[] { "City 1", "Sprint 1", "Cote 1", "Beaumont", "City 2" }, gates.Select(g => g.Name));
        // LastGate must be the very object of the furthest gate, not an equal copy.
        Assert.Same(gates.Last(), stage1.LastGate);
        Assert.True(data.EtapeDataList[12].LastGate.IsFinishLine);
        Assert.Equal(EtapeGateType.GATE_TYPE_POLKA_HC, data.EtapeDataList[12].LastGate.Type);
    }

    [Fact]
    public void OnADeviceWithADecimalCommaTheTablesMapsNetworksAndDaysReadAsWritten()
    {
        double[] input = Enumerable.Repeat(0.5, 12).ToArray(), expected = new double[9], output = new double[9];
        // The expected output is computed under the machine's own culture, before switching to
        // de-DE. The same network loaded under de-DE must then give identical numbers.
        EgReader.loadNeuralNetwork("objective_01").Compute(input, expected);
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            GameDataManager data = FreshLoad(NewSaveFolder());
            // In de-DE a point groups thousands, so reading the tables' decimal points with the
            // current culture would not give 1.5 or 0.15.
            Assert.Equal(1.5f, data.EtapeDataList[4].EtapeGateDataDictionary.Values.Single(g => g.Name == "Cote 1").SummitLength);
            Assert.Equal(0.15f, data.ActionDataArray[(int)CyclistActionType.RIDE_ALONG].GroupBonusForBeingInPeleton);
            EgReader.loadNeuralNetwork("objective_01").Compute(input, output);
            Assert.Equal(expected, output);

            Play.ToTour();
            // The culture is set again after Play.ToTour, so the tour screens below run under
            // de-DE whatever culture ToTour left in place.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Play.Do("key Escape", "run 250", "click LeagueBronze", "run 250");
            Assert.Contains("EtapesList/1/Day: " + Play.T("ID_MONDAY"), Play.Do("click StagesTab", "run 40", "show"));
            Assert.Contains("EtapeDetails/dayLabel: " + Play.T("ID_SATURDAY"), Play.Do("click StageDetailsButton", "run 60", "show"));
        }
        finally
        {
            // Tests run one at a time in the same process, so without this restore the later tests
            // would parse numbers under de-DE.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void SavedProgressIsThereOnTheNextRunUntilTheDataVersionChanges()
    {
        string saves = NewSaveFolder();
        GameDataManager data = FreshLoad(saves);
        // Each change is written by its own DataSaver call below. The second FreshLoad on the same
        // folder must read all of them back.
        data.Player.Team = data.TeamDataDictionary[4];
        data.Player.Money = 2500;
        data.Player.CurrentEtapeId = 7;
        data.Player.UnlockedLeagues[LeagueCategory.SILVER] = true;
        // One increase takes the wheel from level 1 to 2, as the reload asserts.
        data.Bike.IncreaseLevel(BikePartType.WHEEL);
        data.CyclistDataList[3].Energy = 6000f;
        DataSaver.SavePlayer();
        DataSaver.SaveBike();
        DataSaver.SaveCyclist(data.CyclistDataList[3]);

        data = FreshLoad(saves);
        Assert.Equal(4, data.Player.Team.TeamId);
        Assert.Equal(2500, data.Player.Money);
        Assert.Equal(7, data.Player.CurrentEtapeId);
        Assert.True(data.Player.UnlockedLeagues[LeagueCategory.SILVER]);
        Assert.Equal(2, data.Bike.GetCurrentLevel(BikePartType.WHEEL));
        Assert.Equal(6000f, data.CyclistDataList[3].Energy);

        // Writing another data version into the DataVersion file makes the next load drop the
        // saves, giving no team, zero money and wheel level 1.
        File.WriteAllText(Path.Combine(saves, "DataVersion"), "0.16");
        data = FreshLoad(saves);
        Assert.Null(data.Player.Team);
        Assert.Equal(0, data.Player.Money);
        Assert.Equal(1, data.Bike.GetCurrentLevel(BikePartType.WHEEL));
    }
}

/*
 * Saves one rider's JSON through ES2 and reads it back into a new instance, checking that each
 * field set here survives the round trip.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The game's own code on the work its libraries do: JSON saves through MiniJSON and ES2.</summary>
public class StandInWorkTests
{
    [Fact]
    public void RiderSavedThroughEs2ReadsBackTheSameValues()
    {
        // A fresh temporary folder gives the "CyclistInfo_7" key no earlier file to read from.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "es2-" + Path.GetRandomFileName());
        CyclistData saved = ScriptableObject.CreateInstance<CyclistData>();
        saved.Energy = 7500f;
        saved.TotalTime = 1234.5f;
        saved.JerseyType = JerseyType.POLKA;
        saved.IsPolkaJersey = true;
        saved.PolkaPoints = 42;
        saved.EtapesWon = 2;

        ES2.Save(saved.SaveToJson(false), "CyclistInfo_7");
        CyclistData loaded = ScriptableObject.CreateInstance<CyclistData>();
        loaded.LoadFromJson(ES2.Load<string>("CyclistInfo_7"));

        Assert.Equal(7500f, loaded.Energy);
        Assert.Equal(1234.5f, loaded.TotalTime);
        Assert.Equal(JerseyType.POLKA, loaded.JerseyType);
        Assert.True(loaded.IsPolkaJersey);
        // IsYellowJersey was never set, so it must come back false and not copy the polka flag.
        Assert.False(loaded.IsYellowJersey);
        Assert.Equal(42, loaded.PolkaPoints);
        Assert.Equal(2, loaded.EtapesWon);
    }
}

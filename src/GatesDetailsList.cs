using System;
using UnityEngine;

/// <summary>
/// The gates of a stage in its details panel: a GateCell row and an EtapeDetailsGatePole marker per
/// gate, and the sprint and mountain points the stage offers.
/// </summary>
public class GatesDetailsList : MonoBehaviour
{
    private const string ISSUE = "Tour menu (Tour scene): team and energy, bike upgrades, stages and stage details, challenges and objectives, rankings tab, menu tutorials 2-7";

    public int PolkaPoints;
    public int SprintPoints;

    public void LoadEtapeGates(int etapeId) { throw new NotImplementedException(ISSUE); }
    public void Unload() { throw new NotImplementedException(ISSUE); }
}

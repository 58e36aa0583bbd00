/*
 * Fills a stage's details panel with its gates, and clears it again. LoadEtapeGates walks the
 * gates in road order, skipping the start line. For each one it adds the gate's points at rank 1
 * to running totals and creates a grid row and a profile pole. Every object it creates is kept in
 * items. Unload destroys those objects and zeroes the totals, so it must run before another stage
 * is loaded, or rows and points pile up.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The gates of a stage in its details panel: a GateCell row per gate after the start (its name,
/// distance from the start, climb length and gradient), an EtapeDetailsGatePole marker per gate on the
/// stage's profile, and the sprint and mountain points its winners take.
/// </summary>
public class GatesDetailsList : MonoBehaviour
{
    public GameObject GateCellPrefab;
    public GameObject GatePolePrefab;
    public UIGrid Grid;
    public UIWidget MapContainer;

    public int PolkaPoints;
    public int SprintPoints;

    private readonly List<GameObject> items = new List<GameObject>();

    public void LoadEtapeGates(int etapeId)
    {
        // etapeId counts from 1, so stage 1 is entry 0.
        EtapeData etape = Singleton<GameDataManager>.Instance.EtapeDataList[etapeId - 1];
        // This is the last tile index. For example, a 150 km stage with 301 tiles of raw data
        // gives 300, so a gate on tile 100 reads 50 km.
        int tiles = etape.RawData.Length - 1;
        int id = 0;
        foreach (EtapeGateData gate in etape.EtapeGateDataDictionary.Values.OrderBy(g => g.TilePosition))
        {
            if (gate.Type == EtapeGateType.GATE_TYPE_START_LINE)
                continue;
            PolkaPoints += Singleton<StatisticsHelper>.Instance.PolkaPointForGate(etape, gate, 1);
            SprintPoints += Singleton<StatisticsHelper>.Instance.GreenPointForGate(etape, gate, 1);

            GateCell cell = NGUITools.AddChild(Grid.gameObject, GateCellPrefab).GetComponent<GateCell>();
            cell.Name.text = gate.Name;
            cell.Distance.text = Helpers.KilometersInMilesIfNecessary(etape.DistanceKM * gate.TilePosition / tiles).ToString("0.") + Localization.Localize("ID_DISTANCE_SUFFIX");
            // A gate with no climb shows empty length and gradient cells.
            cell.Length.text = gate.SummitLength > 0 ? Helpers.KilometersInMilesIfNecessary(gate.SummitLength).ToString("0.0") + Localization.Localize("ID_DISTANCE_SUFFIX") : string.Empty;
            cell.Percent.text = gate.SummitPercentage > 0 ? gate.SummitPercentage.ToString("0.0") + "%" : string.Empty;
            cell.Category.spriteName = gate.Type.ToString().ToLower();
            items.Add(cell.gameObject);

            EtapeDetailsGatePole pole = NGUITools.AddChild(MapContainer.gameObject, GatePolePrefab).GetComponent<EtapeDetailsGatePole>();
            // Only the gates shown are numbered, so poles run 0, 1, 2… in road order.
            pole.id = id;
            pole.name = id + "_gatePole";
            pole.SetPoleType(gate.Type);
            pole.SetPolePosition(tiles, gate.TilePosition, MapContainer);
            items.Add(pole.gameObject);
            id++;
        }
        Grid.Reposition();
    }

    public void Unload()
    {
        foreach (GameObject item in items)
            DestroyImmediate(item);
        items.Clear();
        PolkaPoints = 0;
        SprintPoints = 0;
    }
}

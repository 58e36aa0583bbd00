using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A stage's road on the Gameplay scene, built by MapBuilder from the stage's TMX map: road tiles and
/// heights, lanes, gates and messages, and the parents of the scenery.
/// </summary>
public class Map : MonoBehaviour
{
    /// <summary>Road tilt in degrees per road tile type (FLAT, LIGHT_ASC, HARD_ASC, LIGHT_DESC, HARD_DESC).</summary>
    private static float[] RoadTiltCache;

    public EtapeData EtapeData;
    public int LengthInTiles;
    public float LengthInSceneValue;
    public EtapeGateData LastGateData;
    public List<Gate> Gates = new List<Gate>();
    public List<Gate> GreenGates = new List<Gate>();
    public List<Gate> PolkaGates = new List<Gate>();
    public Gate FinishingLine;
    public tk2dSpriteCollectionData GenericSpriteCollectionData;
    public tk2dSpriteCollectionData SpriteCollectionData;
    public tk2dSpriteCollectionData BGSpriteCollectionData;
    public GameObject RoadParent;
    public GameObject FirstPlaneParent;
    public GameObject BackgroundParent;
    public GameObject BackgroundSkyParent;

    /// <summary>
    /// Fills the tilt table once, before any map exists: a light slope tilts 10 degrees, a hard one 24.2,
    /// the same angles as the riders' physics (Cyclist.LoadPhysicsCacheTilt).
    /// </summary>
    public static void LoadRoadTiltCache()
    {
        if (RoadTiltCache != null)
            return;
        RoadTiltCache = new float[(int)MapRoadType.HARD_DESC + 1];
        RoadTiltCache[(int)MapRoadType.FLAT] = 0f;
        RoadTiltCache[(int)MapRoadType.LIGHT_ASC] = 10f;
        RoadTiltCache[(int)MapRoadType.HARD_ASC] = 24.2f;
        RoadTiltCache[(int)MapRoadType.LIGHT_DESC] = -10f;
        RoadTiltCache[(int)MapRoadType.HARD_DESC] = -24.2f;
    }

    private MapRoadType[] roadTypes = new MapRoadType[0];
    private readonly List<float> roadHeights = new List<float>();
    private readonly Dictionary<int, GameObject> roadElements = new Dictionary<int, GameObject>();
    private readonly Dictionary<int, List<GameObject>> randomElements = new Dictionary<int, List<GameObject>>();

    /// <summary>Scene x of the centre of tile 0; a tile is one road element wide.</summary>
    private static float FirstTileX { get { return MapHelpers.PixelCoordToSceneCoord(0f); } }

    public void SetLenghtInTiles(int length)
    {
        LengthInTiles = length;
    }

    /// <summary>Keeps the road row's tile types (TMX values, peaks already removed).</summary>
    public void SetRoadTileTypes(string[] tmxValues)
    {
        roadTypes = tmxValues.Select(v => MapRoadType_TMXMapping.GetMapRoadType(v)).ToArray();
    }

    /// <summary>The road's height in pixels where the next tile starts.</summary>
    public void AddRoadHeight(float pixelHeight)
    {
        roadHeights.Add(pixelHeight);
    }

    /// <summary>The road's height (scene units) where tile starts.</summary>
    public float GetRoadTileHeight(int tile)
    {
        if (roadHeights.Count == 0)
            return 0f;
        return MapHelpers.PixelValueToSceneValue(roadHeights[Mathf.Clamp(tile, 0, roadHeights.Count - 1)]);
    }

    public void AddRoadElement(int tile, GameObject element)
    {
        roadElements[tile] = element;
    }

    private void AddRandomElement(int tile, GameObject element)
    {
        if (!randomElements.ContainsKey(tile))
            randomElements[tile] = new List<GameObject>();
        randomElements[tile].Add(element);
    }

    public void AddRandomSecondPlaneElements(int tile, GameObject element) { AddRandomElement(tile, element); }
    public void AddRandomLeftSideElements(int tile, GameObject element) { AddRandomElement(tile, element); }
    public void AddRandomOnRoadElements(int tile, GameObject element) { AddRandomElement(tile, element); }
    public void AddRandomRightSideElements(int tile, GameObject element) { AddRandomElement(tile, element); }
    public void AddRandomFirstPlaneElements(int tile, GameObject element) { AddRandomElement(tile, element); }

    /// <summary>Clears the scenery of a tile (where a gate stands).</summary>
    public void RemoveRandomElement(int tile)
    {
        List<GameObject> elements;
        if (!randomElements.TryGetValue(tile, out elements))
            return;
        foreach (GameObject element in elements)
            Destroy(element);
        randomElements.Remove(tile);
    }

    /// <summary>
    /// Keeps a gate: the sprint gates and the finish give green points, the climbs polka points.
    /// </summary>
    public void AddGate(Gate gate)
    {
        Gates.Add(gate);
        EtapeGateType type = gate.Data.Type;
        if (type == EtapeGateType.GATE_TYPE_INTERMEDIATE_SPRINT || gate.IsFinishingLine())
            GreenGates.Add(gate);
        if (type == EtapeGateType.GATE_TYPE_POLKA_HC || type == EtapeGateType.GATE_TYPE_POLKA_1 || type == EtapeGateType.GATE_TYPE_POLKA_2
            || type == EtapeGateType.GATE_TYPE_POLKA_3 || type == EtapeGateType.GATE_TYPE_POLKA_4)
            PolkaGates.Add(gate);
        if (gate.IsFinishingLine())
            FinishingLine = gate;
        Gates.Sort((a, b) => a.Data.TilePosition.CompareTo(b.Data.TilePosition));
        GreenGates.Sort((a, b) => a.Data.TilePosition.CompareTo(b.Data.TilePosition));
        PolkaGates.Sort((a, b) => a.Data.TilePosition.CompareTo(b.Data.TilePosition));
    }

    /// <summary>
    /// Clears what riders left on the stage's gates (rankings and times) before it is raced.
    /// </summary>
    public void ResetGates()
    {
        foreach (EtapeGateData gate in EtapeData.EtapeGateDataDictionary.Values)
        {
            gate.Ranking.Clear();
            gate.CyclistsTime.Clear();
            gate.FlagNoMorePoints = false;
            gate.PlayerCyclistCrossedGate = false;
        }
    }

    public void SetFirstPlaneParentOffsetY(float y)
    {
        FirstPlaneParent.transform.localPosition = new Vector3(FirstPlaneParent.transform.localPosition.x, y, FirstPlaneParent.transform.localPosition.z);
    }

    public void SetBackgroundParentOffsetY(float y)
    {
        BackgroundParent.transform.localPosition = new Vector3(BackgroundParent.transform.localPosition.x, y, BackgroundParent.transform.localPosition.z);
    }

    public void SetBackgroundSkyParentOffsetY(float y)
    {
        BackgroundSkyParent.transform.localPosition = new Vector3(BackgroundSkyParent.transform.localPosition.x, y, BackgroundSkyParent.transform.localPosition.z);
    }

    /// <summary>The tile at scene x; past the finish the count goes on (no upper bound).</summary>
    public int GetRoadTile(float x)
    {
        return Mathf.Max(0, Mathf.FloorToInt((x - FirstTileX) / MapHelpers.RoadElementWidthInSceneValues + 0.5f));
    }

    /// <summary>The tile's type (FLAT, LIGHT_ASC, HARD_ASC, LIGHT_DESC or HARD_DESC); FLAT off the road.</summary>
    public MapRoadType GetRoadType(int tile)
    {
        return tile >= 0 && tile < roadTypes.Length && tile < LengthInTiles ? roadTypes[tile] : MapRoadType.FLAT;
    }

    /// <summary>
    /// The slope around tile (two tiles either side): the mean climb per tile, light slopes counting
    /// one and hard slopes two.
    /// </summary>
    public MapRoadType GetAverageRoadType(int tile)
    {
        float climb = 0f;
        for (int i = tile - 2; i <= tile + 2; i++)
        {
            switch (GetRoadType(i))
            {
                case MapRoadType.LIGHT_ASC: climb += 1f; break;
                case MapRoadType.HARD_ASC: climb += 2f; break;
                case MapRoadType.LIGHT_DESC: climb -= 1f; break;
                case MapRoadType.HARD_DESC: climb -= 2f; break;
            }
        }
        climb /= 5f;
        if (climb >= 1.2f) return MapRoadType.HARD_ASC;
        if (climb >= 0.4f) return MapRoadType.LIGHT_ASC;
        if (climb <= -1.2f) return MapRoadType.HARD_DESC;
        if (climb <= -0.4f) return MapRoadType.LIGHT_DESC;
        return MapRoadType.FLAT;
    }

    /// <summary>Scene y of the road at scene x, between the heights where its tile starts and ends.</summary>
    public float GetRoadHeight(float x)
    {
        float position = (x - FirstTileX) / MapHelpers.RoadElementWidthInSceneValues + 0.5f;
        int tile = Mathf.FloorToInt(position);
        return Mathf.Lerp(GetRoadTileHeight(tile), GetRoadTileHeight(tile + 1), position - tile);
    }

    /// <summary>The road's tilt at scene x in degrees: positive climbing, negative descending.</summary>
    public float GetRoadTilt(float x)
    {
        return RoadTiltCache[(int)GetRoadType(GetRoadTile(x))];
    }

    /// <summary>Side offset (scene y) of a lane: 16 lanes a tenth of a unit apart around lane 8.</summary>
    public float GetLaneOffsetPosition(int lane)
    {
        return (lane - 8) * 0.1f;
    }

    /// <summary>Scene distance from the start line to tile.</summary>
    public float GetTileDistance(int tile)
    {
        return tile * MapHelpers.RoadElementWidthInSceneValues;
    }

    public EtapeGateData GetGate(int tile)
    {
        EtapeGateData gate;
        return EtapeData.EtapeGateDataDictionary.TryGetValue(tile, out gate) ? gate : null;
    }

    public EtapeMessageData GetMessage(int tile)
    {
        EtapeMessageData message;
        return EtapeData.EtapeMessageDataDictionary.TryGetValue(tile, out message) ? message : null;
    }

    private static Gate NextValid(List<Gate> gates, float x)
    {
        foreach (Gate gate in gates)
            if (gate != null && gate.Position.x > x && gate.Data.IsValid())
                return gate;
        return null;
    }

    public Gate GetNextValidGreenGate(float x) { return NextValid(GreenGates, x); }
    public Gate GetNextValidPolkaGate(float x) { return NextValid(PolkaGates, x); }

    /// <summary>Whether the next gate ahead of the rider no longer gives points.</summary>
    public bool HasInvalidGateAhead(CyclistNPC cyclist)
    {
        foreach (Gate gate in Gates)
            if (gate != null && gate.Position.x > cyclist.Position.x)
                return !gate.Data.IsValid();
        return false;
    }

    /// <summary>A scene distance as a distance of the stage, in kilometres (or miles, see Helpers).</summary>
    public float SceneDistanceInKmOrMiles(float sceneDistance)
    {
        return Helpers.KilometersInMilesIfNecessary(sceneDistance / LengthInSceneValue * EtapeData.DistanceKM);
    }

    /// <summary>
    /// A rider's velocity as a speed on the stage, in km/h (or mph): riders move half their velocity
    /// in scene units a second, and a second of race stands for TimeFakingMultiplicator seconds.
    /// </summary>
    public float SceneVelocityInKmOrMiles(float sceneVelocity)
    {
        return SceneDistanceInKmOrMiles(sceneVelocity / 2f) * 3600f / EtapeData.TimeFakingMultiplicator;
    }
}

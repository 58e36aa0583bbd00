using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stage's road on the Gameplay scene, built by MapBuilder from the stage's TMX map: road tiles and
/// heights, lanes, gates and messages, and the parents of the scenery.
/// </summary>
public class Map : MonoBehaviour
{
    private const string ISSUE = "Race a stage (TourMap and Gameplay scenes): map, riders, groups, gates and points, player controls, end ranking, back to the Tour";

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

    public void SetLenghtInTiles(int length) { throw new NotImplementedException(ISSUE); }
    public void SetRoadTileTypes(string[] tmxValues) { throw new NotImplementedException(ISSUE); }
    public void AddRoadHeight(float pixelHeight) { throw new NotImplementedException(ISSUE); }
    public float GetRoadTileHeight(int tile) { throw new NotImplementedException(ISSUE); }
    public void AddRoadElement(int tile, GameObject element) { throw new NotImplementedException(ISSUE); }
    public void AddRandomSecondPlaneElements(int tile, GameObject element) { throw new NotImplementedException(ISSUE); }
    public void AddRandomLeftSideElements(int tile, GameObject element) { throw new NotImplementedException(ISSUE); }
    public void AddRandomOnRoadElements(int tile, GameObject element) { throw new NotImplementedException(ISSUE); }
    public void AddRandomRightSideElements(int tile, GameObject element) { throw new NotImplementedException(ISSUE); }
    public void AddRandomFirstPlaneElements(int tile, GameObject element) { throw new NotImplementedException(ISSUE); }
    public void RemoveRandomElement(int tile) { throw new NotImplementedException(ISSUE); }
    public void AddGate(Gate gate) { throw new NotImplementedException(ISSUE); }
    public void ResetGates() { throw new NotImplementedException(ISSUE); }
    public void SetFirstPlaneParentOffsetY(float y) { throw new NotImplementedException(ISSUE); }
    public void SetBackgroundParentOffsetY(float y) { throw new NotImplementedException(ISSUE); }
    public void SetBackgroundSkyParentOffsetY(float y) { throw new NotImplementedException(ISSUE); }

    public int GetRoadTile(float x) { throw new NotImplementedException(ISSUE); }
    public MapRoadType GetRoadType(int tile) { throw new NotImplementedException(ISSUE); }
    public MapRoadType GetAverageRoadType(int tile) { throw new NotImplementedException(ISSUE); }
    public float GetRoadHeight(float x) { throw new NotImplementedException(ISSUE); }
    public float GetRoadTilt(float x) { throw new NotImplementedException(ISSUE); }
    public float GetLaneOffsetPosition(int lane) { throw new NotImplementedException(ISSUE); }
    public float GetTileDistance(int tile) { throw new NotImplementedException(ISSUE); }
    public EtapeGateData GetGate(int tile) { throw new NotImplementedException(ISSUE); }
    public EtapeMessageData GetMessage(int tile) { throw new NotImplementedException(ISSUE); }
    public Gate GetNextValidGreenGate(float x) { throw new NotImplementedException(ISSUE); }
    public Gate GetNextValidPolkaGate(float x) { throw new NotImplementedException(ISSUE); }
    public bool HasInvalidGateAhead(CyclistNPC cyclist) { throw new NotImplementedException(ISSUE); }
    public float SceneDistanceInKmOrMiles(float sceneDistance) { throw new NotImplementedException(ISSUE); }
    public float SceneVelocityInKmOrMiles(float sceneVelocity) { throw new NotImplementedException(ISSUE); }
}

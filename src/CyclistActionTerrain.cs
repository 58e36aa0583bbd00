/// <summary>
/// Terrain rows of the cyclistLogic table; the same numbers as MapRoadType's road tiles.
/// </summary>
public enum CyclistActionTerrain
{
    FLAT = 0,
    ASCENDING_SOFT = 1,
    ASCENDING_HARD = 2,
    DESCENDING_SOFT = 3,
    DESCENDING_HARD = 4
}

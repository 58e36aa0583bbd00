/// <summary>
/// Terrain of a stage (etapes table column 15).
/// </summary>
public enum EtapeTerrainType
{
    LIGHT_TERRAIN = 0,
    KAROO = 1,
    HARD_TERRAIN = 2,
    VERY_HARD_TERRAIN = 3,
    TIME_TRIAL = 4
}

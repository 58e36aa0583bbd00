/// <summary>
/// Terrain of a stage (etapes table column 15); the AI's names are aliases of the loader's.
/// </summary>
public enum EtapeTerrainType
{
    LIGHT_TERRAIN = 0,
    PLAINS = LIGHT_TERRAIN,
    KAROO = 1,
    ACCIDENTAL = KAROO,
    HARD_TERRAIN = 2,
    FLAT_MOUNTAINS = HARD_TERRAIN,
    VERY_HARD_TERRAIN = 3,
    MOUNTAINS_DESCENTS = VERY_HARD_TERRAIN,
    TIME_TRIAL = 4
}

/// <summary>
/// Road tile types (0..4, in the order of MapRoadType_TMXMapping.tmxValues), gate numbers of a map's gate row (5..11), then the sprite pieces.
/// </summary>
public enum MapRoadType
{
    FLAT = 0,
    LIGHT_ASC = 1,
    HARD_ASC = 2,
    LIGHT_DESC = 3,
    HARD_DESC = 4,
    RESTOCK = 5,
    INTERMEDIATE_SPRINT = 6,
    POLKA_HC = 7,
    POLKA_1 = 8,
    POLKA_2 = 9,
    POLKA_3 = 10,
    POLKA_4 = 11,
    LIGHT_ASC_BEGIN,
    LIGHT_ASC_END,
    LIGHT_DESC_BEGIN,
    LIGHT_DESC_END,
    HARD_ASC_BEGIN,
    HARD_ASC_END,
    HARD_DESC_BEGIN,
    HARD_DESC_END,
    SPECIAL_FLAT_BRICKROAD,
    SPECIAL_FLAT_BRICKROAD_BEGINING,
    SPECIAL_FLAT_BRICKROAD_ENDING
}

/// <summary>
/// What a tour objective asks for.
/// </summary>
public enum PlayerObjectiveType
{
    WIN_YELLOW,
    WIN_POLKA,
    WIN_GREEN,
    WIN_WHITE,
    DEFEND_YELLOW,
    DEFEND_POLKA,
    DEFEND_GREEN,
    DEFEND_WHITE,
    WIN_ETAPE,
    CROSS_HC,
    CROSS_CAT1,
    WIN_TEAM
}

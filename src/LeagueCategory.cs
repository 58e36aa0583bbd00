/// <summary>
/// League of a team, an objective or the player's tour; ANY (and its aliases) is "no league yet".
/// </summary>
public enum LeagueCategory
{
    ANY = -1,
    NONE = ANY,
    UNKNOWN = ANY,
    INVALID = ANY,
    BRONZE = 0,
    SILVER = 1,
    GOLD = 2,
    EliteTour = 3
}

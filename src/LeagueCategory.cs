/// <summary>
/// League of a team, an objective or the player's tour; NONE is "no league yet" (an objective of any league).
/// </summary>
public enum LeagueCategory
{
    NONE = -1,
    BRONZE = 0,
    SILVER = 1,
    GOLD = 2,
    EliteTour = 3
}

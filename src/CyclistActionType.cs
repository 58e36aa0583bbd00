/// <summary>
/// A rider's actions; 1..7 are the columns of the cyclistLogic table.
/// </summary>
public enum CyclistActionType
{
    SLOW_PACE = 1,
    RIDE_ALONG = 2,
    FAST_PACE = 3,
    ATTACK = 4,
    TEAM_ATTACK = 5,
    TEAM_ATTACK_SUPPORT = 6,
    SPRINT = 7
}

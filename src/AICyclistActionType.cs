/// <summary>
/// Outputs of an objective's neural network, by index.
/// </summary>
public enum AICyclistActionType
{
    SLOW_DOWN,
    RIDE,
    RIDE_STRONG,
    ATTACK,
    SPRINT,
    REPOSITION_PELOTON_MIDDLE,
    REPOSITION_PELOTON_FRONT,
    REPOSITION_PELOTON_AHEAD,
    REGROUP
}

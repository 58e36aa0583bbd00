/// <summary>
/// Where a rider stands in its group, from the back to the front.
/// </summary>
public enum GroupPositioning
{
    UNKNOWN,
    BEHIND,
    MIDDLE,
    FRONT,
    AHEAD
}

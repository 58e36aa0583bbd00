/// <summary>
/// Kind of a group of riders on the road.
/// </summary>
public enum GroupType
{
    PELOTON,
    FOLLOWERS,
    ECHAPE
}

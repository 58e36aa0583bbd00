/// <summary>
/// Jersey a rider wears.
/// </summary>
public enum JerseyType
{
    UNKNOWN,
    TEAM,
    YELLOW,
    GREEN,
    POLKA,
    WHITE
}

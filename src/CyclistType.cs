/// <summary>
/// Speciality of a rider (cyclists table column 2).
/// </summary>
public enum CyclistType
{
    ROULEUR,
    SPRINTER,
    CLIMBER,
    BAROUDEUR,
    UNKNOWN
}

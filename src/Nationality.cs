/// <summary>
/// Nationality of a team, a rider or a stage's country; the number is also the flag sprite name.
/// </summary>
public enum Nationality
{
    FRANCE,
    BELGIUM,
    GREAT_BRITAIN,
    SPAIN
}

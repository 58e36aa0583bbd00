/// <summary>
/// Tour objective category.
/// </summary>
public enum PlayerObjectiveCategory
{
    PRIMARY,
    SECONDARY,
    BONUS
}

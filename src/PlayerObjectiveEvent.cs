/// <summary>
/// Event on which a tour objective is checked.
/// </summary>
public enum PlayerObjectiveEvent
{
    FINISH_ETAPE,
    FINISH_TOUR,
    CROSS_GATE
}

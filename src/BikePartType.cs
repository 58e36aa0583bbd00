/// <summary>
/// Upgradable bike parts, in the order of the upgrade panel's buttons.
/// </summary>
public enum BikePartType
{
    PEDAL,
    WHEEL,
    HANDLEBAR,
    FRAME,
    SHIFTER
}

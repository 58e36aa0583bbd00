/// <summary>
/// Steps of the bike upgrade panel.
/// </summary>
public enum BikesUpgradePanelState
{
    IDLE,
    WAITING_CONFIRMATION,
    WAITING_FULL_UPGRADE,
    WAITING_REAL_PURCHASE,
    WAITING_REAL_PURCHASE_FULL_UPGRADE,
    ANIMATING_LINES,
    BLINKING_PANEL
}

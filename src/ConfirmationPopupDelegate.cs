/// <summary>
/// Receives the answer of a confirmation popup (ConfirmationPopup, BikesUpgradePopup).
/// </summary>
public interface ConfirmationPopupDelegate
{
    void popupDismissedWithConfirmation(bool confirmed);
}

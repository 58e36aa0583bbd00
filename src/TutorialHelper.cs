using UnityEngine;

/// <summary>
/// What the race tutorials share: their info box messages (as MenuController's tutorial shows them,
/// the box's button leading to GameplayUI.InfoBoxButtonClick), which action wheel buttons are on, and
/// where to put a rider so that it is almost on screen.
/// </summary>
public static class TutorialHelper
{
    /// <summary>
    /// The first extra value fills %d, %s and {0}; the second fills {1}. Spaces in both become hard
    /// spaces. With show false, the box is closed instead.
    /// </summary>
    public static void SetInfoBoxMessage(bool show, string messageLocId, string buttonLocId, string additionalData, string additionalData2)
    {
        InfoBox infoBox = GameplayUI.Instance.InfoBox;
        if (!show)
        {
            infoBox.Open(false);
            return;
        }
        additionalData = additionalData.Replace(' ', Globals.GENERIC_TEXT_HARD_SPACE);
        additionalData2 = additionalData2.Replace(' ', Globals.GENERIC_TEXT_HARD_SPACE);
        infoBox.AddInfoBoxText(InfoSpeechesPriority.IMPORTANT_INFO_MESSAGE, Localization.Localize("ID_TUTORIAL_INFO_BOX_TITLE"), Localization.Localize(messageLocId).Replace("%d", additionalData).Replace("%s", additionalData).Replace("{0}", additionalData).Replace("{1}", additionalData2), buttonLocId);
        infoBox.SetActionForButton(buttonLocId != null ? new System.Action(GameplayUI.Instance.InfoBoxButtonClick) : null);
    }

    /// <summary>
    /// Switches the action wheel's buttons on or off for a tutorial step (step is the caller's own
    /// count of the wheel's uses).
    /// </summary>
    public static void EnableActionWheel(int step, bool slowPace, bool rideAlong, bool fastPace, bool gel, bool water, bool attack, bool teamAttack, bool sprint)
    {
        Actionwheel wheel = GameplayUI.Instance.ActionWheelUI;
        wheel.SlowPaceButton.isEnabled = slowPace;
        wheel.RideAlongButton.isEnabled = rideAlong;
        wheel.FastPaceButton.isEnabled = fastPace;
        wheel.GelButton.isEnabled = gel;
        wheel.WaterButton.isEnabled = water;
        wheel.AttackButton.isEnabled = attack;
        wheel.TeamAttackButton.isEnabled = teamAttack;
        wheel.SprintButton.isEnabled = sprint;
        wheel.GelButtonIcon.SetActive(gel);
        wheel.WaterButtonIcon.SetActive(water);
        wheel.AttackButtonIcon.SetActive(attack);
        wheel.TeamAttackButtonIcon.SetActive(teamAttack);
        wheel.SprintButtonIcon.SetActive(sprint);
    }

    /// <summary>
    /// An offset along the road that puts a rider just inside the edge of the screen: 40% of the
    /// camera's view ahead.
    /// </summary>
    public static Vector2 GetCloseAlmostOnScreenPosition()
    {
        return new Vector2(MapHelpers.GetCameraViewInSceneValue() * 0.4f, 0f);
    }
}

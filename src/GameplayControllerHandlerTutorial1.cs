using System;
using UnityEngine;

/// <summary>
/// Tutorial stage 1: the action wheel, slow pace and ride along.
/// </summary>
public class GameplayControllerHandlerTutorial1 : GameplayControllerHandlerGeneric
{
    private const string ISSUE = "Tutorial stages 1-4";

    public enum Tutorial1Steps
    {
        WAITING_FOR_USER_TAP_TO_OPEN_ACTION_WHEEL,
        WAITING_TO_CHOSE_ACTION_WHEEL_ACTION,
        WAITING_TO_OPEN_ACTION_WHEEL_TO_SLOW_DOWN,
        WAITING_TO_CHOSE_SLOW_PACE_ACTION,
        WAITING_TO_OPEN_ACTION_WHEEL_TO_RIDE_ALONG,
        WAITING_TO_CHOSE_RIDE_ALONG_ACTION,
        NONE = 1000
    }

    public Tutorial1Steps Step = Tutorial1Steps.NONE;
    public Cyclist ControlledCyclist;

    public GameplayControllerHandlerTutorial1(GameplayController Adapter) : base(Adapter) { }

    public void JumpToNextTutorialStep() { throw new NotImplementedException(ISSUE); }
}

/*
 * Moves a cyclist toward the middle of the peloton. It uses FAST_PACE from positions ordered
 * before MIDDLE and SLOW_PACE from positions after it, and picks again every 2 seconds. On
 * reaching MIDDLE it hands over to the default state. Its callbacks do nothing, so a finished
 * action does not end this state.
 */
using UnityEngine;

public class CyclistRegroupState : CyclistState
{
    static float ACTION_UPDATE_INTERVAL = 2f;
    private float UpdateTimer;

    public CyclistRegroupState()
    {

    }

    /// <summary>
    /// Checks the action this state would choose first, based on where the peloton places the
    /// cyclist.
    /// </summary>
    public override bool IsStatePossible(Cyclist cyclistReference)
    {
        Group Peloton = GameplayController.Instance.Peloton;
        GroupPositioning position = Peloton.PositioningForCyclist(cyclistReference);

        if (position < GroupPositioning.MIDDLE)
        {
            return IsActionPossible(cyclistReference, CyclistActionType.FAST_PACE);
        }
        else
        {
            return IsActionPossible(cyclistReference, CyclistActionType.SLOW_PACE);
        }
    }

    public override void OnEnterState(Cyclist cyclistReference)
    {
        // Cyclist must be set before ChooseAction, because the Action setter reads it.
        this.Cyclist = cyclistReference;
        this.UpdateTimer = ACTION_UPDATE_INTERVAL;

        this.ChooseAction();
    }

    /// <summary>
    /// The requested action is ignored; the peloton position alone decides.
    /// </summary>
    public override void OnEnterState(Cyclist cyclistReference, CyclistActionType action)
    {
        this.OnEnterState(cyclistReference);
    }

    public override void UpdateState()
    {
        base.UpdateState();

        UpdateTimer -= this.Cyclist.TimeAccumulator;

        if (UpdateTimer <= 0)
        {
            // Adding the interval keeps a steady 2-second cadence even when a frame overshoots.
            UpdateTimer += ACTION_UPDATE_INTERVAL;
            this.ChooseAction();
        }
    }


    void ChooseAction()
    {
        Group Peloton = GameplayController.Instance.Peloton;
        GroupPositioning position = Peloton.PositioningForCyclist(this.Cyclist);

        if (position == GroupPositioning.MIDDLE)
        {
            // Replacing the cyclist's state ends this state's control; the default state may be
            // null.
            this.Cyclist.State = CyclistState.GetDefaultState(this.Cyclist);
        }
        else if (position < GroupPositioning.MIDDLE)
        {
            this.Action = CyclistActionType.FAST_PACE;
        }
        else
        {
            this.Action = CyclistActionType.SLOW_PACE;
        }
    }

    /// <summary>
    /// Left empty so ACTION_FINISHED from the base UpdateState does not switch states; only
    /// ChooseAction leaves this state.
    /// </summary>
    public override void Callback(CallbackType type, object param)
    {
    }

    public override void OnExitState()
    {
    }
}

/*
 * Moves a cyclist within its group toward a requested position. It uses FAST_PACE while its
 * position is ordered before the target and SLOW_PACE while it is after, re-choosing every 2
 * seconds. On arrival it hands over to the default state. Finished actions do not end it, and
 * leaving it ends the current action.
 */
using UnityEngine;

public class CyclistRepositionInPelotonState : CyclistState
{
    static float ACTION_UPDATE_INTERVAL = 2f;
    private float UpdateTimer;

    GroupPositioning desiredPosition;

    public CyclistRepositionInPelotonState(GroupPositioning p)
    {
        desiredPosition = p;
    }

    public override bool IsStatePossible(Cyclist cyclistReference)
    {
        GroupPositioning position = cyclistReference.GetGroupPositioning();

        // Checks the pace action this state would start with, given the cyclist's current group
        // position.
        if (position < desiredPosition)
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

        ChooseAction();
    }

    /// <summary>
    /// The requested action is ignored; only the distance to desiredPosition matters.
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
        GroupPositioning position = this.Cyclist.GetGroupPositioning();

        if (position == desiredPosition)
        {
            Cyclist.State = CyclistState.GetDefaultState(Cyclist);
        }
        else if (position < desiredPosition)
        {
            this.Action = CyclistActionType.FAST_PACE;
        }
        else
        {
            this.Action = CyclistActionType.SLOW_PACE;
        }
    }

    /// <summary>
    /// Left empty so a finished pace action does not switch to the default state before the target
    /// is reached.
    /// </summary>
    public override void Callback(CallbackType type, object param)
    {
    }

    public override void OnExitState()
    {
        base.OnExitState();
    }

    /// <summary>
    /// True when the target is FRONT or AHEAD, so callers can treat the move as a lead-up to an
    /// attack.
    /// </summary>
    public override bool IsPreparingToAttack()
    {
        return desiredPosition == GroupPositioning.FRONT || desiredPosition == GroupPositioning.AHEAD;
    }
}

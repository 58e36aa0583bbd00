/*
 * Runs the SLOW_PACE action as a cyclist state, possible only while that action is. Entering
 * starts it through the base Action setter. It is also what GetAlwaysPossibleState returns without
 * checking, and all other behaviour comes from CyclistState.
 */
using UnityEngine;

public class CyclistSlowPaceState : CyclistState
{

    public CyclistSlowPaceState()
    {

    }

    public override bool IsStatePossible(Cyclist cyclistReference)
    {
        if(IsActionPossible(cyclistReference, CyclistActionType.SLOW_PACE))
        {
            return true;
        }
        return false;
    }

    public override void OnEnterState(Cyclist cyclistReference)
    {
        base.OnEnterState(cyclistReference, CyclistActionType.SLOW_PACE);
    }

    public override void UpdateState()
    {
        base.UpdateState();
    }

    public override void Callback(CallbackType type, object param)
    {
        base.Callback(type, param);
    }

    public override void OnExitState()
    {
        base.OnExitState();
    }
}

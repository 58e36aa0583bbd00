/*
 * Runs the RIDE_ALONG action as a cyclist state; it is also the state GetDefaultState returns. It
 * is possible only while that action is, and entering starts it through the base Action setter.
 * All other behaviour comes from CyclistState.
 */
using UnityEngine;

public class CyclistRideAlongState : CyclistState
{

    public CyclistRideAlongState()
    {

    }

    public override bool IsStatePossible(Cyclist cyclistReference)
    {
        if(IsActionPossible(cyclistReference, CyclistActionType.RIDE_ALONG))
        {
            return true;
        }
        return false;
    }

    public override void OnEnterState(Cyclist cyclistReference)
    {
        base.OnEnterState(cyclistReference, CyclistActionType.RIDE_ALONG);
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

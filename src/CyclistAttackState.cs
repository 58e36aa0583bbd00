/*
 * Runs the ATTACK action as a cyclist state, possible only while that action is. Entering goes
 * through the base Action setter. All other behaviour comes from CyclistState, so the cyclist
 * returns to its default state when the attack finishes or stops being possible.
 */
using UnityEngine;

public class CyclistAttackState : CyclistState
{

    public CyclistAttackState()
    {

    }

    public override bool IsStatePossible(Cyclist cyclistReference)
    {
        if(IsActionPossible(cyclistReference, CyclistActionType.ATTACK))
        {
            return true;
        }
        return false;
    }

    public override void OnEnterState(Cyclist cyclistReference)
    {
        base.OnEnterState(cyclistReference, CyclistActionType.ATTACK);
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

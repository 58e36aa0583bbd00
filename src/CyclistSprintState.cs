/*
 * Runs the SPRINT action as a cyclist state. In a time trial or the Tutorial2 handler it is always
 * possible and its update is skipped, so the action is neither ticked nor ended from here. In that
 * case the player leaves it when the QTE goes inactive.
 */
using UnityEngine;

public class CyclistSprintState : CyclistState
{

    public CyclistSprintState()
    {

    }

    public override bool IsStatePossible(Cyclist cyclistReference)
    {
        // Time trial and Tutorial2 bypass the action's own possibility check.
        if (IsActionPossible(cyclistReference, CyclistActionType.SPRINT) || GameplayController.Instance.IsTimeTrial || (GameplayController.Instance.IsTutorial && GameplayController.Instance.GetAdaptee() is GameplayControllerHandlerTutorial2))
        {
            return true;
        }
        return false;
    }

    public override void OnEnterState(Cyclist cyclistReference)
    {
        base.OnEnterState(cyclistReference, CyclistActionType.SPRINT);
    }

    public override void UpdateState()
    {
        // Skipping the base update also stops the action timers and the ACTION_FINISHED callback.
        if (GameplayController.Instance.IsTimeTrial || (GameplayController.Instance.IsTutorial && GameplayController.Instance.GetAdaptee() is GameplayControllerHandlerTutorial2))
        {
            return;
        }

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

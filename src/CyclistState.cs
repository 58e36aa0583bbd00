/*
 * Base of the cyclist's action states, each of which holds one current action of the cyclist.
 * Setting Action ends the old action, starts the new one and, outside tutorials other than
 * Tutorial4, puts the related offensive actions on cooldown. UpdateState ticks all of the
 * cyclist's actions and calls Callback when the current one finishes or stops being possible. The
 * default Callback then swaps in the ride-along default state. Static factories build states only
 * when they are possible.
 */
using UnityEngine;

public abstract class CyclistState
{
    protected Cyclist Cyclist;

    private CyclistActionType _action = CyclistActionType.RIDE_ALONG;
    public CyclistActionType Action
    {
        get { return _action; }
        set
        {
            // An impossible action is ignored without error, so the previous action keeps running.
            if (IsActionPossible(this.Cyclist, value))
            {
                // The old action is ended before the new one starts; when both are the same type,
                // this restarts it with fresh timers.
                this.Cyclist.PossibleActions[(int)_action].EndAction();

                _action = value;

                this.Cyclist.PossibleActions[(int)_action].StartAction();

                if(!GameplayController.Instance.IsTutorial || (GameplayController.Instance.IsTutorial && GameplayController.Instance.GetAdaptee() is GameplayControllerHandlerTutorial4))
                {
                    if (_action == CyclistActionType.TEAM_ATTACK)
                    {
                        // The counter is incremented after StartAction, so this team attack's own
                        // cooldown used the count before it.
                        this.Cyclist.TeamAttackCounter++;

                        // The support action's run time plus cooldown delays support.
                        CyclistActionData data = Singleton<GameDataManager>.Instance.ActionDataArray[(int)CyclistActionType.TEAM_ATTACK_SUPPORT];

                        Cyclist.PossibleActions[(int)CyclistActionType.TEAM_ATTACK_SUPPORT].CorrelatedActionStarted(
                            data.GetActionTime(Cyclist.GetCurrentAverageRoadType(), Cyclist.data) + 
                            data.GetActionCooldownTime(Cyclist.GetCurrentAverageRoadType(), Cyclist.data));
                    }

                    // Starting an offensive action puts the other two on cooldown too.
                    if(_action == CyclistActionType.ATTACK)
                    {
                        this.Cyclist.PossibleActions[(int)CyclistActionType.TEAM_ATTACK].CorrelatedActionStarted();
                        this.Cyclist.PossibleActions[(int)CyclistActionType.SPRINT].CorrelatedActionStarted();
                    }

                    if (_action == CyclistActionType.TEAM_ATTACK)
                    {
                        this.Cyclist.PossibleActions[(int)CyclistActionType.ATTACK].CorrelatedActionStarted();
                        this.Cyclist.PossibleActions[(int)CyclistActionType.SPRINT].CorrelatedActionStarted();
                    }

                    if (_action == CyclistActionType.SPRINT)
                    {
                        this.Cyclist.PossibleActions[(int)CyclistActionType.TEAM_ATTACK].CorrelatedActionStarted();
                        this.Cyclist.PossibleActions[(int)CyclistActionType.ATTACK].CorrelatedActionStarted();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Indexes PossibleActions by the enum value, so the array must hold an entry for every action
    /// type checked.
    /// </summary>
    public static bool IsActionPossible(Cyclist cyclistReference, CyclistActionType action)
    {
        return cyclistReference.PossibleActions[(int)action].IsPossible();
    }

    protected CyclistState(){}

    public abstract bool IsStatePossible(Cyclist cyclistReference);

    /*
     * Methods
     */
    public virtual void OnEnterState(Cyclist cyclistReference)
    {
        OnEnterState(cyclistReference, CyclistActionType.RIDE_ALONG);
    }

    public virtual void OnEnterState(Cyclist cyclistReference, CyclistActionType action)
    {
        this.Cyclist = cyclistReference;
        Action = action;
    }

    /*
     * Event triggers on a state
     */

    public virtual void UpdateState()
    {
        // Every action is ticked so all cooldowns run, but only the current one can end the state.
        for (int i = 0; i < this.Cyclist.PossibleActions.Length; ++i)
        {
            var action = this.Cyclist.PossibleActions[i];

            if (action == null)
                continue;

            action.Update();

            if (action.Action == this.Action)
            {
                if (action.IsFinished() || !action.IsStillPossible())
                {
                    this.Callback(CallbackType.ACTION_FINISHED, this.Action);
                }
            }
        }
    }

    public virtual void Callback (CallbackType type, object param)
	{
		switch(type)
		{
		case CallbackType.ACTION_FINISHED:
			// The default state may be null when ride-along is not possible.
			this.Cyclist.State = GetDefaultState(this.Cyclist);
			break;
		}
	}

    public virtual void OnExitState()
    {
        this.Cyclist.PossibleActions[(int)Action].EndAction();
    }

    public virtual bool IsPreparingToAttack ()
    {
        return false;
    }

    /*
     * Factory methods for States
     */

    public static CyclistState GetFastPaceIfPossible(Cyclist cyclistReference)
    {
        CyclistState state = new CyclistFastPaceState();

        if (state.IsStatePossible(cyclistReference))
        {
            return state;
        }

        return null;
    }

    /// <summary>
    /// Returns a ride-along state only if ride-along is possible, otherwise null, so callers may
    /// assign null to the cyclist's State.
    /// </summary>
    public static CyclistState GetDefaultState(Cyclist cyclistReference)
    {
        CyclistState state = new CyclistRideAlongState();

        if (state.IsStatePossible(cyclistReference))
        {
            return state;
        }

        return null;
    }

    /// <summary>
    /// Returns slow pace without checking whether its action is possible.
    /// </summary>
    public static CyclistState GetAlwaysPossibleState(Cyclist cyclistReference)
    {
        return new CyclistSlowPaceState();
    }
}

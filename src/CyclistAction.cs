/*
 * Tracks one action of one cyclist through its run timer and its cooldown timer, both counted down
 * in game time scaled by fast-forward. CyclistState's Action setter calls StartAction and
 * EndAction and drives Update each frame. IsPossible decides whether the action may start, and
 * IsStillPossible whether a running one may go on. Both cache their answer and recompute it at
 * most about once a second. Action durations and limits are read from GameDataManager's
 * ActionDataArray, indexed by the action type.
 */
using UnityEngine;

public class CyclistAction
{
    public Cyclist Cyclist;
    private bool isNPCCyclist;

    public CyclistActionType Action;

    /// <summary>
    /// Seconds until the next once-per-second check in Update that may end this action.
    /// </summary>
    float actionLimitsUpdateTimer;

    /// <summary>
    /// Remaining run time in seconds; at zero or below the action counts as finished.
    /// </summary>
    float actionTimer;
    float actionCooldownTimer;

    /// <summary>
    /// Last answers of IsPossible and IsStillPossible, reused until their timers reach zero.
    /// </summary>
    bool IsPossibleCache = true;
    bool IsStillPossibleCache = true;

    /// <summary>
    /// Random start values between 0 and 2 spread the first recompute of different instances over
    /// different frames.
    /// </summary>
    float IsPossibleCacheTimer = UnityEngine.Random.Range(0f, 2f);
    float IsStillPossibleCacheTimer = UnityEngine.Random.Range(0f, 2f);

    /// <summary>
    /// Full run and cooldown lengths of the last start, used as denominators for the percentage
    /// properties; they start at 1 so a division before any start does not divide by zero.
    /// </summary>
    public float CurrentActionTime = 1;
    public float CurrentActionCooldownTime = 1;

    public CyclistAction(CyclistActionType action, Cyclist cyclist)
    {
        this.Action = action;
        this.actionTimer = 0;
        this.actionCooldownTimer = 0;

        this.Cyclist = cyclist;
        this.isNPCCyclist = cyclist is CyclistNPC;
    }

    public float ActionTime
    {
        get { return actionTimer; }
    }

    public float CooldownTime
    {
        get { return actionCooldownTimer; }
    }

    /// <summary>
    /// Share of the run still left, since actionTimer counts down: with a 10 s run and 6 s left
    /// this is 0.6.
    /// </summary>
    public float ActionTimePercentage
    {
        get { return (actionTimer / CurrentActionTime); }
    }

    public float ActionCooldownTimePercentage
    {
        get { return (actionCooldownTimer / CurrentActionCooldownTime); }
    }

    public void Update()
    {
        // Every timer runs on the same scaled delta, so at double fast-forward one real second
        // takes two seconds off each.
        float secondsSinceLastUpdate = Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();

        actionTimer -= secondsSinceLastUpdate;
        actionCooldownTimer -= secondsSinceLastUpdate;
        actionLimitsUpdateTimer -= secondsSinceLastUpdate;
        IsPossibleCacheTimer -= secondsSinceLastUpdate;
        IsStillPossibleCacheTimer -= secondsSinceLastUpdate;

        /*
         * When the a NPC starts an action, he may have a scenery for which the action becomes invalid
         * after some time, so a validation for every action started is necessary. Every 1 second the
         * IsStillPossible method is invoked and whatever action that has became invalid is cancelled.
         */
        if (actionLimitsUpdateTimer <= 0)
        {
            if (!this.IsStillPossible())
            {
                this.EndAction();
            }

            // A sprint is always cut short on a HARD_ASC road, even when IsStillPossible holds.
            if (this.Action == CyclistActionType.SPRINT && this.Cyclist.GetCurrentRoadType() == MapRoadType.HARD_ASC)
            {
                this.EndAction ();
            }

            // Reset to 1 rather than incremented, so any overshoot below zero is dropped.
            actionLimitsUpdateTimer = 1;
        }
    }

    public void StartAction()
    {
        // Run time depends on the average road type and the cyclist's data. The cooldown is set
        // right after it, from the same inputs.
        this.actionTimer = Singleton<GameDataManager>.Instance.ActionDataArray[(int)this.Action].GetActionTime(this.Cyclist.GetCurrentAverageRoadType(), this.Cyclist.data);
        SetupCooldownTimer();

        // In the Tutorial2 handler an attack runs for a fixed 5 seconds instead.
        if (GameplayController.Instance.IsTutorial && GameplayController.Instance.GetAdaptee() is GameplayControllerHandlerTutorial2 && Action == CyclistActionType.ATTACK)
        {
            actionTimer = 5;
        }

        CurrentActionTime = actionTimer;
        CurrentActionCooldownTime = actionCooldownTimer;
    }

    /// <summary>
    /// Any positive cooldownTime is used as given. The default -1, and also 0, fall through to the
    /// computed cooldown.
    /// </summary>
    void SetupCooldownTimer(float cooldownTime = -1)
    {
        if (cooldownTime > 0)
        {
            actionCooldownTimer = cooldownTime;
        }
        else
        {
            this.actionCooldownTimer = Singleton<GameDataManager>.Instance.ActionDataArray[(int)this.Action].GetActionCooldownTime(this.Cyclist.GetCurrentAverageRoadType(), this.Cyclist.data);

            // For all actions but the pace, ride-along and team-support ones, the cooldown also
            // covers the run time, so it can only expire after the run has ended.
            if (Action != CyclistActionType.SLOW_PACE && Action != CyclistActionType.RIDE_ALONG && Action != CyclistActionType.FAST_PACE && Action != CyclistActionType.TEAM_ATTACK_SUPPORT)
            {
                actionCooldownTimer += Singleton<GameDataManager>.Instance.ActionDataArray[(int)this.Action].GetActionTime(this.Cyclist.GetCurrentAverageRoadType(), this.Cyclist.data);
            }

            if (Action == CyclistActionType.TEAM_ATTACK)
            {
                // Each earlier team attack adds 5 s. The state's setter starts the action before
                // it increments TeamAttackCounter, so the first team attack adds 0 and the second
                // adds 5.
                actionCooldownTimer += 5 * Cyclist.TeamAttackCounter;
            }
        }
    }

    /// <summary>
    /// Puts this action on cooldown because a related action started. It leaves the run timer alone
    /// and only refreshes the cooldown denominator.
    /// </summary>
    public void CorrelatedActionStarted(float cooldownTime = -1)
    {
        SetupCooldownTimer(cooldownTime);
        CurrentActionCooldownTime = actionCooldownTimer;
    }

    public void EndAction()
    {
        this.actionTimer = 0;
    }

    public bool IsFinished()
    {
        if (this.actionTimer <= 0)
            return true;
        return false;
    }

    /// <summary>
    /// The action may start when it is not an offensive action already running, has no cooldown
    /// left, is below the data's maximum heartbeat and, for an NPC doing an offensive or FAST_PACE
    /// action, has no invalid gate ahead. Tutorials other than Tutorial4 allow it anyway.
    /// </summary>
    public bool IsPossible()
    {
        if (IsPossibleCacheTimer <= 0)
        {
            IsPossibleCacheTimer = 1;

            GameplayController gameplayController = GameplayController.Instance;
            CyclistActionData actionData = Singleton<GameDataManager>.Instance.ActionDataArray[(int)this.Action];
            bool isCooldownBlocking = this.actionCooldownTimer > 0;
            bool isHeartbeatBlocking = actionData.GetMaximumHeartbeat() <= this.Cyclist.Heartbeat;
            // The invalid-gate check applies only to NPCs; for a player this is always false.
            bool isBlockedByInvalidGate = (CyclistAction.IsOffensive(Action) || Action == CyclistActionType.FAST_PACE) && (this.Cyclist is CyclistNPC ? GameplayController.Instance.Map.HasInvalidGateAhead((CyclistNPC)this.Cyclist) : false);

            if ((!(this.actionTimer > 0) || !CyclistAction.IsOffensive(this.Action)) && !isCooldownBlocking && !isHeartbeatBlocking && !isBlockedByInvalidGate)
            {
                IsPossibleCache = true;
            }
            else if (gameplayController.IsTutorial && !(gameplayController.GetAdaptee() is GameplayControllerHandlerTutorial4))
            {
                IsPossibleCache = true;
            }
            else
            {
                IsPossibleCache = false;
            }
        }

        return IsPossibleCache;
    }

    /// <summary>
    /// The action may go on when any one of the branches below holds, checked in order. Only when
    /// none holds, and the game is not in a tutorial other than Tutorial4, does it become false.
    /// </summary>
    public bool IsStillPossible()
    {
        if (IsStillPossibleCacheTimer <= 0)
        {
            IsStillPossibleCacheTimer = 1;

            CyclistActionData actionData = Singleton<GameDataManager>.Instance.ActionDataArray[(int)this.Action];

            // A player's sprint at or above maximum heartbeat still goes on while the QTE has
            // circled its full state fewer than 2 times.
            if (actionData.GetMaximumHeartbeat() <= this.Cyclist.Heartbeat && !isNPCCyclist && Action == CyclistActionType.SPRINT && (this.Cyclist as CyclistPlayer).QTE.FullStateCircledCounter < 2)
            {
                IsStillPossibleCache = true;
            }
            else if (actionData.GetMaximumHeartbeat() > this.Cyclist.Heartbeat)
            {
                IsStillPossibleCache = true;
            }
            else if (CyclistAction.IsOffensive(Action) && isNPCCyclist && ActionTimePercentage > 0.5f)
            {
                IsStillPossibleCache = true;
            }
            else if ((Action == CyclistActionType.SPRINT || Action == CyclistActionType.ATTACK) && this.Cyclist.GetCurrentTile() + 25 > GameplayController.Instance.Map.LengthInTiles)
            {
                IsStillPossibleCache = true;
            }
            else if ((Action == CyclistActionType.SPRINT || Action == CyclistActionType.ATTACK) &&
                     GameplayController.Instance.Map.GreenGates != null && GameplayController.Instance.Map.GreenGates.Count > 0 &&
                     this.Cyclist.GetCurrentTile() + 25 > GameplayController.Instance.Map.GreenGates[0].Data.TilePosition && this.Cyclist.GetCurrentTile() <= GameplayController.Instance.Map.GreenGates[0].Data.TilePosition)
            {
                IsStillPossibleCache = true;
            }
            else if ( GameplayController.Instance.IsTutorial && !(GameplayController.Instance.GetAdaptee() is GameplayControllerHandlerTutorial4) )
            {
                if(Action == CyclistActionType.SPRINT)
                {
                    IsStillPossibleCache = true;
                }
                else if(actionTimer > 0)
                {
                    IsStillPossibleCache = true;
                }
            }
            else
            {
                IsStillPossibleCache = false;
            }
        }

        return IsStillPossibleCache;
    }

    /// <summary>
    /// Four action types count as offensive: SPRINT, ATTACK, TEAM_ATTACK and TEAM_ATTACK_SUPPORT.
    /// </summary>
    public static bool IsOffensive(CyclistActionType action)
    {
        return action == CyclistActionType.SPRINT || action == CyclistActionType.ATTACK || action == CyclistActionType.TEAM_ATTACK || action == CyclistActionType.TEAM_ATTACK_SUPPORT;
    }
}

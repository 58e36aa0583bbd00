/*
 * Makes an NPC cyclist pick attack or sprint at random, once per interval set by its reactiveness.
 */
using System;
using UnityEngine;

public class RandomCyclistStrategy : CyclistStrategy
{
    private float timerControl = 0;
    private float reactingTime;

    #region Constructors

    public RandomCyclistStrategy(CyclistNPC c)
        : base(c)
    {
        // Reactiveness 7 gives 3, then 2, so reactingTime ≈ 24.4 s. The interval ranges from 20 to
        // 40 s and is shorter for higher reactiveness.
        float reactiveness = Math.Min(10, Math.Max(1, 10 - c.data.Reactiveness)) - 1;
        this.reactingTime = (reactiveness / 9) * 20 + 20;
        this.timerControl = reactingTime;
    }

    #endregion

    #region Methods between Strategies

    public override void Update()
    {
        this.timerControl -= Time.deltaTime;

        if (this.timerControl < 0)
        {
            this.timerControl += this.reactingTime;
            this.TakeAction();
        }
    }

    public override void TakeAction()
    {
        // Range(1, 3) returns 1 or 2, giving even odds.
        if (UnityEngine.Random.Range(1, 3) < 2)
        {
            this.cyclist.State = new CyclistAttackState();
        }
        else
        {
            this.cyclist.State = new CyclistSprintState();
        }
    }

    #endregion
}

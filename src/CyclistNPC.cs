/*
 * Drives an NPC cyclist. Its strategy is picked again from AIManager on a timer set by its valor
 * and reactiveness. It drinks and eats on a 3-second check, and after it reaches a scoring gate it
 * may close that gate's points and send other NPCs aiming at it back to riding along. Timers are
 * counted from the base class's TimeAccumulator.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CyclistNPC : Cyclist
{
    public CyclistStrategy strategy;

    private float timerControl;
    private float revalidatingTime;

    private float DrinkAndEatTimer;

    public CyclistNPC()
    {

    }

    protected override void Start()
    {
        base.Start();

        int valorSkill = data.TeamData.Valor;

        // Maps valor to a revalidation interval from 20 to 120 s: valor 3 gives (7 - 1) * 200/18 +
        // 20 ≈ 86.7 s, and valor 9 or more gives 20 s.
        float timerRevalidationAttributeRelated = (Math.Min(10, Math.Max(1, 10 - valorSkill)) - 1) * (200 / 18f) + (20);

        revalidatingTime = timerRevalidationAttributeRelated;

        int reactiveness = data.Reactiveness;

        // Reactiveness maps the same way to 20 to 40 s between strategy checks: reactiveness 5
        // gives 4 * 40/18 + 20 ≈ 28.9 s.
        float timer = (Math.Min(10, Math.Max(1, 10 - reactiveness)) - 1) * (40 / 18f) + (20);        

        timerControl = timer;

        if (DeviceHelper.ShouldOptimizePerformance())
        {
            ShowAnimations(false);
        }
    }

    /// <summary>
    /// Uses one bottle, lowers the heartbeat by 50 with a floor of 60 (140 becomes 90, 95 becomes
    /// 60), and starts the drinking and request timers. With no bottles left it changes nothing and
    /// returns false.
    /// </summary>
    public override bool DrinkWater()
    {
        if (WaterBottleCount > 0)
        {
            WaterBottleCount--;

            WaterBottleDrinkingTimer = 5;

            Heartbeat = Mathf.Max(Heartbeat - 50, 60);

            WaterBottleRequestCooldownTimer = 30;

            return true;
        }

        return false;
    }

    public override void UpdateCyclist(bool fastUpdating)
    {
        if (!GameplayController.Instance.IsPaused())
        {
            base.UpdateCyclist(fastUpdating);

            UpdateNPCDrinkAndEat(fastUpdating);
        }
    }

    protected override void UpdateState(bool fastUpdating)
    {
        base.UpdateState(fastUpdating);

        // On expiry the interval is added rather than assigned, so any overshoot carries into the
        // next period. RevalidateStrategy replaces the strategy and calls its TakeAction.
        this.timerControl -= this.TimeAccumulator * GameplayController.Instance.GetFastForwardingSpeed();

        if (timerControl < 0)
        {
            timerControl += revalidatingTime;

            RevalidateStrategy();
        }

        if (this.strategy != null)
            this.strategy.Update();
    }

    public void RevalidateStrategy()
    {
        this.strategy = Singleton<AIManager>.Instance.GetStrategy(this);
        this.strategy.TakeAction();
    }

    private void UpdateNPCDrinkAndEat(bool fastUpdating)
    {
        // Skipped during fast updates, so drinking and eating happen only in normal frames.
        if(fastUpdating)
        {
            return;
        }

        DrinkAndEatTimer -= TimeAccumulator;

        if(DrinkAndEatTimer <= 0)
        {
            // Drinks above 110 bpm and eats a gel below 8000 virtual energy; both checks can fire
            // on the same tick.
            if(Heartbeat > 110)
            {
                DrinkWater();
            }

            if(VirtualEnergy < 8000f)
            {
                EatConsumableGel();
            }

            DrinkAndEatTimer = 3;
        }
    }

    public override int HandleGate(EtapeGateData gateData, float time, CyclistData overrideAssigmentCyclistData = null)
    {
        int rank = base.HandleGate(gateData, time, overrideAssigmentCyclistData);

        /*
         * Sprint seletivo de cada pontuacável.
         */
        if (gateData.Type == EtapeGateType.GATE_TYPE_INTERMEDIATE_SPRINT && !gateData.FlagNoMorePoints && this.aquiredGreenPoints == 0)
        {
            gateData.FlagNoMorePoints = true;

            List<Cyclist> cyclists = GameplayController.Instance.Cyclists;

            foreach (Cyclist cy in cyclists)
            {
                if (cy is CyclistNPC)
                {
                    CyclistNPC cyclistNpc = (CyclistNPC)cy;

                    if (cyclistNpc.strategy != null && cyclistNpc.strategy is AICyclistStrategy)
                    {
                        AICyclistStrategy str = (AICyclistStrategy)cyclistNpc.strategy;

                        if (str.Poi != null && str.Poi is Gate)
                        {
                            Gate gate = (Gate)str.Poi;

                            // Gate data is matched by reference, so only strategies aimed at this
                            // exact gate instance are cleared.
                            if (object.ReferenceEquals(gate.Data, gateData))
                            {
                                str.Poi = null;
                                cy.State = new CyclistRideAlongState();
                            }
                        }
                    }
                }
            }
        }


        // The same closing applies to climb gates of any category when this NPC took no polka
        // points there.
        if (!gateData.FlagNoMorePoints && (gateData.Type == EtapeGateType.GATE_TYPE_POLKA_1 || gateData.Type == EtapeGateType.GATE_TYPE_POLKA_2 || gateData.Type == EtapeGateType.GATE_TYPE_POLKA_3 || gateData.Type == EtapeGateType.GATE_TYPE_POLKA_4 || gateData.Type == EtapeGateType.GATE_TYPE_POLKA_HC)
            && this.aquiredPolkaPoints == 0)
        {
            gateData.FlagNoMorePoints = true;

            List<Cyclist> cyclists = GameplayController.Instance.Cyclists;

            foreach (Cyclist cy in cyclists)
            {
                if (cy is CyclistNPC)
                {
                    CyclistNPC cyclistNpc = (CyclistNPC)cy;

                    if (cyclistNpc.strategy != null && cyclistNpc.strategy is AICyclistStrategy)
                    {
                        AICyclistStrategy str = (AICyclistStrategy)cyclistNpc.strategy;

                        if (str.Poi != null && str.Poi is Gate)
                        {
                            Gate gate = (Gate)str.Poi;

                            if (object.ReferenceEquals(gate.Data, gateData))
                            {
                                str.Poi = null;
                                cy.State = new CyclistRideAlongState();
                            }
                        }
                    }
                }
            }
        }

        return rank;
    }
}

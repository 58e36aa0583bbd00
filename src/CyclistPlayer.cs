/*
 * Adds player-only behaviour to a cyclist: a QTE whose ending drops a sprint, challenge checks
 * every 2 seconds, a looping heartbeat sound for the camera's cyclist, summit sounds at climb
 * gates, and statistics of time spent in heartbeat and energy bands. All of these except the base
 * update and the heartbeat sound start run only while the game is unpaused.
 */
using UnityEngine;
using System;

public class CyclistPlayer : Cyclist
{
    public QTE QTE;

    float CheckChallengesTimer = 2;

    public int riderTimeIndex;
    public int riderTimeIndexEnergy;

    /// <summary>
    /// Seconds spent per heartbeat band (indexes 0 to 5) plus the total in index 6, and seconds
    /// spent per energy band (indexes 0 to 4).
    /// </summary>
    public float[] riderTimeOnDifferentHeartbeats = new float[7];
    public float[] riderTimeOnDifferentEnergy = new float[5];

    public bool isPlayingSummitSound1;
    public bool isPlayingSummitSound2;
    float sound1Timer = 4;
    float sound2Timer = 2;

    public bool isPlaying;

    public CyclistPlayer()
    {

    }

    protected override void Start()
    {
        base.Start();

        if (DeviceHelper.ShouldOptimizePerformance())
        {
            ShowAnimations(true);
        }
    }

    public override void UpdateCyclist(bool fastUpdating)
    {
        base.UpdateCyclist(fastUpdating);

        if (!GameplayController.Instance.IsPaused())
        {
            UpdateQTE();
            UpdateChallenges(fastUpdating);

            UpdateSounds();

            // The stop check runs here in the update and the start check in LateUpdate, so a
            // cyclist that stops meeting the conditions is silenced before any new start.
            StopHeartBeatSound();
            
            if (!Finished)
            {
                UpdateRiderHeartbeatTimes();
                UpdateRiderEnergyTimes();
            }
        }
    }

    public override void LateUpdate()
    {
        base.LateUpdate();

        if (!GameplayController.Instance.IsPaused())
        {
            PlayHeartbeatSound();
        }
    }

    void UpdateRiderHeartbeatTimes()
    {
        float hb = Heartbeat;

        // Higher heartbeat gives a lower index: 150 bpm falls in the 120 to 160 band, index 2, and
        // 180 or more gives 0.
        if (hb < 80)
        {
            riderTimeIndex = 5;
        }
        else if (hb < 100)
        {
            riderTimeIndex = 4;
        }
        else if (hb < 120)
        {
            riderTimeIndex = 3;
        }
        else if (hb < 160)
        {
            riderTimeIndex = 2;
        }
        else if (hb < 180)
        {
            riderTimeIndex = 1;
        }
        else
        {
            riderTimeIndex = 0;
        }

        // Game time scaled by fast-forward is added to the band and to the running total in index
        // 6.
        riderTimeOnDifferentHeartbeats[riderTimeIndex] += Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();
        riderTimeOnDifferentHeartbeats[6] += Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();
    }

    void UpdateRiderEnergyTimes()
    {
        float energy = VirtualEnergy;

        // Lower energy gives a higher index: 5000 is in the 4000 to 6000 band, index 2, and 8000
        // or more gives 0.
        if (energy < 2000f)
        {
            riderTimeIndexEnergy = 4;
        }
        else if (energy < 4000f)
        {
            riderTimeIndexEnergy = 3;
        }
        else if (energy < 6000f)
        {
            riderTimeIndexEnergy = 2;
        }
        else if (energy < 8000f)
        {
            riderTimeIndexEnergy = 1;
        }
        else
        {
            riderTimeIndexEnergy = 0;
        }

        riderTimeOnDifferentEnergy[riderTimeIndexEnergy] += Time.deltaTime * GameplayController.Instance.GetFastForwardingSpeed();
    }

    public override void Reset()
    {
        base.Reset();

        // A fresh QTE is made on every reset. Only in a time trial is its Reset called as well.
        this.QTE = new QTE(this);
        if (GameplayController.Instance.IsTimeTrial)
        {
            this.QTE.Reset();
        }
    }

    void UpdateQTE()
    {
        if (this.QTE == null)
            return;

        this.QTE.Update();

        // Ending the QTE ends a sprint: the player falls back to the default state, which may be
        // null.
        if (!QTE.IsActive && this.State is CyclistSprintState)
        {
            State = CyclistState.GetDefaultState(this);
        }
    }

    public float GetQTESpeedModifier()
    {
        return this.QTE.SpeedModifierBonus;
    }

    /*
     * Scenery interactions
     */

    public void HandleGateRelatedTourObjectives(EtapeGateType type, int rank)
    {
        Singleton<TourObjectivesManager>.Instance.VerifyObjectiveTrigger(PlayerObjectiveEvent.CROSS_GATE,
        data, -1, type, rank);
    }

    public void HandleGateRelatedChallenges(EtapeGateData gateData, int rank, int aquiredPolkaPoints)
    {
        if (!GameplayController.Instance.IsTutorial)
        {
            Singleton<ChallengeManager>.Instance.CheckChallengesRelatedToGate(this, gateData, rank, aquiredPolkaPoints);
        }
    }

    void UpdateChallenges(bool fastUpdating)
    {
        if (fastUpdating)
        {
            return;
        }

        // Unlike the statistics, this timer uses unscaled TimeAccumulator and is skipped in fast
        // updates.
        CheckChallengesTimer -= TimeAccumulator;
        if (CheckChallengesTimer <= 0)
        {
            CheckChallengesTimer = 2f;

            Singleton<ChallengeManager>.Instance.CheckChallengesRelatedToCyclist(this);
        }
    }

    void UpdateSounds()
    {
        // The summit flags block a replay of their sound until their timer runs out. The timers
        // use unscaled Time.deltaTime.
        if (isPlayingSummitSound2)
        {
            sound2Timer -= Time.deltaTime;
        }
        if (isPlayingSummitSound1)
        {
            sound1Timer -= Time.deltaTime;
        }

        if (sound1Timer <= 0)
        {
            isPlayingSummitSound1 = false;
            sound1Timer = 2f;
        }
        if (sound2Timer <= 0)
        {
            isPlayingSummitSound2 = false;
            sound2Timer = 4f;
        }
    }

    void PlayHeartbeatSound()
    {
        // Starts the looping heartbeat once, for the cyclist the camera follows, at 120 bpm or
        // more, and before the finish. isPlaying keeps it from being restarted every frame.
        if (!isPlaying && this == GameplayController.Instance.GameCamera.CameraFollowedCyclist && Heartbeat >= 120 && !Finished)
        {
            Singleton<SoundManager>.Instance.PlaySound("HEARTBEAT", true);
            isPlaying = true;
        }
    }

    void StopHeartBeatSound()
    {
        if (isPlaying)
        {
            if (this != GameplayController.Instance.GameCamera.CameraFollowedCyclist || Heartbeat < 120 || Finished)
            {
                Singleton<SoundManager>.Instance.StopSound("HEARTBEAT");
                isPlaying = false;
            }
        }
    }

    void CheckHeartbeatInOtherCyclists()
    {
        bool havePlay = false;
        foreach (CyclistPlayer cyc in GameplayController.Instance.PlayerCyclists)
        {
            if (cyc.isPlaying)
            {
                havePlay = true;
            }
        }

        if (havePlay)
            Singleton<SoundManager>.Instance.PlayMusic("HEARTBEAT", true, 0f);
    }

    public void PlaySoundForPassingSummit(EtapeGateData gateData, int aquiredPolkaPoints)
    {
        // Plays only when points were gained: category 2 to 4 climbs use SUMMIT, and category 1 or
        // HC climbs use SUMMIT_HC.
        if (aquiredPolkaPoints > 0)
        {
            if (!isPlayingSummitSound1 && (gateData.Type == EtapeGateType.GATE_TYPE_POLKA_4 || gateData.Type == EtapeGateType.GATE_TYPE_POLKA_3 || gateData.Type == EtapeGateType.GATE_TYPE_POLKA_2))
            {
                isPlayingSummitSound1 = true;
                Singleton<SoundManager>.Instance.PlaySound("SUMMIT", false);
            }
            else if (!isPlayingSummitSound2 && (gateData.Type == EtapeGateType.GATE_TYPE_POLKA_1 || gateData.Type == EtapeGateType.GATE_TYPE_POLKA_HC))
            {
                isPlayingSummitSound2 = true;
                Singleton<SoundManager>.Instance.PlaySound("SUMMIT_HC", false);
            }
        }
    }
}

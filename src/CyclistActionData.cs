/*
 * Tuning data for one cyclist action: per-road-type default consumption, heartbeat and
 * acceleration arrays, base action and cooldown times, and per-cyclist-type terrain bonuses.
 * GetActionTime and GetActionCooldownTime scale the base time by the rider's in-game stats and
 * energy and by the bike's stats. Riders on the player's team use the current bike and all others
 * use the basic bike. The base times and maximum heartbeat are private and stay zero until their
 * setters run.
 */
using System;



using UnityEngine;



public class CyclistActionData : ScriptableObject

{

    public CyclistActionType Type;

    /// <summary>
    /// Each array is sized to its enum's member count, so every road type or cyclist type indexes
    /// its own slot.
    /// </summary>
    public float[] EnergyDefaultConsumption = new float[Enum.GetValues(typeof(MapRoadType)).Length];

    public float[] HeartbeatDefaultChange = new float[Enum.GetValues(typeof(MapRoadType)).Length];

    public float[] AccelerationDefault = new float[Enum.GetValues(typeof(MapRoadType)).Length];

    private float ActionTime;

    private float ActionCooldownTime;

    private int MaximumHeartbeat;

    public float GroupBonusForBeingInPeleton;

    public float GroupBonusForBeingInEchapeOrFollowersOf3To5Riders;

    public float GroupBonusForBeingInEchapeOrFollowersOf1To2Riders;

    public float[] BonusesOrPenaltiesOnAverageFlatRoad = new float[Enum.GetValues(typeof(CyclistType)).Length];

    public float[] BonusesOrPenaltiesOnAverageDescendingRoad = new float[Enum.GetValues(typeof(CyclistType)).Length];

    public float[] BonusesOrPenaltiesOnAverageAscendingRoad = new float[Enum.GetValues(typeof(CyclistType)).Length];



    public void SetDefaultActionTime(float value)

    {

        ActionTime = value;

    } // SetDefaultActionTime



    public void SetDefaultActionCooldownTime(float value)

    {

        ActionCooldownTime = value;

    } // SetDefaultActionCooldownTime



    public void SetDefaultMaximumHeartbeat(int value)

    {

        MaximumHeartbeat = value;

    } // SetDefaultMaximumHeartbeat



    public float GetActionTime(MapRoadType averageRoadType, CyclistData cyclistData)

    {

        // Pace actions keep the fixed time, with no stat scaling.
        if (Type == CyclistActionType.SLOW_PACE || Type == CyclistActionType.RIDE_ALONG || Type == CyclistActionType.FAST_PACE)
            return ActionTime;

        var actionStandardTime = ActionTime; // start with standard time
        // Example of the stat term: cardio 10, strength 8 and virtual energy 10000 give an energy
        // term of 10, so (28 / 100 - 0.15) = 0.13 and 13% of the base is added; a sum below 15
        // shortens the time.
        actionStandardTime += ActionTime * ((cyclistData.CardioParamIngame + cyclistData.StrengthParamIngame + GameplayController.Instance.GetCyclistById(cyclistData.CyclistId).VirtualEnergy * 10f / 10000.0f) / 100.0f - 0.15f); // add a variation depending on the cyclist cardio, strength and virtual energy

        // Example: bike cardio at half its maximum and strength at its maximum give (0.5 + 1) / 2
        // = 0.75, so 7.5% of the base is added.
        actionStandardTime += ActionTime * 0.1f * ((cyclistData.TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId ? Singleton<GameDataManager>.Instance.Bike.Cardio : Singleton<GameDataManager>.Instance.Bike.BasicBikeCardio) / (float)Singleton<GameDataManager>.Instance.Bike.MAX_CARDIO + (cyclistData.TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId ? Singleton<GameDataManager>.Instance.Bike.Strenght : Singleton<GameDataManager>.Instance.Bike.BasicBikeStrenght) / (float)Singleton<GameDataManager>.Instance.Bike.MAX_STRENGHT) / 2f; // add up to 10% depending on the average of the team bike cardio and strenght compared to their maximums

        return actionStandardTime;

    } // GetActionTime



    public float GetActionCooldownTime(MapRoadType averageRoadType, CyclistData cyclistData)

    {

        // Same fixed-time exception for pace actions as in GetActionTime.
        if (Type == CyclistActionType.SLOW_PACE || Type == CyclistActionType.RIDE_ALONG || Type == CyclistActionType.FAST_PACE)
            return ActionCooldownTime;

        var actionStandardCooldownTime = ActionCooldownTime; // start with standard time
        // Same shape as the action-time stat term, but subtracted and using stamina instead of
        // strength, so higher stats shorten the cooldown; a stat sum below 15 lengthens it.
        actionStandardCooldownTime -= ActionCooldownTime * ((cyclistData.CardioParamIngame + cyclistData.StaminaParamIngame + GameplayController.Instance.GetCyclistById(cyclistData.CyclistId).VirtualEnergy * 10f / 10000.0f) / 100.0f - 0.15f); // takes away a variation depending on the cyclist cardio, stamina and virtual energy

        // Riders on the player's team use the current bike's cardio and stamina, all others the
        // basic bike's, each divided by the MAX_ values of the same bike data.
        actionStandardCooldownTime -= ActionCooldownTime * 0.1f * ((cyclistData.TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId ? Singleton<GameDataManager>.Instance.Bike.Cardio : Singleton<GameDataManager>.Instance.Bike.BasicBikeCardio) / (float)Singleton<GameDataManager>.Instance.Bike.MAX_CARDIO + (cyclistData.TeamId == Singleton<GameDataManager>.Instance.Player.Team.TeamId ? Singleton<GameDataManager>.Instance.Bike.Stamina : Singleton<GameDataManager>.Instance.Bike.BasicBikeStamina) / (float)Singleton<GameDataManager>.Instance.Bike.MAX_STAMINA) / 2f; // takes away up to 10% depending on the average of the team bike cardio and stamina compared to their maximums

        return actionStandardCooldownTime;

    } // GetActionCooldownTime



    public int GetMaximumHeartbeat()

    {

        return MaximumHeartbeat;

    } // GetMaximumHeartbeat



    /// <summary>
    /// Picks the bonus array by road type and indexes it by cyclist type; road types other than
    /// flat and the light or hard ascents and descents give 0.
    /// </summary>
    public float GetTerrainAndCyclistSpecialityBonus(MapRoadType averageRoadType, CyclistType cyclistType)

    {

        float bonus = 0f;

        if (averageRoadType == MapRoadType.FLAT)
            bonus = BonusesOrPenaltiesOnAverageFlatRoad[(int)cyclistType];

        else if (averageRoadType == MapRoadType.LIGHT_ASC || averageRoadType == MapRoadType.HARD_ASC)

            bonus = BonusesOrPenaltiesOnAverageAscendingRoad[(int)cyclistType];



        else if (averageRoadType == MapRoadType.LIGHT_DESC || averageRoadType == MapRoadType.HARD_DESC)

            bonus = BonusesOrPenaltiesOnAverageDescendingRoad[(int)cyclistType];

        return bonus;

    } // GetTerrainAndCyclistSpecialityBonus



    /// <summary>
    /// PELOTON groups get their own bonus, and FOLLOWERS or ECHAPE groups get the 3-to-5 or the
    /// 2-or-fewer rider bonus. A null group, a larger FOLLOWERS or ECHAPE group, or any other type
    /// gets 0.
    /// </summary>
    public float GetGroupBonus(Group group)

    {

        if (group != null)
        {

            if (group.Type == GroupType.PELOTON)

                return GroupBonusForBeingInPeleton;



            if ((group.Type == GroupType.FOLLOWERS || group.Type == GroupType.ECHAPE) && group.CyclistsCount <= 5 &&

                group.CyclistsCount >= 3)

                return GroupBonusForBeingInEchapeOrFollowersOf3To5Riders;



            if ((group.Type == GroupType.FOLLOWERS || group.Type == GroupType.ECHAPE) && group.CyclistsCount <= 2)

                return GroupBonusForBeingInEchapeOrFollowersOf1To2Riders;

        }

        return 0f;

    }

}

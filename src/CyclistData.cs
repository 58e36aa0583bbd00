/*
 * Profile and tour progress of one cyclist: identity, team, jerseys, points, base stats and
 * energy. The ...ParamIngame properties scale each base stat by energy out of 10000. During a race
 * that is not a time trial they read the live VirtualEnergy from GameplayController, and otherwise
 * the stored Energy. LoadFromJson and SaveToJson persist only the tour-progress fields, as string
 * values. SaveToJson(true) and Reset both give the start-of-tour defaults.
 */
using System;

using System.Collections;


using UnityEngine;





public class CyclistData : ScriptableObject

{

    public int CyclistId;

    public string FullName;

    public string ShortName;

    public CyclistType Type;

    public int TeamId;

    public bool IsLeader;



    public int Age;

    public int Height;

    public int Weight;



    /// <summary>
    /// Energy out of 10000; at 10000 the in-game stats equal the base stats.
    /// </summary>
    public float Energy = 10000.0f;

    public JerseyType JerseyType;

    public bool IsYellowJersey;

    public bool IsPolkaJersey;

    public bool IsGreenJersey;

    public bool IsWhiteJersey;



    public Nationality Nationality;



    public int StaminaParam;

    public int SpeedParam;

    public int CardioParam;

    public int StrengthParam;



#region Computed params

    public int StaminaParamIngame

    {

        get

        {

            // The null check lets the property work outside a race; in a time trial the stored
            // Energy is used even when a controller exists.
            if (GameplayController.Instance != null && !GameplayController.Instance.IsTimeTrial)

                return Mathf.CeilToInt(StaminaParam * GameplayController.Instance.GetCyclistById(CyclistId).VirtualEnergy / 10000.0f);



            // Rounds up: StaminaParam 7 at Energy 5000 gives 3.5 and then 4, so any positive
            // energy keeps a positive stat at 1 or more.
            return Mathf.CeilToInt(StaminaParam * Energy / 10000.0f); // requires valid energy

        }

    }



    /// <summary>
    /// Same scaling from a given Cyclist's VirtualEnergy, without the lookup through
    /// GameplayController.
    /// </summary>
    public int GetStaminaParamIngame(Cyclist c)

    {

        return Mathf.CeilToInt(StaminaParam * c.VirtualEnergy / 10000.0f);

    }



    public int SpeedParamIngame

    {

        get

        {

            // Same energy source choice and rounding up as StaminaParamIngame.
            if (GameplayController.Instance != null && !GameplayController.Instance.IsTimeTrial)

                return Mathf.CeilToInt(SpeedParam * GameplayController.Instance.GetCyclistById(CyclistId).VirtualEnergy / 10000.0f);



            return Mathf.CeilToInt(SpeedParam * Energy / 10000.0f); // requires valid energy

        }

    }



    public int GetSpeedParamIngame(Cyclist c)

    {

        return Mathf.CeilToInt(SpeedParam * c.VirtualEnergy / 10000.0f);

    }



    public int CardioParamIngame

    {

        get

        {

            // Same energy source choice and rounding up as StaminaParamIngame.
            if (GameplayController.Instance != null && !GameplayController.Instance.IsTimeTrial)

                return Mathf.CeilToInt(CardioParam * GameplayController.Instance.GetCyclistById(CyclistId).VirtualEnergy / 10000.0f);



            return Mathf.CeilToInt(CardioParam * Energy / 10000.0f); // requires valid energy

        }

    }



    public int GetCardioParamIngame(Cyclist c)

    {

        return Mathf.CeilToInt(CardioParam * c.VirtualEnergy / 10000.0f);

    }



    public int StrengthParamIngame

    {

        get

        {

            // Same energy source choice and rounding up as StaminaParamIngame.
            if (GameplayController.Instance != null && !GameplayController.Instance.IsTimeTrial)

                return Mathf.CeilToInt(StrengthParam * GameplayController.Instance.GetCyclistById(CyclistId).VirtualEnergy / 10000.0f);



            return Mathf.CeilToInt(StrengthParam * Energy / 10000.0f); // requires valid energy

        }

    }



    // activity skills, represents the global state of the cyclist

    public float TimeTrialSkill()

    {

        // Speed weighs four times as much as stamina or strength: speed 5, stamina 3 and strength
        // 2 give 25.
        return SpeedParamIngame * 4.0f + StaminaParamIngame + StrengthParamIngame;

    }



    public static float TimeTrialMaxSkill()

    {

        return 60.0f; // maximum skill value used by the simulator

    }

#endregion Computed params


    public CyclistData()
    {
    }



    /// <summary>
    /// Expects every key that SaveToJson writes, each as a string. A missing key or an unparsable
    /// value throws, and any field assigned before that point has already changed. Identity and
    /// base stats are not loaded.
    /// </summary>
    public void LoadFromJson(string json)

    {

        Hashtable ht = (Hashtable)MiniJSON.JsonDecode(json);



        Energy = Single.Parse((string)ht["Energy"]);

        TotalTime = Single.Parse((string)ht["TotalTime"]);

        // The jersey type is stored as its int value.
        JerseyType = (JerseyType)Int32.Parse((string)ht["JerseyType"]);

        IsYellowJersey = Boolean.Parse((string)ht["IsYellowJersey"]);

        IsPolkaJersey = Boolean.Parse((string)ht["IsPolkaJersey"]);

        IsGreenJersey = Boolean.Parse((string)ht["IsGreenJersey"]);

        IsWhiteJersey = Boolean.Parse((string)ht["IsWhiteJersey"]);

        GreenPoints = Int32.Parse((string)ht["GreenPoints"]);

        PolkaPoints = Int32.Parse((string)ht["PolkaPoints"]);

        EtapesWon = Int32.Parse((string)ht["EtapesWon"]);

        StagesCountThatHadYellowJersey = Int32.Parse((string)ht["StagesCountThatHadYellowJersey"]);

        StagesCountThatHadGreenJersey = Int32.Parse((string)ht["StagesCountThatHadGreenJersey"]);

        StagesCountThatHadPolkaJersey = Int32.Parse((string)ht["StagesCountThatHadPolkaJersey"]);

        StagesCountThatHadWhiteJersey = Int32.Parse((string)ht["StagesCountThatHadWhiteJersey"]);

    }



    /// <summary>
    /// With resetTour true, it writes start-of-tour values matching Reset without changing this
    /// object; with false, it writes the current progress.
    /// </summary>
    public string SaveToJson(bool resetTour)

    {

        Hashtable ht = new Hashtable();

        if (!resetTour)
        {

            // Numbers and bools become strings through concatenation, and LoadFromJson parses them
            // back with the matching Parse calls.
            ht["Energy"] = "" + Energy;

            ht["TotalTime"] = "" + TotalTime;

            ht["JerseyType"] = "" + (int)JerseyType;

            ht["IsYellowJersey"] = "" + IsYellowJersey;

            ht["IsPolkaJersey"] = "" + IsPolkaJersey;

            ht["IsGreenJersey"] = "" + IsGreenJersey;

            ht["IsWhiteJersey"] = "" + IsWhiteJersey;

            ht["GreenPoints"] = "" + GreenPoints;

            ht["PolkaPoints"] = "" + PolkaPoints;

            ht["EtapesWon"] = "" + EtapesWon;

            ht["StagesCountThatHadYellowJersey"] = "" + StagesCountThatHadYellowJersey;

            ht["StagesCountThatHadGreenJersey"] = "" + StagesCountThatHadGreenJersey;

            ht["StagesCountThatHadPolkaJersey"] = "" + StagesCountThatHadPolkaJersey;

            ht["StagesCountThatHadWhiteJersey"] = "" + StagesCountThatHadWhiteJersey;
        }
        else
        {

            ht["Energy"] = "" + 10000.0f;

            ht["TotalTime"] = "0";

            ht["JerseyType"] = "" + (int)JerseyType.TEAM;

            ht["IsYellowJersey"] = "" + false;

            ht["IsPolkaJersey"] = "" + false;

            ht["IsGreenJersey"] = "" + false;

            ht["IsWhiteJersey"] = "" + false;

            ht["GreenPoints"] = "0";

            ht["PolkaPoints"] = "0";

            ht["EtapesWon"] = "0";

            ht["StagesCountThatHadYellowJersey"] = "0";

            ht["StagesCountThatHadGreenJersey"] = "0";

            ht["StagesCountThatHadPolkaJersey"] = "0";

            ht["StagesCountThatHadWhiteJersey"] = "0";
        }



        return MiniJSON.JsonEncode(ht);

    }



    /// <summary>
    /// Restores the tour-progress fields to their start values in memory; identity and base stats
    /// stay as they are.
    /// </summary>
    public void Reset()

    {

        Energy = 10000.0f;

        TotalTime = 0f;

        PolkaPoints = 0;

        GreenPoints = 0;

        EtapesWon = 0;

        IsYellowJersey = false;

        IsPolkaJersey = false;

        IsGreenJersey = false;

        IsWhiteJersey = false;

        StagesCountThatHadYellowJersey = 0;

        StagesCountThatHadGreenJersey = 0;

        StagesCountThatHadPolkaJersey = 0;

        StagesCountThatHadWhiteJersey = 0;

        JerseyType = JerseyType.TEAM;

    }
    public int Reactiveness;
    /// <summary>
    /// Accumulated time, saved, loaded and reset along with the other progress fields.
    /// </summary>
    public float TotalTime;

    public TeamData TeamData;

    public int CyclistValue;

    public int GreenPoints;

    public int PolkaPoints;

    public int EtapesWon;

    public int StagesCountThatHadYellowJersey;

    public int StagesCountThatHadGreenJersey;

    public int StagesCountThatHadPolkaJersey;

    public int StagesCountThatHadWhiteJersey;
}

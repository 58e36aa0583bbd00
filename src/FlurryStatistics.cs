/*
 * A singleton that collects play statistics for Flurry. Most property setters write their value at
 * once through DataSaver under keys prefixed "FLURRY_". LoadAllStatistics reads them back once,
 * counts the day played and sends the start_session event. The start and end session events are
 * paired through sessionActive and triggered by pause, resume and quit. VisitedPanels records each
 * panel's first and repeat visits as a pipe-separated string. GetEnergyConsumption depends on
 * SetEnergyLocks having run first for the same cyclists.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class FlurryStatistics : Singleton<FlurryStatistics>
{
    /// <summary>Panel numbers of VisitedPanels for the Tour menu's tabs and buttons.</summary>
    public class PanelID
    {
        /// <summary>
        /// These values are indexes into the 33-slot VisitedPanels array, so each must stay between
        /// 0 and 32.
        /// </summary>
        public enum Enum { BACK = 0, TOGGLE_BIKES = 1, CHALLENGE_SCREEN = 2, STAGE_LIST = 3, RANKING_STAGE = 4, BUY_MORE = 13, TOGGLE_TEAM = 30 }
    }

    private int _StagesPlayed;
    public int StagesPlayed
    {
        get { return _StagesPlayed; }
        set 
        { 
            _StagesPlayed = value;
            // The value is saved as a decimal string, which LoadStatisticInt reads back with
            // int.Parse. Every assignment, including ++, writes once.
            SaveStatistic("StagesPlayed", string.Empty + _StagesPlayed); 
        }
    }
    /// <summary>
    /// Not saved: LoadAllStatistics sets it to 0, and it is reported only in end_session.
    /// </summary>
    public int StagesPlayedThisSession;
    public int InAppBoughtCount
    {
        get { return _InAppBoughtCount; }
        set { _InAppBoughtCount = value; SaveStatistic("InAppBoughtCount", string.Empty + InAppBoughtCount); }
    }
    private int _InAppBoughtCount;
    /// <summary>
    /// Both are 1-based places written by SetLastStageBest.
    /// </summary>
    public int LastStageBest;
    public int OverallBest;
    public int DaysPlayed;
    /// <summary>
    /// The number of whole days between the saved last-played date and the load time, made positive
    /// with Math.Abs.
    /// </summary>
    public int DaysPlayedSinceLastSession;
    private DateTime _LastPlayedDate;
    private bool _IAPBought;
    public bool IAPBought
    {
        get { return _IAPBought; }
        // bool.ToString saves "True" or "False". LoadStatisticBool accepts "True" through
        // bool.TrueString.
        set { _IAPBought = value; SaveStatistic("IAPBought", string.Empty + _IAPBought); }
    }
    public DateTime LastPlayedDate
    {
        get { return _LastPlayedDate; }
        set
        {
            // A new date counts a day played, and so does the first day, when none is counted yet.
            if (value.Date != _LastPlayedDate.Date || DaysPlayed == 0)
            {
                DaysPlayed++;
                SaveStatistic("DaysPlayed", DaysPlayed.ToString());
            }

            // The long date string drops the time of day. LoadStatisticDateTime parses it back
            // with Convert.ToDateTime under the current culture.
            _LastPlayedDate = value;
            SaveStatistic("LastPlayedDate", _LastPlayedDate.ToLongDateString());
        }
    }
    private bool _FirstTourFinished;
    public bool FirstTourFinished
    {
        get { return _FirstTourFinished; }
        set
        {
            _FirstTourFinished = value;
            SaveStatistic("FirstTourFinished", string.Empty + _FirstTourFinished);
        }
    }
    private int _TourChallengesAcquired;
    public int TourChallengesAcquired
    {
        get { return _TourChallengesAcquired; }
        set
        {
            _TourChallengesAcquired = value;
            SaveStatistic("TourChallengesAcquired", string.Empty + _TourChallengesAcquired);
        }
    }
    private int _TourObjectivesAcquired;
    public int TourObjectivesAcquired
    {
        get { return _TourObjectivesAcquired; }
        set
        {
            _TourObjectivesAcquired = value;
            SaveStatistic("TourObjectivesAcquired", string.Empty + _TourObjectivesAcquired);
        }
    }
    /// <summary>
    /// Holds "0" when nothing has been saved.
    /// </summary>
    public string FirstUpgardeAfterIAP;
    /// <summary>
    /// These plain fields are never saved or loaded by this class.
    /// </summary>
    public int StageChallengesAcquired;
    public int StageObjectivesAcquired;
    public int WaterBottlesUsed;
    public int FoodUsed;
    public bool AddedEnergyToCyclist;

    /// <summary>
    /// Slot states: -2 means never visited, a value of 0 or more is StagesPlayed at the first
    /// visit, and -1 means visited again, after which further visits are ignored.
    /// </summary>
    public int[] VisitedPanels = new int[33];
    /// <summary>
    /// Sized once, when the instance is built, to the number of normal stages, so
    /// GameDataManager.Instance must already exist by then.
    /// </summary>
    public float[] InfoTimes = new float[GameDataManager.Instance.GetNumberOfNormalEtapes()];

    /// <summary>
    /// Holds each player cyclist's energy lock at stage start, filled by SetEnergyLocks.
    /// </summary>
    public Dictionary<Cyclist, float> StartEnergiesOfCyclists = new Dictionary<Cyclist, float>();

    /// <summary>
    /// Makes LoadAllStatistics run only once per instance.
    /// </summary>
    private bool isLoaded = false;

    /// <summary>
    /// Makes each start_session and end_session event go out only once, however often the triggers
    /// fire.
    /// </summary>
    private bool sessionActive = false;

    public FlurryStatistics() { }

    public void LoadAllStatistics()
    {
        if (isLoaded == false)
        {
            isLoaded = true;

            // The backing fields are assigned directly, so loading does not save each value back.
            _StagesPlayed = LoadStatisticInt("StagesPlayed");
            _InAppBoughtCount = LoadStatisticInt("InAppBoughtCount");

            _TourObjectivesAcquired = LoadStatisticInt("TourObjectivesAcquired");
            _TourChallengesAcquired = LoadStatisticInt("TourChallengesAcquired");



            DaysPlayed = LoadStatisticInt("DaysPlayed");
            _LastPlayedDate = LoadStatisticDateTime("LastPlayedDate");
            // The gap must be taken before the setter below replaces the saved date. For example,
            // a date saved three days ago gives 3, and the setter then sees a new date and
            // increments DaysPlayed. With no saved date, the load returns now, the gap is 0, and a
            // DaysPlayed of 0 still counts the first day.
            DaysPlayedSinceLastSession = System.Math.Abs((DateTime.Now - _LastPlayedDate).Days);
            // Unlike the other loads, this goes through the property, so the day is counted and
            // the date is saved.
            LastPlayedDate = DateTime.Now;
            LastStageBest = LoadStatisticInt("LastStageBest");
            OverallBest = LoadStatisticInt("OverallBest");
            _FirstTourFinished = LoadStatisticBool("FirstTourFinished");

            _IAPBought = LoadStatisticBool("IAPBought");
            FirstUpgardeAfterIAP = LoadStatisticString("FirstUpgardeAfterIAP");

            StagesPlayedThisSession = 0;

            LoadVisitedPanels();

            // Sent last, so the event reports the values just loaded.
            SendStartSessionEvent();
        }
    }

    private void SaveStatistic(string key, string value)
    {
        DataSaver.SaveData("FLURRY_" + key, value);
    }

    private int LoadStatisticInt(string key)
    {
        string data;

        // A missing or empty value gives 0. Otherwise int.Parse must succeed on the stored text.
        if (string.IsNullOrEmpty(data = DataLoader.LoadData("FLURRY_" + key)))
        {
            return 0;
        }
        else
        {
            return int.Parse(data);
        }
    }

    private bool LoadStatisticBool(string key)
    {
        string data;

        if (string.IsNullOrEmpty(data = DataLoader.LoadData("FLURRY_" + key)))
        {
            return false;
        }
        else
        {
            // Treats "1" or "True" as true and anything else as false.
            return (data == "1" || data == bool.TrueString) ? true : false;
        }
    }

    private string LoadStatisticString(string key)
    {
        string data;

        if(string.IsNullOrEmpty(data = DataLoader.LoadData("FLURRY_" + key)))
        {
            // A missing value gives the string "0", not an empty string.
            return "0";
        }
        else
        {
            return data;
        }
    }

    private DateTime LoadStatisticDateTime(string key)
    {
        string data;
        if (string.IsNullOrEmpty(data = DataLoader.LoadData("FLURRY_" + key)))
        {
            // A missing date gives the current time, so the day gap computed in LoadAllStatistics
            // is 0.
            return DateTime.Now;
        }
        else
        {
            return Convert.ToDateTime(data);
        }
    }

    private void LoadVisitedPanels()
    {
        string data;

        if (string.IsNullOrEmpty(data = DataLoader.LoadData("FLURRY_VisitedPanels")))
        {
            for (int i = 0; i < VisitedPanels.Length; i++)
            {
                // With nothing saved, every panel starts in the never-visited state.
                VisitedPanels[i] = -2;
            }
        }
        else
        {
            // The saved string may hold at most 33 entries. With fewer, the remaining slots keep
            // their current values, which are 0 on a new instance.
            string[] visitedPanelsArray = data.Split('|');
            
            for (int i = 0; i < visitedPanelsArray.Length; i++)
            {
                VisitedPanels[i] = int.Parse(visitedPanelsArray[i]);
            }
        }
    }

    /// <summary>
    /// For example, with StagesPlayed at 4, panel 3 goes from -2 to 4 on its first visit and to -1
    /// on the next. After that, calls return without saving anything.
    /// </summary>
    public void PanelVisited(int index)
    {
        if (VisitedPanels[index] == -1)
        {
            return;
        }
        else if (VisitedPanels[index] == -2)
        {
            VisitedPanels[index] = _StagesPlayed;
        }
        else
        {
            VisitedPanels[index] = -1;
        }

        string result = string.Empty;

        // The whole array is rewritten each time, joined with '|'. The trailing separator is then
        // removed, so LoadVisitedPanels gets exactly 33 entries.
        for (int i = 0; i < VisitedPanels.Length; i++)
        {
            result = result + VisitedPanels[i].ToString() + "|";
        }

        result = result.Substring(0, result.Length - 1);

        DataSaver.SaveData("FLURRY_VisitedPanels", result);
    }

    public string GetJerseysMatrix()
    {
        // Positions 0, 2, 4 and 6 stand for green, polka, white and yellow. If any player cyclist
        // holds a jersey, its letter is set, so yellow and green together give "g_0_0_y".
        string result = "0_0_0_0";

        StringBuilder builder = new StringBuilder(result);

        foreach (Cyclist item in GameplayController.Instance.PlayerCyclists)
        {
            if (item.data.IsYellowJersey)
            {
                builder[6] = 'y';
            }

            if (item.data.IsWhiteJersey)
            {
                builder[4] = 'w';
            }

            if (item.data.IsPolkaJersey)
            {
                builder[2] = 'p';
            }

            if (item.data.IsGreenJersey)
            {
                builder[0] = 'g';
            }
        }

        result = builder.ToString();

        return result;
    }

    /// <summary>
    /// Every player cyclist must have an entry from SetEnergyLocks, or the dictionary lookup
    /// throws. For example, a lock of 50000 and a VirtualEnergy of 38600 add 11 (11.4 rounded).
    /// </summary>
    public int GetEnergyConsumption()
    {
        int consumption = 0;

        foreach (Cyclist item in GameplayController.Instance.PlayerCyclists)
        {
            consumption += Mathf.RoundToInt((StartEnergiesOfCyclists[item] - item.VirtualEnergy) / 1000f);
        }

        return consumption;
    }

    public void SetEnergyLocks()
    {
        // Cleared first, so only the current player cyclists are recorded. Add throws if one
        // cyclist appears twice in the list.
        StartEnergiesOfCyclists.Clear();

        foreach (Cyclist item in GameplayController.Instance.PlayerCyclists)
        {
            StartEnergiesOfCyclists.Add(item, item.CurrentStageEnergyLimitLock);
        }
    }

    public void ResetInfoTimes()
    {
        for (int i = 0; i < InfoTimes.Length; i++)
        {
            InfoTimes[i] = 0;
        }
    }

    public void SetLastStageBest()
    {
        // Places are the lowest list index holding a CyclistPlayer, starting from 200. If no
        // player cyclist is found, the saved place is 201.
        int bestRankingPlace = 200;
        int bestStagePlace = 200;

        for (int i = 0; i < StatisticsHelper.Instance.YellowRanking.Length; i++)
        {
            if ((StatisticsHelper.Instance.YellowRanking[i] is CyclistPlayer) && (bestRankingPlace > i))
            {
                bestRankingPlace = i;
            }
        }

        for (int i = 0; i < StatisticsHelper.Instance.GreenRanking.Length; i++)
        {
            // All four ranking loops update the same value, so OverallBest is the player's best
            // place across all jersey rankings.
            if ((StatisticsHelper.Instance.GreenRanking[i] is CyclistPlayer) && (bestRankingPlace > i))
            {
                bestRankingPlace = i;
            }
        }

        for (int i = 0; i < StatisticsHelper.Instance.PolkaRanking.Length; i++)
        {
            if ((StatisticsHelper.Instance.PolkaRanking[i] is CyclistPlayer) && (bestRankingPlace > i))
            {
                bestRankingPlace = i;
            }
        }

        for (int i = 0; i < StatisticsHelper.Instance.WhiteRanking.Length; i++)
        {
            if ((StatisticsHelper.Instance.WhiteRanking[i] is CyclistPlayer) && (bestRankingPlace > i))
            {
                bestRankingPlace = i;
            }
        }

        // The stage place is the player's first index in GameplayController's Cyclists list.
        for (int i = 0; i < GameplayController.Instance.Cyclists.Count; i++)
        {
            if ((GameplayController.Instance.Cyclists[i] is CyclistPlayer) && (bestStagePlace > i))
            {
                bestStagePlace = i;
            }
        }

        // Adds 1 to turn the 0-based indexes into places, so index 2 is saved as place 3.
        OverallBest = bestRankingPlace + 1;
        LastStageBest = bestStagePlace + 1;

        SaveStatistic("LastStageBest", string.Empty + LastStageBest);
        SaveStatistic("OverallBest", string.Empty + OverallBest);
    }

    public void SendStartSessionEvent()
    {
        // Sends only when no session is active, so a load followed by a resume produces a single
        // start event.
        if (sessionActive == false)
        {
            var event_params = new Dictionary<string, string>();

            event_params.Add("days_since_last_session", DaysPlayedSinceLastSession.ToString());
            event_params.Add("days_played", DaysPlayed.ToString());
            event_params.Add("place_last_stage_best", LastStageBest.ToString());
            event_params.Add("place_overall_best", OverallBest.ToString());
            // Assumes normal stages start at etape ID 5; for example, with 21 normal stages and
            // CurrentEtapeId 8, 18 stages are left. The elite tour sends 0, as the end event does.
            event_params.Add("stages_left", GameDataManager.Instance.Player.CurrentLeagueCategory != LeagueCategory.EliteTour ? (GameDataManager.Instance.GetNumberOfNormalEtapes() - (GameDataManager.Instance.Player.CurrentEtapeId - 5)).ToString() : "0"); 
            event_params.Add("stages_played", StagesPlayed.ToString());

            FlurryHelper.LogEvent("start_session", event_params);

            sessionActive = true;
        }
    }

    public void SendEndSessionEvent()
    {
        // Sends only after a start event. It adds the stages played this session and ends the
        // session, so a later resume can start a new one.
        if (sessionActive)
        {
            var event_params = new Dictionary<string, string>();

            event_params.Add("days_played", DaysPlayed.ToString());
            event_params.Add("place_last_stage_best", LastStageBest.ToString());
            event_params.Add("place_overall_best", OverallBest.ToString());
            
            if (GameDataManager.Instance.Player.CurrentLeagueCategory != LeagueCategory.EliteTour)
            {
                event_params.Add("stages_left", (GameDataManager.Instance.GetNumberOfNormalEtapes() - (GameDataManager.Instance.Player.CurrentEtapeId - 5)).ToString()); 
            }
            else
            {
                event_params.Add("stages_left", "0"); 
            }
            
            event_params.Add("stages_played", StagesPlayed.ToString());
            event_params.Add("stages_played_session", StagesPlayedThisSession.ToString());

            FlurryHelper.LogEvent("end_session", event_params);

            sessionActive = false;
        }
    }

    public void SetFirstBoughtBikePartAfterIAP(BikePartType type, int level)
    {
        // Only the first upgrade after a purchase is reported, because IAPBought is set back to
        // false (and saved) below. The ID is the lower-cased part type, an underscore and the
        // level, so level 3 gives "<type>_3".
        if (IAPBought)
        {
            FirstUpgardeAfterIAP = type.ToString().ToLower() + "_" + level.ToString();

            var event_params = new Dictionary<string, string>();

            event_params.Add("upgrade_ID", FirstUpgardeAfterIAP);

            FlurryHelper.LogEvent("purchase_first_after_IAP", event_params);

            SaveStatistic("FirstUpgardeAfterIAP", FirstUpgardeAfterIAP);

            IAPBought = false;
        }
    }

    /// <summary>
    /// Pausing ends the session and resuming starts a new one. sessionActive stops either event
    /// from being sent twice.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            SendEndSessionEvent();
        }
        else
        {
            SendStartSessionEvent();
        }
    }

    public void OnApplicationQuit()
    {
        SendEndSessionEvent();
    }
}

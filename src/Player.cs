/*
 * Holds a player's saved progress and settings and moves them to and from JSON text through
 * MiniJSON. Every value is stored as a string, numbers in decimal and flags as "1" or "0", and
 * LoadFromJson parses them back with int.Parse. Either LoadFromJson or Reset must run before
 * SaveToJson, since saving indexes HelpScreensToShow and UnlockedLeagues, which those two fill.
 * Loading also triggers GameDataManager.Load so the saved team id can be resolved to a TeamData.
 */
using System.Collections;
using System.Collections.Generic;

public class Player {
    public TeamData Team = null;

    public string Name;
    public int CurrentEtapeId = 5;
    public int SelectedEtapeId = 5;
    public int CurrentTutorialId;
    public LeagueCategory CurrentLeagueCategory;
    public int Money;
    public int EnergyPointsAvailable;
    public List<bool> HelpScreensToShow = new List<bool>();
    public Dictionary<LeagueCategory, bool> UnlockedLeagues;
    public bool MusicOn = true;
    public bool SoundOn = true;
    public bool TutorialSkipped;
    public bool UsedDrinkAtLeastOnce;
    public bool UsedGelAtLeastOnce;
    public bool FreeFacebookCoinsClaimed;

    public void LoadFromJson(string json) {
        Hashtable hash = (Hashtable)MiniJSON.JsonDecode(json);
        Name = (string)hash["Name"];
        // Each required key must be present: a missing one yields a null string, which int.Parse
        // rejects with an exception.
        CurrentEtapeId = int.Parse((string)hash["CurrentEtapeId"]);
        SelectedEtapeId = int.Parse((string)hash["SelectedEtapeId"]);
        CurrentTutorialId = int.Parse((string)hash["CurrentTutorialId"]);
        // Only "1" counts as true; any other number reads as false.
        TutorialSkipped = int.Parse((string)hash["TutorialSkipped"]) == 1 ? true : false;
        UsedDrinkAtLeastOnce = int.Parse((string)hash["UsedDrinkAtLeastOnce"]) == 1 ? true : false;
        UsedGelAtLeastOnce = int.Parse((string)hash["UsedGelAtLeastOnce"]) == 1 ? true : false;
        // The enum is stored by its integer value, matching the cast in SaveToJson.
        CurrentLeagueCategory = (LeagueCategory)int.Parse((string)hash["CurrentLeagueCategory"]);
        Money = int.Parse((string)hash["Money"]);
        EnergyPointsAvailable = int.Parse((string)hash["EnergyPointsAvailable"]);
        // 0 stands for no team; the lookup waits until after GameDataManager.Load below.
        int teamId = int.Parse((string)hash["TeamId"]);
        MusicOn = int.Parse((string)hash["MusicOn"]) == 1 ? true : false;
        SoundOn = int.Parse((string)hash["SoundOn"]) == 1 ? true : false;

        // Optional key: when it is absent the field keeps its current value.
        if (hash.ContainsKey("FreeFacebookCoinsClaimed")) {
            FreeFacebookCoinsClaimed = int.Parse((string)hash["FreeFacebookCoinsClaimed"]) == 1 ? true : false;
        }

        // Each pass appends false and then sets index i from the key helpScreen + i when present.
        // The Hashtable indexer yields null for a missing key. The list is not cleared first.
        for (int i = 0; i < (int)TutorialHelpScreen.MAX; i++) {
            HelpScreensToShow.Add(false);
            if (hash["helpScreen" + i] != null) {
                HelpScreensToShow[i] = (int.Parse((string)hash["helpScreen" + i])) == 1 ? true : false;
            }
        }

        LoadUnlockedLeagues(hash);

        // Must come before the team lookup, which reads TeamDataDictionary; an unknown nonzero id
        // throws from the dictionary indexer.
        Singleton<GameDataManager>.Instance.Load();

        if (teamId != 0) {
            Team = Singleton<GameDataManager>.Instance.TeamDataDictionary[teamId];
        }
    }

    void LoadUnlockedLeagues(Hashtable hash) {
        UnlockedLeagues = new Dictionary<LeagueCategory, bool>();
        // Bronze is always unlocked; Silver and Gold default to locked when their keys are absent.
        UnlockedLeagues[LeagueCategory.BRONZE] = true;
        if (hash["SilverUnlocked"] != null) {
            UnlockedLeagues[LeagueCategory.SILVER] = int.Parse((string)hash["SilverUnlocked"]) == 1 ? true : false;
        } else {
            UnlockedLeagues[LeagueCategory.SILVER] = false;
        }

        if (hash["GoldUnlocked"] != null) {
            UnlockedLeagues[LeagueCategory.GOLD] = int.Parse((string)hash["GoldUnlocked"]) == 1 ? true : false;
        } else {
            UnlockedLeagues[LeagueCategory.GOLD] = false;
        }
    }

    /// <summary>
    /// With resetTour, the stage ids are written as 5, energy as 0 and the team as none. Money,
    /// tutorial, league and settings are kept, and the object's own fields are not changed.
    /// </summary>
    public string SaveToJson(bool resetTour) {
        Hashtable hash = new Hashtable();
        hash["Name"] = Name;
        hash["CurrentEtapeId"] = "" + (resetTour ? 5 : CurrentEtapeId);
        hash["SelectedEtapeId"] = "" + (resetTour ? 5 : SelectedEtapeId);
        hash["CurrentTutorialId"] = "" + CurrentTutorialId;
        hash["CurrentLeagueCategory"] = "" + (int)CurrentLeagueCategory;
        hash["Money"] = "" + Money;
        hash["EnergyPointsAvailable"] = "" + (resetTour ? 0 : EnergyPointsAvailable);
        // Flags are written as "1" or "0" to match the parse in LoadFromJson.
        hash["MusicOn"] = (MusicOn) ? "" + 1 : "" + 0;
        hash["SoundOn"] = (SoundOn) ? "" + 1 : "" + 0;
        hash["TutorialSkipped"] = (TutorialSkipped) ? "" + 1 : "" + 0;
        hash["UsedDrinkAtLeastOnce"] = (UsedDrinkAtLeastOnce) ? "1" : "0";
        hash["UsedGelAtLeastOnce"] = (UsedGelAtLeastOnce) ? "1" : "0";
        hash["FreeFacebookCoinsClaimed"] = (FreeFacebookCoinsClaimed) ? "1" : "0";

        // Needs at least TutorialHelpScreen.MAX entries, which LoadFromJson and Reset provide.
        for (int i = 0; i < (int)TutorialHelpScreen.MAX; i++) {
            hash["helpScreen" + i] = (HelpScreensToShow[i]) ? "" + 1 : "" + 0;
        }

        if (Team != null && !resetTour) {
            hash["TeamId"] = "" + Team.TeamId;
        } else {
            hash["TeamId"] = "0";
        }

        SaveUnlockedLeagues(hash);

        return MiniJSON.JsonEncode(hash);
    }

    void SaveUnlockedLeagues(Hashtable hash) {
        // Throws if UnlockedLeagues is null or lacks Silver or Gold, so it must be filled by
        // LoadFromJson or Reset first.
        hash["SilverUnlocked"] = (UnlockedLeagues[LeagueCategory.SILVER]) ? "" + 1 : "" + 0;
        hash["GoldUnlocked"] = (UnlockedLeagues[LeagueCategory.GOLD]) ? "" + 1 : "" + 0;
    }

    public void Reset() {
        Name = "NO_NAME";
        CurrentEtapeId = 5;
        // The resetTour save writes SelectedEtapeId as 5, while this sets it to 0.
        SelectedEtapeId = 0;
        CurrentTutorialId = 0;
        TutorialSkipped = false;
        UsedDrinkAtLeastOnce = false;
        UsedGelAtLeastOnce = false;
        CurrentLeagueCategory = LeagueCategory.NONE;
        Money = 0;
        EnergyPointsAvailable = 0;
        Team = null;
        HelpScreensToShow = new List<bool>();
        FreeFacebookCoinsClaimed = false;
        UnlockedLeagues = new Dictionary<LeagueCategory, bool>();
        UnlockedLeagues[LeagueCategory.BRONZE] = true;
        UnlockedLeagues[LeagueCategory.SILVER] = false;
        UnlockedLeagues[LeagueCategory.GOLD] = false;

        // Only the INTRO help screen starts out enabled.
        for (int i = 0; i < (int)TutorialHelpScreen.MAX; i++) {
            HelpScreensToShow.Add(i == (int)TutorialHelpScreen.INTRO ? true : false);
        }
    }
}

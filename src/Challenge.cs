/*
 * Tracks one challenge's progress separately for each team through four parallel bool lists of
 * assigned, achieved, claimed and shown flags. Each list has one slot per team plus an extra slot
 * for player challenges. Every getter and setter turns a team id into a slot through GetIndex,
 * checks it against the list length, and logs an error instead of throwing when it is out of
 * range. Achieving also sends an analytics event, and the achieved, claimed and shown flags can be
 * saved to and restored from JSON strings of 0s and 1s.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Challenge : ScriptableObject
{
    public ChallengeType ChallengeType;
    public string TitleLocalizationId;
    public string DescriptionLocalizationId;
    public int DescriptionLocalizationSpecialParameter;
    public int DescriptionLocalizationAdditionalParameter;
    public int DescriptionLocalizationAdditionalCATParameter;
    public int CashReward;
    public bool IsPlayerChallenge;

    /// <summary>
    /// Slots 0 to Count-1 belong to team ids 1 to Count, and slot Count is the extra
    /// player-challenge slot. The constructor replaces this list and sizes all four lists to Count
    /// + 1 entries of TeamDataDictionary.
    /// </summary>
    private List<bool> AssignedToTeams = new List<bool>();
    private List<bool> AchievedForTeams;
    private List<bool> ClaimedForTeams;
    private List<bool> ShownForTeams;

    // do not touch!
    public int iconVisual;

    #region Constructor
    public Challenge()
    {
        AssignedToTeams = new List<bool>();
        AchievedForTeams = new List<bool>();
        ClaimedForTeams = new List<bool>();
        ShownForTeams = new List<bool>();

        for (int i = 0; i < Singleton<GameDataManager>.Instance.TeamDataDictionary.Count + 1; i++)
        {
            AssignedToTeams.Add(false);
            AchievedForTeams.Add(false);
            ClaimedForTeams.Add(false);
            ShownForTeams.Add(false);
        }
    }
    #endregion

    /// <summary>
    /// With -1 on a player challenge, returns the last slot. Otherwise -1 or any id up to 0 falls
    /// back to the player's team, and other ids are 1-based. For example, with 20 teams, -1 on a
    /// player challenge gives 20, teamId 3 gives 2, and 0 gives the player's team id minus 1.
    /// </summary>
    private int GetIndex(int teamId = -1)
    {
        if (teamId == -1 && IsPlayerChallenge)
        {
            return Singleton<GameDataManager>.Instance.TeamDataDictionary.Count;
        }
        if (teamId == -1 || teamId <= 0)
        {
            return Singleton<GameDataManager>.Instance.Player.Team.TeamId - 1;
        }

        return teamId - 1;
    }

    #region Assign
    public bool IsAssigned(int teamId = -1)
    {
        int index = GetIndex(teamId);
        // All four lists are bounds-checked against AssignedToTeams.Count, which relies on them
        // having the same length, as the constructor builds them.
        if (index < 0 || index >= AssignedToTeams.Count)
        {
            Debug.LogError("Challenge error! - AssignedToTeams out of bounds!");
            return false;
        }

        return AssignedToTeams[index];
    }
    /// <summary>
    /// Sets only the assigned flag. No method here clears it, and it is not part of the JSON save.
    /// </summary>
    public void LoadOnlyAssign(int teamId)
    {
        int index = GetIndex(teamId);
        if (index < 0 || index >= AssignedToTeams.Count)
        {
            Debug.LogError("Challenge error! - AssignedToTeams out of bounds!");
            return;
        }

        AssignedToTeams[index] = true;
    }
    #endregion

    #region Achieved
    public bool IsAchieved(int teamId = -1)
    {
        int index = GetIndex(teamId);
        if (index < 0 || index >= AssignedToTeams.Count)
        {
            Debug.LogError("Challenge error! - AchievedForTeams out of bounds!");
            return false;
        }

        return AchievedForTeams[index];
    }
    public void Achieve(int teamId = -1)
    {
        int index = GetIndex(teamId);
        if (index < 0 || index >= AssignedToTeams.Count)
        {
            Debug.LogError("Challenge error! - AchievedForTeams out of bounds!");
            return;
        }

        AchievedForTeams[index] = true;

        // Flurry
        Dictionary<string, string> articleParams = new Dictionary<string, string>();
        // The title is localized, and its %d, {1} and {2} placeholders are filled with the three
        // description parameters.
        articleParams.Add("challenge_ID", Localization.Localize(TitleLocalizationId).Replace("%d", DescriptionLocalizationSpecialParameter.ToString()).Replace("{1}", DescriptionLocalizationAdditionalParameter.ToString()).Replace("{2}", DescriptionLocalizationAdditionalCATParameter.ToString()));

        // The event name is "team_", then the first letter of the player team's lowercased
        // category, then "_" and its short name. It uses the player's team even when another
        // teamId was passed. Both counters rise on every call, even if the flag was already set.
        FlurryHelper.LogEvent("team_" + Singleton<GameDataManager>.Instance.Player.Team.Category.ToString().ToLower()[0] + "_" + Singleton<GameDataManager>.Instance.Player.Team.ShortName.ToString(), articleParams);
        Singleton<FlurryStatistics>.Instance.TourChallengesAcquired++;
        Singleton<FlurryStatistics>.Instance.StageChallengesAcquired++;
    }
    #endregion

    #region Claimed
    public bool IsClaimed(int teamId = -1)
    {
        int index = GetIndex(teamId);
        if (index < 0 || index >= AssignedToTeams.Count)
        {
            Debug.LogError("Challenge error! - ClaimedForTeams out of bounds!");
            return false;
        }

        return ClaimedForTeams[index];
    }
    public void Claim(int teamId = -1)
    {
        int index = GetIndex(teamId);
        if (index < 0 || index >= AssignedToTeams.Count)
        {
            Debug.LogError("Challenge error! - ClaimedForTeams out of bounds!");
            return;
        }

        ClaimedForTeams[index] = true;
    }
    #endregion

    #region Shown
    public bool IsShown(int teamId = -1)
    {
        int index = GetIndex(teamId);
        if (index < 0 || index >= AssignedToTeams.Count)
        {
            Debug.LogError("Challenge error! - ShownForTeams out of bounds!");
            return false;
        }

        return ShownForTeams[index];
    }
    public void Shown(int teamId = -1)
    {
        int index = GetIndex(teamId);
        if (index < 0 || index >= AssignedToTeams.Count)
        {
            Debug.LogError("Challenge error! - ShownForTeams out of bounds!");
            return;
        }

        ShownForTeams[index] = true;
    }
    #endregion

    #region Functions

    /// <summary>
    /// Each of the Achieved, Claimed and Shown keys must hold a string with one character per slot,
    /// and any character other than '1' reads as false. The loop stops at the shortest string, so
    /// later slots keep their current values; with 21 slots, a 3-character string updates only
    /// slots 0 to 2.
    /// </summary>
    public void LoadFromJson(string json)
    {
        Hashtable H = (Hashtable)MiniJSON.JsonDecode(json);
        string jsonAchieved = (string)H["Achieved"];
        string jsonClaimed = (string)H["Claimed"];
        string jsonShown = (string)H["Shown"];

        for (int i = 0; i < Singleton<GameDataManager>.Instance.TeamDataDictionary.Count + 1; i++)
        {
            if (i >= jsonAchieved.Length || i >= jsonClaimed.Length || i >= jsonShown.Length)
            {
                break;
            }

            AchievedForTeams[i] = (jsonAchieved[i] == '1');
            ClaimedForTeams[i] = (jsonClaimed[i] == '1');
            ShownForTeams[i] = (jsonShown[i] == '1');
        }
    }

    public string SaveToJson()
    {
        Hashtable Achievements = new Hashtable();
        string jsonAchieved = string.Empty;
        string jsonClaimed = string.Empty;
        string jsonShown = string.Empty;

        for (int i = 0; i < Singleton<GameDataManager>.Instance.TeamDataDictionary.Count + 1; i++)
        {
            // Convert.ToInt16 turns each flag into 1 or 0, which concatenation appends as a digit.
            // Three teams therefore save as four-character strings such as "0010", which
            // LoadFromJson reads back by position.
            jsonAchieved += Convert.ToInt16(AchievedForTeams[i]);
            jsonClaimed += Convert.ToInt16(ClaimedForTeams[i]);
            jsonShown += Convert.ToInt16(ShownForTeams[i]);
        }

        Achievements["Achieved"] = jsonAchieved;
        Achievements["Claimed"] = jsonClaimed;
        Achievements["Shown"] = jsonShown;

        return MiniJSON.JsonEncode(Achievements);
    }

    public void Reset()
    {
        AchievedForTeams.Clear();
        ClaimedForTeams.Clear();
        ShownForTeams.Clear();

        // i <= Count yields the same Count + 1 slots as the constructor, and AssignedToTeams is
        // left untouched.
        for (int i = 0; i <= Singleton<GameDataManager>.Instance.TeamDataDictionary.Count; i++)
        {
            AchievedForTeams.Add(false);
            ClaimedForTeams.Add(false);
            ShownForTeams.Add(false);
        }
    }
    #endregion
}

/*
 * Holds one tour objective's definition and its per-tour progress, and decides whether a gameplay
 * event satisfies it. ShouldAchieveForEvent checks the event against classification standings,
 * jersey holders, or the etape, gate type and rank passed in. Claim credits the cash reward only
 * once Achieved is set, and the private Claimed flag blocks a second payment. SaveToJson and
 * LoadFromJson round-trip only the progress fields and EtapeNumber, storing every value as a
 * string.
 */
using System.Collections;
using System;
using System.Linq;
using UnityEngine;

public class TourObjective : ScriptableObject
{
    public int ID;
    public PlayerObjectiveCategory Category;

    public int CashReward;
    public PlayerObjectiveType Type;
    public int ValidationNumber;
    public int EtapeNumber;
    /// <summary>
    /// Raw localization key; the public property returns the localized text instead.
    /// </summary>
    private string _localizationID;
	public string IconName;
    public LeagueCategory TeamCategory;

	public PlayerObjectiveEvent ObjectiveEvent;

	public int AssignCount; //Number of times this objective was assigned
	public bool Achieved; //Was it achieved
	public bool Shown; //Was it displayed to player
	/// <summary>
	/// Set only by Claim and cleared by SetNotClaimed or Reset, so payment can only go through
	/// Claim.
	/// </summary>
	private bool Claimed;
    
    public string LocalizationID
    {
        get
        {
            // Fills the %d placeholder with the etape number, so with EtapeNumber 7 every %d
            // becomes 7.
            return Localization.Localize(_localizationID).Replace ("%d", EtapeNumber.ToString());
        }
        set
        {
            _localizationID = value;
        }
    }

    public bool ShouldAchieveForEvent(PlayerObjectiveEvent evt, CyclistData cyclistData, int justFinishedEtape = -1, EtapeGateType justPassedGateType = EtapeGateType.GATE_TYPE_NONE, int rank = -1)
    {
        // An objective only reacts to its own event type.
        if (evt != ObjectiveEvent)
            return false;

		// A NONE team category lets the objective apply to every team.
		if (TeamCategory != cyclistData.TeamData.Category && TeamCategory != LeagueCategory.NONE) 
			return false;

        switch (Type)
        {
            case PlayerObjectiveType.WIN_YELLOW:
                // Ranks all cyclists by ascending total time, and ValidationNumber is an exclusive
                // position limit: 1 means first place only and 3 means the top three.
                return Singleton<GameDataManager>.Instance.CyclistDataList.OrderBy(c => c.TotalTime).ToList().IndexOf(cyclistData) < ValidationNumber;
            case PlayerObjectiveType.WIN_POLKA:
                return Singleton<GameDataManager>.Instance.CyclistDataList.OrderByDescending(c => c.PolkaPoints).ToList().IndexOf(cyclistData) < ValidationNumber;
            case PlayerObjectiveType.WIN_GREEN:
                return Singleton<GameDataManager>.Instance.CyclistDataList.OrderByDescending(c => c.GreenPoints).ToList().IndexOf(cyclistData) < ValidationNumber;
            case PlayerObjectiveType.WIN_WHITE:
				// Only riders aged 25 or under are ranked here, and the rider must be in that
				// group.
				return cyclistData.Age <= 25 && Singleton<GameDataManager>.Instance.CyclistDataList.FindAll(c=> c.Age <= 25).OrderBy(c => c.TotalTime).ToList().IndexOf(cyclistData) < ValidationNumber;
            case PlayerObjectiveType.DEFEND_YELLOW:
                // Defend objectives are checked only after an etape numbered above 1 and during a
                // running gameplay session. The cyclist must have held the jersey earlier and
                // still hold it now.
                if (justFinishedEtape > 1 && GameplayController.Instance != null)
                {
                    Cyclist cyclist = GameplayController.Instance.GetCyclistById(cyclistData.CyclistId);
                    if (cyclist.data.CyclistId == cyclistData.CyclistId)
                    {
                        return cyclist.HadYellowJersey && cyclistData.IsYellowJersey;
                    }
                }
                break;
            case PlayerObjectiveType.DEFEND_POLKA:
                if (justFinishedEtape > 1 && GameplayController.Instance != null)
                {
                    Cyclist cyclist = GameplayController.Instance.GetCyclistById(cyclistData.CyclistId);
                    if (cyclist.data.CyclistId == cyclistData.CyclistId)
                    {
                        return cyclist.HadPolkaJersey && cyclistData.IsPolkaJersey;
                    }
                }
                break;
            case PlayerObjectiveType.DEFEND_GREEN:
                if (justFinishedEtape > 1 && GameplayController.Instance != null)
                {
                    Cyclist cyclist = GameplayController.Instance.GetCyclistById(cyclistData.CyclistId);
                    if (cyclist.data.CyclistId == cyclistData.CyclistId)
                    {
                        return cyclist.HadGreenJersey && cyclistData.IsGreenJersey;
                    }
                }
                break;
            case PlayerObjectiveType.DEFEND_WHITE:
                if (justFinishedEtape > 1 && GameplayController.Instance != null)
                {
                    Cyclist cyclist = GameplayController.Instance.GetCyclistById(cyclistData.CyclistId);
                    if (cyclist.data.CyclistId == cyclistData.CyclistId)
                    {
                        return cyclist.HadWhiteJersey && cyclistData.IsWhiteJersey;
                    }
                }
                break;
            case PlayerObjectiveType.WIN_ETAPE:
                // The result must come on the objective's own etape and within the rank limit.
                return justFinishedEtape == EtapeNumber && rank < ValidationNumber;
            case PlayerObjectiveType.CROSS_HC:
                return justPassedGateType == EtapeGateType.GATE_TYPE_POLKA_HC && rank < ValidationNumber;
            case PlayerObjectiveType.CROSS_CAT1:
                // An HC climb also satisfies a category 1 objective.
                return (justPassedGateType == EtapeGateType.GATE_TYPE_POLKA_HC || justPassedGateType == EtapeGateType.GATE_TYPE_POLKA_1) && rank < ValidationNumber;
            case PlayerObjectiveType.WIN_TEAM:
                // Teams are ranked by ascending total time, in the same way as the individual time
                // classification.
                return Singleton<GameDataManager>.Instance.TeamDataDictionary.Values.OrderBy(t => t.TotalTime()).ToList().IndexOf(cyclistData.TeamData) < ValidationNumber;


        }
        return false;
    }

    /// <summary>
    /// Pays CashReward at most once per assignment. With dontSavePlayerData set, the added money is
    /// not saved until some later player save.
    /// </summary>
    public void Claim(bool dontSavePlayerData = false)
    {
        if (!Claimed && Achieved)
        {
            Claimed = true;
            Singleton<GameDataManager>.Instance.Player.Money += CashReward;
            if (!dontSavePlayerData)
            {
                DataSaver.SavePlayer(false);
            }
        }
    }

    public void SetNotClaimed()
    {
        Claimed = false;
    }

	public void LoadFromJson(string json)
	{
		Hashtable hash = (Hashtable) MiniJSON.JsonDecode(json);
		// Values are read as strings because SaveToJson writes them that way, and bool.Parse
		// accepts the True/False text that comes from concatenating a bool.
		Achieved = bool.Parse((string)hash["Achieved"]);
		AssignCount = int.Parse((string)hash["AssignCount"]);
		Shown = bool.Parse((string)hash["Shown"]);
		Claimed = bool.Parse((string)hash["Claimed"]);
		EtapeNumber = int.Parse((string)hash["EtapeNumber"]);
	}
	
	public string SaveToJson()
	{
		Hashtable hash = new Hashtable();
		// Concatenating with an empty string turns each value into text, which LoadFromJson parses
		// back.
		hash["Achieved"] = "" + Achieved;
		hash["AssignCount"] = "" + AssignCount;
		hash["Shown"] = "" + Shown;
		hash["Claimed"] = "" + Claimed;
		hash["EtapeNumber"] = "" + EtapeNumber;
		
		return MiniJSON.JsonEncode(hash);
	}

	public void Reset()
	{
		// Clears progress but keeps EtapeNumber, which AssignTourObjectives sets again for bonus
		// objectives.
		Achieved = false;
		AssignCount = 0;
		Shown = false;
		Claimed = false;
	}
}

/*
 * Writes game state through ES2 as strings, each under a fixed key or a key built from an ID, and
 * removes it again for a tour reset or a full reset. Most objects serialize themselves with
 * SaveToJson, and SavePlayer also writes the challenges, their extra data and the current
 * objectives. Current objectives are stored in two layers: numbered slot keys hold objective IDs
 * in list order, and a per-ID key holds each objective's JSON. The reset methods delete those keys
 * and call Reset on the matching in-memory objects, so saved and live state are cleared together.
 */
using System.IO;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class DataSaver
{
	//	** Methods
	public static void SaveDataVersion(string version)
	{
		// ES2.Save takes the value first and the key second, the order used by every save in this
		// class.
		ES2.Save(version, "DataVersion");
	}
	
	/// <summary>
	/// Flag-style save: the stored value is the string "true", not a bool.
	/// </summary>
	public static void SaveData(string key)
	{
		ES2.Save("true", key);
	}
	
	public static void SaveData(string key, string value)
	{
		ES2.Save(value, key);
	}
	
	/// <summary>
	/// resetTour is passed to the player's SaveToJson. The challenge data is written even when
	/// there is no player, while the objectives step runs its own player check.
	/// </summary>
	public static void SavePlayer(bool resetTour = false)
	{
		if (GameDataManager.Instance.Player != null)
		{
			string data = GameDataManager.Instance.Player.SaveToJson(resetTour);
			
			ES2.Save(data, "PlayerInfo");
		}

		SaveAchievedChallanges();
		SaveChallengesAdditionalData();

		SaveCurrentObjectives();
	}

	public static void SaveBike()
	{
		if (GameDataManager.Instance.Player != null)
		{
			string data = GameDataManager.Instance.Bike.SaveToJson();
			
			ES2.Save(data, "PlayerBikeInfo");
		}
	}

	public static void SaveCurrentObjectives()
	{
		if (GameDataManager.Instance.Player != null)
		{
			// For example, current objectives with IDs 7 and 12 give slot
			// "PlayerCurrentObjectiveInfo_0" = 7, slot "PlayerCurrentObjectiveInfo_1" = 12, and
			// their JSON under "PlayerObjectiveInfo_7" and "PlayerObjectiveInfo_12".
			List<TourObjective> objectives = TourObjectivesManager.Instance.TourObjectives;
			
			for (int i = 0; i < objectives.Count; i++)
			{
                ES2.Save(objectives[i].ID, "PlayerCurrentObjectiveInfo_" + i);

                string data = objectives[i].SaveToJson();

                ES2.Save(data, "PlayerObjectiveInfo_" + objectives[i].ID);
			}
		}
	}

    private static void SaveAchievedChallanges()
    {
        // Each challenge's JSON takes one line, so the saved text is newline-separated. An empty
        // challenge list saves an empty string.
        StringBuilder builder = new StringBuilder();

        foreach (Challenge challenge in ChallengeManager.Instance.ChallengesList)
        {
            builder.AppendLine(challenge.SaveToJson());
        }

        ES2.Save(builder.ToString(), "PlayerChallengesInfo");
    }

    public static void SaveChallengesAdditionalData()
    {
        ES2.Save(ChallengesAdditionalData.SaveToJson(), "PlayerChallengesAdditionalData");
    }

    /// <summary>
    /// Each cyclist gets its own key from its ID, so cyclist 3 is saved as "CyclistInfo_3".
    /// resetTour is passed to every cyclist's SaveToJson.
    /// </summary>
    public static void SaveCyclists(bool resetTour)
    {
        if (GameDataManager.Instance.CyclistDataList != null)
        {
            foreach (CyclistData data in GameDataManager.Instance.CyclistDataList)
            {
                string key = "CyclistInfo_" + data.CyclistId;
                string json = data.SaveToJson(resetTour);

                ES2.Save(json, key);
            }
        }
    }

    /// <summary>
    /// Saves a single cyclist under the same key pattern as SaveCyclists, always with resetTour
    /// false.
    /// </summary>
    public static void SaveCyclist(CyclistData cyclistData)
    {
        string key = "CyclistInfo_" + cyclistData.CyclistId;
        string json = cyclistData.SaveToJson(false);

        ES2.Save(json, key);
    }

    /// <summary>
    /// Each stage is saved under "EtapeInfo_" plus its EtapeId, the same key pattern SaveEtape
    /// uses.
    /// </summary>
    public static void SaveEtapes()
    {
        if (GameDataManager.Instance.CyclistDataList != null)
        {
            foreach (EtapeData data in GameDataManager.Instance.EtapeDataList)
            {
                string key = "EtapeInfo_" + data.EtapeId;
                string json = data.SaveToJson();

                ES2.Save(json, key);
            }
        }
    }

    public static void SaveEtape(EtapeData data)
    {
        string key = "EtapeInfo_" + data.EtapeId;
        string json = data.SaveToJson();

        ES2.Save(json, key);
    }


    //	Used to reset the tour data
    public static void ResetTourData()
    {
        // Clears the saved objectives, cyclists and stages and resets the live objects. The
        // player, bike and challenge keys are left alone.
        try
        {
            // The slot keys are deleted by index using the current objective count, so this loop
            // must run before the Clear below. Once the list is empty, the count is 0 and those
            // slots can no longer be reached.
            List<TourObjective> objectives = TourObjectivesManager.Instance.TourObjectives;
            
            for (int i = 0; i < objectives.Count; i++)
            {
                ES2.Delete("PlayerCurrentObjectiveInfo_" + i);
            }
            
            TourObjectivesManager.Instance.TourObjectives.Clear();
            
            // Switches to the full ObjectivesList, so the per-ID data of every objective is
            // deleted and reset, not only the data of the current ones.
            objectives = TourObjectivesManager.Instance.ObjectivesList;
            
            foreach (TourObjective obj in objectives)
            {
                if (ES2.Exists("PlayerObjectiveInfo_" + obj.ID))
                {
                    ES2.Delete("PlayerObjectiveInfo_" + obj.ID);
                }
                
                obj.Reset();
            }
            
            foreach (CyclistData data in GameDataManager.Instance.CyclistDataList)
            {
                string key = "CyclistInfo_" + data.CyclistId;
                
                if (ES2.Exists(key))
                {
                    ES2.Delete(key);
                }
                
                data.Reset();
            }
            
            foreach (EtapeData data in GameDataManager.Instance.EtapeDataList)
            {
                string key = "EtapeInfo_" + data.EtapeId;
                
                if (ES2.Exists(key))
                {
                    ES2.Delete(key);
                }
                
                data.Reset();
            }
        }
        catch (FileNotFoundException)
        {
            // A FileNotFoundException stops the remaining steps, but keys already deleted stay
            // deleted.
            Debug.LogError("Reset Tour Saves - FileNotFoundException!");
        }
    }

    public static void ResetSavedVersion()
    {
        // Deletes each name that ES2.GetFiles returns for an empty path.
        string[] files = ES2.GetFiles(string.Empty);

        foreach (string file in files)
        {
            ES2.Delete(file);
        }
    }

    //	Used to reset the game data
    public static void ResetAllData()
    {
        // Does everything ResetTourData does, and also clears the tutorial flags, the rate-app
        // flags, the player, the bike and the challenges.
        try
        {
            //	> Tutorials
            if (ES2.Exists("TutorialOutTour1"))
            {
                ES2.Delete("TutorialOutTour1");
            }

            if (ES2.Exists("TutorialOutTour2"))
            {
                ES2.Delete("TutorialOutTour2");
            }

            if (ES2.Exists("TutorialOutTour3"))
            {
                ES2.Delete("TutorialOutTour3");
            }

            if (ES2.Exists("TutorialOutTour4"))
            {
                ES2.Delete("TutorialOutTour4");
            }

            if (ES2.Exists("TutorialOutTour5"))
            {
                ES2.Delete("TutorialOutTour5");
            }

            if (ES2.Exists("TutorialOutTour6"))
            {
                ES2.Delete("TutorialOutTour6");
            }

            if (ES2.Exists("TutorialOutTour7"))
            {
                ES2.Delete("TutorialOutTour7");
            }

            if (ES2.Exists("TutorialOutTour8"))
            {
                ES2.Delete("TutorialOutTour8");
            }

            if (ES2.Exists("TutorialOutTour9"))
            {
                ES2.Delete("TutorialOutTour9");
            }

            if (ES2.Exists("TutorialOutTour10"))
            {
                ES2.Delete("TutorialOutTour10");
            }

            //	> Rate App Screen Pop up!
            if (ES2.Exists("AndroidRateApp_1"))
            {
                ES2.Delete("AndroidRateApp_1");
            }
            
            if (ES2.Exists("AndroidRateApp_2"))
            {
                ES2.Delete("AndroidRateApp_2");
            }
            
            if (ES2.Exists("AndroidRateApp_3"))
            {
                ES2.Delete("AndroidRateApp_3");
            }
            
            //	> Player Data
            if (ES2.Exists("PlayerInfo"))
            {
                ES2.Delete("PlayerInfo");
            }

            // Player and Bike are reset unconditionally and must exist. The catch only handles
            // FileNotFoundException.
            GameDataManager.Instance.Player.Reset();

            //	> Player Bike Data
            if (ES2.Exists("PlayerBikeInfo"))
            {
                ES2.Delete("PlayerBikeInfo");
            }

            GameDataManager.Instance.Bike.Reset();

            //	> Objectives
            List<TourObjective> objectives = TourObjectivesManager.Instance.TourObjectives;

            // The slot keys must be deleted before the Clear, for the same reason as in
            // ResetTourData.
            for (int i = 0; i < objectives.Count; i++)
            {
                ES2.Delete("PlayerCurrentObjectiveInfo_" + i);
            }

            TourObjectivesManager.Instance.TourObjectives.Clear();

            objectives = TourObjectivesManager.Instance.ObjectivesList;

            foreach (TourObjective obj in objectives)
            {
                if (ES2.Exists("PlayerObjectiveInfo_" + obj.ID))
                {
                    ES2.Delete("PlayerObjectiveInfo_" + obj.ID);
                }

                obj.Reset();
            }

            //	> Challenges

            ES2.Save(string.Empty, "PlayerChallengesInfo");

            ChallengeManager.Instance.ResetChallenges();

            ES2.Save(string.Empty, "PlayerChallengesAdditionalData");

            ChallengesAdditionalData.Reset();

            //	> Go through the player's cyclists and reset their data
            foreach (CyclistData data in GameDataManager.Instance.CyclistDataList)
            {
                string key = "CyclistInfo_" + data.CyclistId;

                if (ES2.Exists(key))
                {
                    ES2.Delete(key);
                }

                data.Reset();
            }

            //	> Etapes data
            foreach (EtapeData data in GameDataManager.Instance.EtapeDataList)
            {
                string key = "EtapeInfo_" + data.EtapeId;

                if (ES2.Exists(key))
                {
                    ES2.Delete(key);
                }

                data.Reset();
            }
        }
        catch (FileNotFoundException)
        {
            Debug.LogError("Reset Saves - FileNotFoundException!");
        }
    }
}

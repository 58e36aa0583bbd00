/*
 * Builds the game's static data from CSV and map text assets under Resources and then overlays the
 * player's saved progress, which is stored under string keys as JSON through ES2. Each CSV loader
 * splits a text asset into a grid with CsvReader, treats the first record as a header, and turns
 * each following record into a ScriptableObject; a save key derived from the record's id is then
 * applied on top with LoadFromJson. Some loaders depend on others running first. LoadCyclists
 * needs the dictionary from LoadTeams, and LoadEtapes pulls gates and messages from each etape's
 * map file before reading its save. LoadCurrentObjectives and LoadAchievedChallenges read lists
 * already held by the objective and challenge manager singletons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using UnityEngine;

/// <summary>
/// Holds no state of its own. Every loader that builds objects creates new instances on each call,
/// so calling one twice gives two separate sets of data.
/// </summary>
public static class DataLoader {
    /// <summary>
    /// Returns an empty string when no version has been saved, whereas LoadData returns null for a
    /// missing key. Callers comparing versions get a non-null value in every case.
    /// </summary>
    public static string LoadDataVersion() {
        if (ES2.Exists("DataVersion")) {
            return ES2.Load<string>("DataVersion");
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns the raw saved string, or null when the key is absent, so a null result marks missing
    /// data rather than an empty save.
    /// </summary>
    public static string LoadData(string key) {
        if (!ES2.Exists(key)) {
            return null;
        } else {
            return ES2.Load<string>(key);
        }
    }

    public static bool HasSavedData(string key) {
        return ES2.Exists(key);
    }

    /// <summary>
    /// A saved profile is read as JSON into a new Player. Without one, a fresh default profile is
    /// built field by field.
    /// </summary>
    public static Player LoadPlayer() {
        if (ES2.Exists("PlayerInfo")) {
            string playerInfo = ES2.Load<string>("PlayerInfo");
            Player playerLoaded = new Player();
            playerLoaded.LoadFromJson(playerInfo);
            return playerLoaded;
        } else {
            // The default profile has no team, no money and no energy points. Only the bronze
            // league is unlocked, and music and sound start on.
            Player newPlayer = new Player();
            newPlayer.Name = "NO_NAME";
            newPlayer.Team = null;
            newPlayer.CurrentEtapeId = 5;
            newPlayer.Money = 0;
            newPlayer.EnergyPointsAvailable = 0;
            newPlayer.CurrentLeagueCategory = LeagueCategory.NONE;
            newPlayer.CurrentTutorialId = 0;

            newPlayer.UnlockedLeagues = new Dictionary<LeagueCategory, bool>();
            newPlayer.UnlockedLeagues[LeagueCategory.BRONZE] = true;
            newPlayer.UnlockedLeagues[LeagueCategory.SILVER] = false;
            newPlayer.UnlockedLeagues[LeagueCategory.GOLD] = false;

            newPlayer.MusicOn = true;
            newPlayer.SoundOn = true;

            // Sixteen false entries are added, so help-screen indices 0 to 15 each have a slot
            // from the start.
            newPlayer.HelpScreensToShow = new List<bool>();
            for (int i = 0; i < 16; ++i) {
                newPlayer.HelpScreensToShow.Add(false);
            }

            return newPlayer;
        }
    }

    /// <summary>
    /// Builds the bike catalogue from the bikeupgrade CSV, then applies the saved "PlayerBikeInfo"
    /// JSON to the same BikeData, so saved state is layered over catalogue values.
    /// </summary>
    public static BikeData LoadBikeInfo() {
		BikeData bikeData = ScriptableObject.CreateInstance<BikeData>();

        TextAsset bikeDataAsset = (TextAsset)Resources.Load("Data/Bikes/bikeupgrade", typeof(TextAsset));
        string[,] grid = CsvReader.SplitCsvGrid(bikeDataAsset.text);
        
        // Record 0 is the header. The loop reads records 1 up to but not including
        // GetUpperBound(1), so the final record index is never visited; the other CSV loaders in
        // this class use the same bounds.
        for (int i = 1; i < grid.GetUpperBound(1); ++i) {
            BikePart part = ScriptableObject.CreateInstance<BikePart>();

            // Column 0 must be one of the five known part names. The first record with any other
            // value, an empty cell included, ends the loop, so no record after it is read.
            string bikePartType = grid[0, i];
            if (bikePartType.Equals("Pedals"))              part.Type = BikePartType.PEDAL;
            else if (bikePartType.Equals("Wheels"))         part.Type = BikePartType.WHEEL;
            else if (bikePartType.Equals("Handlebars"))     part.Type = BikePartType.HANDLEBAR;
            else if (bikePartType.Equals("Frames"))         part.Type = BikePartType.FRAME;
            else if (bikePartType.Equals("Shifters"))       part.Type = BikePartType.SHIFTER;
            else break;

            part.Description = grid[1, i];

            // An empty stat cell becomes 0. A non-empty cell that is not an integer makes
            // Convert.ToInt32 throw a FormatException and aborts the whole load.
            part.Price = (!grid[2, i].Equals(string.Empty)) ? Convert.ToInt32(grid[2, i]) : 0;
            part.Stamina = (!grid[3, i].Equals(string.Empty)) ? Convert.ToInt32(grid[3, i]) : 0;
            part.Speed = (!grid[4, i].Equals(string.Empty)) ? Convert.ToInt32(grid[4, i]) : 0;
            part.Cardio = (!grid[5, i].Equals(string.Empty)) ? Convert.ToInt32(grid[5, i]) : 0;
            part.Strenght = (!grid[6, i].Equals(string.Empty)) ? Convert.ToInt32(grid[6, i]) : 0;

            bikeData.AddPart(part);
        }

        // The saved JSON is applied only after every catalogue part has been added, so it can
        // refer to parts that already exist in bikeData.
        string bikeInfo = "PlayerBikeInfo";
        if (ES2.Exists(bikeInfo)) {
            string playerBikeInfoString = ES2.Load<string>(bikeInfo);
            bikeData.LoadFromJson(playerBikeInfoString);
        }
		return bikeData;
	}

    /// <summary>
    /// Reads the CSV objectives, appends three fixed bonus objectives, then applies each
    /// objective's saved progress before returning the list.
    /// </summary>
    public static List<TourObjective> LoadPlayerObjectives() {
        List<TourObjective> objectives = new List<TourObjective>();

        TextAsset playerObjectives = (TextAsset)Resources.Load("Data/PlayerObjectives/objectives", typeof(TextAsset));
        string[,] grid = CsvReader.SplitCsvGrid(playerObjectives.text);

        for (int i = 1; i < grid.GetUpperBound(1); ++i) {
            TourObjective currentObjective = ScriptableObject.CreateInstance<TourObjective>();
            // The ID is the grid record index, so the first data record gets ID 1. Column 0 is not
            // read.
            currentObjective.ID                 = i;
            currentObjective.Category           = (PlayerObjectiveCategory)Convert.ToInt16(grid[1, i]);
            currentObjective.ObjectiveEvent     = (PlayerObjectiveEvent)Convert.ToInt16(grid[2, i]);
            currentObjective.Type               = (PlayerObjectiveType)Convert.ToInt16(grid[3, i]);
            currentObjective.ValidationNumber   = Convert.ToInt16(grid[4, i]);
			// An empty etape cell becomes 0. Every other numeric column here must parse, or
			// Convert.ToInt16 throws.
			currentObjective.EtapeNumber = (grid[5, i] != string.Empty) ? Convert.ToInt16(grid[5, i]) : 0;
            currentObjective.TeamCategory       = (LeagueCategory)Convert.ToInt16(grid[6, i]);
            currentObjective.LocalizationID     = grid[7, i];
            currentObjective.IconName           = grid[8, i];
            currentObjective.CashReward         = Convert.ToInt16(grid[9, i]);
            objectives.Add(currentObjective);
        }
        // Three identical bonus objectives follow the CSV ones: win an etape, worth 1000 cash,
        // with no league and no etape number.
        for (int i = 0; i < 3; i++) {
            TourObjective currentObjective = ScriptableObject.CreateInstance<TourObjective>();
            // Count grows with each Add, so the IDs continue after the CSV ones. With 10 CSV
            // objectives (IDs 1 to 10), the bonus objectives get 11, 12 and 13.
            currentObjective.ID                 = objectives.Count+1;
            currentObjective.Category           = PlayerObjectiveCategory.BONUS;
            currentObjective.ObjectiveEvent     = PlayerObjectiveEvent.FINISH_ETAPE;
            currentObjective.Type               = PlayerObjectiveType.WIN_ETAPE;
            currentObjective.ValidationNumber   = 1;
            currentObjective.EtapeNumber        = 0;
            currentObjective.TeamCategory       = LeagueCategory.NONE;
            currentObjective.LocalizationID     = "ID_OBJECTIVES_WIN_ETAPE";
            currentObjective.IconName           = "objective_icon_arrival";
            currentObjective.CashReward         = 1000;
            objectives.Add(currentObjective);
        }
        // Saved progress is applied in place to the same list instance, which is then returned.
        objectives = LoadPlayerObjectiveAchieved(objectives);
        return objectives;
    }

    /// <summary>
    /// Mutates the given objectives and returns the same list. Objectives with no saved entry keep
    /// their CSV values.
    /// </summary>
    public static List<TourObjective> LoadPlayerObjectiveAchieved(List<TourObjective> objectives) {
        foreach (TourObjective obj in objectives) {
            // The key uses the objective's ID, so an objective with ID 4 reads
            // "PlayerObjectiveInfo_4". IDs must stay stable between runs for saves to match up.
            string playerObInfoKey = "PlayerObjectiveInfo_" + obj.ID;
            if (ES2.Exists(playerObInfoKey)) {
                string playerObjectiveInfoString = ES2.Load<string>(playerObInfoKey);
                obj.LoadFromJson(playerObjectiveInfoString);
            }
        }
        return objectives;
    }

    /// <summary>
    /// Rebuilds the active objective set from saved IDs by looking each one up in the manager's
    /// ObjectivesList, which must already be loaded.
    /// </summary>
    public static List<TourObjective> LoadCurrentObjectives() {
        List<TourObjective> objList = new List<TourObjective>();
        // The presence of key _0 is taken to mean that all five keys _0 to _4 were saved.
        // Otherwise an empty list is returned.
        if (ES2.Exists("PlayerCurrentObjectiveInfo_0")) {
            for(int i=0;i<5;i++){
                string playerCurrObInfoKey = "PlayerCurrentObjectiveInfo_" + i;
                // Saved IDs are one-based while the list is zero-based. A saved ID of 3 selects
                // ObjectivesList[2], and a saved 0 gives index -1, which throws.
                int currObIDsaved = ES2.Load<int>(playerCurrObInfoKey);
                objList.Add(Singleton<TourObjectivesManager>.Instance.ObjectivesList[currObIDsaved - 1]);
            }
        }
        if ((objList.Count > 0) && (objList.Count != 5)) {
            objList.Clear();
        }
        return objList;
    }

    /// <summary>
    /// Builds one Challenge per CSV record. Column 1 is not read.
    /// </summary>
    public static List<Challenge> LoadChallenges() {
        List<Challenge> challenges = new List<Challenge>();

        TextAsset challengesAsset = (TextAsset)Resources.Load("Data/Challanges/challanges", typeof(TextAsset));
        string[,] grid = CsvReader.SplitCsvGrid(challengesAsset.text);

        for (int i = 1; i < grid.GetUpperBound(1); ++i) {
            Challenge currentChallange = ScriptableObject.CreateInstance<Challenge>();
            currentChallange.ChallengeType = (ChallengeType)Convert.ToInt16(grid[0,i]);
			// Only the value 1 in column 2 marks a player challenge; any other integer makes it a
			// team challenge.
			currentChallange.IsPlayerChallenge = Convert.ToInt16(grid[2,i]) == 1;  
			if(!currentChallange.IsPlayerChallenge){
				// Team challenges list their team ids separated by semicolons. A cell "3;7"
				// assigns teams 3 and 7 in that order, and any piece that is not a number throws.
				string[] teams = grid[3,i].Split(';');
				foreach(string team in teams){
					int teamid = Convert.ToInt16(team);
					if(currentChallange.IsPlayerChallenge && teamid > 0){
						Debug.LogWarning("Challenge loading warning - challenge is PLAYER challenge but have team specified like TEAM challenge");
						continue;
					}
                    currentChallange.LoadOnlyAssign(teamid);
				}
			}
			// Columns 4 to 10 hold localization ids, their integer parameters, the cash reward and
			// the icon index. Every numeric column must parse.
			currentChallange.DescriptionLocalizationId = grid[4,i];
			currentChallange.DescriptionLocalizationSpecialParameter = Convert.ToInt16(grid[5,i]);
			currentChallange.DescriptionLocalizationAdditionalParameter = Convert.ToInt16(grid[6,i]);
			currentChallange.DescriptionLocalizationAdditionalCATParameter = Convert.ToInt16(grid[7,i]);
			currentChallange.TitleLocalizationId = grid[8,i];
			currentChallange.CashReward = Convert.ToInt32 (grid[9,i]);
			currentChallange.iconVisual = Convert.ToInt16 (grid[10,i]);
            challenges.Add(currentChallange);
        }
        return challenges;
    }

    /// <summary>
    /// Must run after ChallengeManager.ChallengesList is filled, because it does nothing while that
    /// list is null or empty.
    /// </summary>
    public static void LoadAchievedChallenges() {
        if ((Singleton<ChallengeManager>.Instance.ChallengesList != null) && (Singleton<ChallengeManager>.Instance.ChallengesList.Count > 0)) {
            if (ES2.Exists("PlayerChallengesInfo")) {
                string playerChallengesInfoString = ES2.Load<string>("PlayerChallengesInfo");
                if (playerChallengesInfoString.Length > 0) {
                    // The save holds one JSON entry per line, split on the newline sequence of the
                    // platform the game runs on.
                    string[] strings = playerChallengesInfoString.Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.None);
                    // Entries are matched to challenges by position. With 3 saved lines and 5
                    // challenges, only the first 3 challenges are updated; surplus lines are
                    // ignored.
                    for (int i = 0; i < strings.Length && (i < Singleton<ChallengeManager>.Instance.ChallengesList.Count); i++) {
                        Singleton<ChallengeManager>.Instance.ChallengesList[i].LoadFromJson(strings[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// An empty saved string is skipped, so ChallengesAdditionalData keeps its current state.
    /// </summary>
    public static void LoadChallengesAdditionalData() {
        if (ES2.Exists("PlayerChallengesAdditionalData")) {
            string playerChallengesInfoString = ES2.Load<string>("PlayerChallengesAdditionalData");
            if (playerChallengesInfoString.Length > 0) {
                ChallengesAdditionalData.LoadFromJson(playerChallengesInfoString);
            }
        }
    }

    /// <summary>
    /// Builds the team table keyed by TeamId from column 9. Columns 2 to 4 are not read.
    /// </summary>
    public static Dictionary<int, TeamData> LoadTeams() {
        Dictionary<int, TeamData> teamsDictionary = new Dictionary<int, TeamData>();

        TextAsset teamsAsset = (TextAsset)Resources.Load("Data/Teams/teams", typeof(TextAsset));
        string[,] grid = CsvReader.SplitCsvGrid(teamsAsset.text);

        for (int i = 1; i < grid.GetUpperBound(1); ++i) {
            TeamData currentTeam = ScriptableObject.CreateInstance<TeamData>();
            currentTeam.FullName = grid[0, i];
            currentTeam.ShortName = grid[1, i];
            currentTeam.Nationality = (Nationality)Convert.ToInt16(grid[5, i]);
            currentTeam.TeamId = Convert.ToInt16(grid[9, i]);
            currentTeam.Category = (LeagueCategory)Convert.ToInt16(grid[10, i]);
            // Jersey colors are appended in column order 6, 7, 8, so index 0 of JerseyColors comes
            // from column 6.
            currentTeam.JerseyColors.Add(ColorHelper.GetColorFromHex(grid[6, i]));
            currentTeam.JerseyColors.Add(ColorHelper.GetColorFromHex(grid[7, i]));
            currentTeam.JerseyColors.Add(ColorHelper.GetColorFromHex(grid[8, i]));
            currentTeam.JerseyPatternId = Convert.ToInt32(grid[11, i]);

            // Dictionary.Add throws on a repeated TeamId, so each record's column 9 must be
            // unique.
            teamsDictionary.Add(currentTeam.TeamId, currentTeam);
        }

        return teamsDictionary;
    }

    /// <summary>
    /// Builds cyclists from the CSV, links each one to its team from the given dictionary, and
    /// applies each cyclist's save.
    /// </summary>
    public static List<CyclistData> LoadCyclists(Dictionary<int, TeamData> teams) {
        List<CyclistData> cyclists = new List<CyclistData>();

        TextAsset cyclistsAsset = (TextAsset)Resources.Load("Data/Cyclists/cyclists", typeof(TextAsset));
        string[,] grid = CsvReader.SplitCsvGrid(cyclistsAsset.text);

        for (int i = 1; i < grid.GetUpperBound(1); ++i) {
            CyclistData currentCyclist = ScriptableObject.CreateInstance<CyclistData>();

            // The ID is the record index, which also forms the save key "CyclistInfo_<id>", so
            // reordering CSV records shifts which save belongs to which cyclist.
            currentCyclist.CyclistId = i;
            currentCyclist.FullName = grid[0, i];
            currentCyclist.ShortName = grid[1, i];
            currentCyclist.Type = (CyclistType)Convert.ToInt16(grid[2, i]);
            // IsLeader is set only when column 3 is 1; any other value leaves the field's default.
            if (Convert.ToInt16(grid[3, i]) == 1) {
                currentCyclist.IsLeader = true;
            }
            currentCyclist.Age = Convert.ToInt16(grid[4, i]);
            currentCyclist.Height = Convert.ToInt16(grid[5, i]);
            currentCyclist.Weight = Convert.ToInt16(grid[6, i]);
            currentCyclist.Nationality = (Nationality)Convert.ToInt16(grid[7, i]);

            currentCyclist.StaminaParam = Convert.ToInt16(grid[8, i]);
            currentCyclist.SpeedParam = Convert.ToInt16(grid[9, i]);
            currentCyclist.CardioParam = Convert.ToInt16(grid[10, i]);
            currentCyclist.StrengthParam = Convert.ToInt16(grid[11, i]);

            currentCyclist.TeamId = Convert.ToInt16(grid[12, i]);
            currentCyclist.CyclistValue = Convert.ToInt16(grid[13, i]);
            currentCyclist.Reactiveness = Convert.ToInt16(grid[14, i]);

            cyclists.Add(currentCyclist);
        }

        // The save lookup sits inside the team loop, so each cyclist's saved JSON is applied once
        // per team in the dictionary. With an empty dictionary no saves are applied and no team
        // links are made.
        foreach (TeamData team in teams.Values) {
            foreach (CyclistData cyclist in cyclists) {
                // A cyclist whose TeamId matches no team keeps TeamData unset and appears in no
                // team's list.
                if (cyclist.TeamId == team.TeamId) {
                    team.CyclistsDataList.Add(cyclist);
                    cyclist.TeamData = team;
                }

                string cyclistSaveKey = "CyclistInfo_" + cyclist.CyclistId;
                if (ES2.Exists(cyclistSaveKey)) {
                    string playerCyclistInfoLoaded = ES2.Load<string>(cyclistSaveKey);
                    cyclist.LoadFromJson(playerCyclistInfoLoaded);
                }
            }
        }
        return cyclists;
    }

    /// <summary>
    /// Builds etapes from the etapes CSV. Each etape also gets its gates, messages and elevation
    /// from its map file, and its save is applied afterwards.
    /// </summary>
    public static List<EtapeData> LoadEtapes() {
        List<EtapeData> etapes = new List<EtapeData>();

        TextAsset etapesAsset = (TextAsset)Resources.Load("Data/Maps/etapes", typeof(TextAsset));
        string[,] grid = CsvReader.SplitCsvGrid(etapesAsset.text);

        // Holds the record index of the first normal or time-trial etape, or -1 until one is seen.
        // It is the base for numbering etapes within the tour.
        int etapeTourIdStarter = -1;
        for (int i = 1; i < grid.GetUpperBound(1); ++i) {
            // Records with no name are skipped, but EtapeId still uses the record index, so ids
            // can have gaps. If record 3 is empty, the ids run 1, 2, 4.
            if (grid[0, i] == null || grid[0, i] == string.Empty)
                continue;

            EtapeData currentEtape = ScriptableObject.CreateInstance<EtapeData>();
            currentEtape.EtapeId = i;
            currentEtape.Name = grid[0, i];
            // Empty date cells become 0. Columns 6 and 8 are not read.
            currentEtape.DayOfTheWeek = grid[1,i] != string.Empty ? Int32.Parse(grid[1,i]) : 0; 
            currentEtape.DayOfTheMonth = grid[2,i] != string.Empty ? Int32.Parse(grid[2,i]) : 0; 
            currentEtape.Month = grid[3,i] != string.Empty ? Int32.Parse(grid[3,i]) : 0;
            currentEtape.DateLocalizationTag = grid[4,i];
            currentEtape.StartCity = grid[5, i];
            currentEtape.EndCity = grid[7, i];
            // Invariant culture means "12.5" parses the same on every system locale, and a comma
            // decimal would not be read as a decimal point.
            currentEtape.DistanceKM = float.Parse(grid[9, i], CultureInfo.InvariantCulture);
            currentEtape.Type = (EtapeType)(Int32.Parse(grid[10, i]));
            currentEtape.MapFileName = grid[11, i];
            currentEtape.EnvironmentType = Int32.Parse(grid[12, i]);
            currentEtape.FinishType = (EtapeFinishType)(grid[13, i] != string.Empty ? Int32.Parse(grid[13, i]) : 0);
            currentEtape.TimeFakingMultiplicator = Single.Parse(grid[14, i], CultureInfo.InvariantCulture);
            currentEtape.TerrainType = (EtapeTerrainType)(Int32.Parse(grid[15, i]));
            
            // Only the exact string "1" marks an etape as mythical.
            currentEtape.IsMythical = (grid[16,i] == "1" ? true : false);
            currentEtape.Country = (Nationality)(int.Parse(grid[17,i]));

            if ( currentEtape.Type == EtapeType.ETAPE_NORMAL ||
                 currentEtape.Type == EtapeType.ETAPE_TIME_TRIAL)
            {
                if ( etapeTourIdStarter < 0 )
                    etapeTourIdStarter = i;
                // Numbering counts from the first tour etape's record, including skipped and
                // non-tour records in between. If the first tour etape is record 4, record 7 gets
                // EtapeTourId 4.
                currentEtape.EtapeTourId = i - etapeTourIdStarter + 1;
            }
            
            // Map data is loaded before the save, so saved JSON can refer to gates that already
            // exist.
            currentEtape = LoadEtapeGatesAndMessages(currentEtape);
            string etapeSaveKey = "EtapeInfo_" + currentEtape.EtapeId;
            if (ES2.Exists(etapeSaveKey)) {
                string etapeInfoLoaded = ES2.Load<string>(etapeSaveKey);
                currentEtape.LoadFromJson(etapeInfoLoaded);
            }

            etapes.Add(currentEtape);
        }
        return etapes;
    }
    
    /// <summary>
    /// Reads a TMX-style map XML named by MapFileName. The first "data" element supplies elevation
    /// and gates, and "objectgroup" objects add gate details or messages, keyed by tile position.
    /// </summary>
    public static EtapeData LoadEtapeGatesAndMessages(EtapeData etapeData)
	{
		Dictionary<int, EtapeGateData> tempEtapeGatesDictionary = new Dictionary<int, EtapeGateData>();
		Dictionary<int, EtapeMessageData> tempEtapeMessagesDictionary = new Dictionary<int, EtapeMessageData>();
		// Object x coordinates in the map are in pixels and are divided by this size to find their
		// tile.
		int tileSize = 32;		// in pixels
		
		TextAsset xmlTextAsset = Resources.Load("Data/Maps/" + etapeData.MapFileName) as TextAsset;
		StringReader strreader = new StringReader(xmlTextAsset.text);
		using (XmlReader reader = XmlReader.Create(strreader)) {
            while (reader.Read()) {
                if (reader.IsStartElement()) {
                    switch (reader.Name) 
					{
					// The text inside data is read as lines. The first line is discarded, the
					// second is the elevation layer and the third is the gate layer.
					case "data":
						reader.Read();
	                    StringReader sreader = new StringReader(reader.Value);
						sreader.ReadLine();
						string[] elevationLines = sreader.ReadLine().Split(',');
						int[] values = new int[elevationLines.Length];
						// values[0] is the starting height 0. values[k] holds the running height
						// after tile k-1, so the array is one longer than the number of tiles
						// processed.
						int next = 1;
						int height = 0;
						values[0] = height;
						
						// The last split entry is excluded. For tiles LIGHT_ASC, HARD_ASC and
						// HARD_DESC, values becomes 0, 1, 3, 1, and other tile types keep the
						// height unchanged.
						for (int i = 0; i < elevationLines.Length - 1; ++i) {
							string value = elevationLines[i];
							MapRoadType tile = MapRoadType_TMXMapping.GetMapRoadType(value);
							if (tile == MapRoadType.LIGHT_ASC)
								++height;
							else if (tile == MapRoadType.HARD_ASC)
								height += 2;
							else if (tile == MapRoadType.LIGHT_DESC)
								--height;
							else if (tile == MapRoadType.HARD_DESC)
								height-=2;
							values[next] = height;
							next++;
						}
						
						etapeData.RawData = values;
						
						// Gate codes are matched against MapRoadType values. Codes outside the
						// listed cases add no gate, and a non-numeric entry makes int.Parse throw.
						string[] gateLines = sreader.ReadLine().Split(',');
						for(int i = 0; i < gateLines.Length - 1; ++i) {
							EtapeGateType addGateType = EtapeGateType.GATE_TYPE_NONE;
							
							int gateVal = int.Parse(gateLines[i]);
							switch (gateVal) {
							
							case (int)MapRoadType.RESTOCK:
								addGateType = EtapeGateType.GATE_TYPE_RESTOCK;
								break;
							case (int)MapRoadType.INTERMEDIATE_SPRINT: 
								addGateType = EtapeGateType.GATE_TYPE_INTERMEDIATE_SPRINT;
								break;
							case (int)MapRoadType.POLKA_HC: 
								addGateType = EtapeGateType.GATE_TYPE_POLKA_HC;
								break;
							case (int)MapRoadType.POLKA_1: 
								addGateType = EtapeGateType.GATE_TYPE_POLKA_1;
								break;
							case (int)MapRoadType.POLKA_2: 
								addGateType = EtapeGateType.GATE_TYPE_POLKA_2;
								break;
							case (int)MapRoadType.POLKA_3: 
								addGateType = EtapeGateType.GATE_TYPE_POLKA_3;
								break;
							case (int)MapRoadType.POLKA_4: 
								addGateType = EtapeGateType.GATE_TYPE_POLKA_4;
								break;
							}

							// Gates are keyed by tile index, and their TilePosition equals that
							// key.
							if (addGateType != EtapeGateType.GATE_TYPE_NONE) {
								EtapeGateData addGateData = ScriptableObject.CreateInstance<EtapeGateData>();
								addGateData.Type = addGateType;
								addGateData.TilePosition = i;
								tempEtapeGatesDictionary.Add(i, addGateData);
							}

                            // Index Length-2 is the last tile processed. An existing gate there is
                            // marked as the finish; otherwise a finish gate named after EndCity is
                            // created. Either way it becomes LastGate.
                            if (i == (gateLines.Length-2)) {
                                if (!tempEtapeGatesDictionary.ContainsKey(i)) {
                                    EtapeGateData addGateData = ScriptableObject.CreateInstance<EtapeGateData>();
                                    addGateData.Type = EtapeGateType.GATE_TYPE_FINISH_LINE;
									addGateData.Name = etapeData.EndCity;
                                    addGateData.TilePosition = i;
                                    addGateData.IsFinishLine = true;
                                    tempEtapeGatesDictionary.Add(i, addGateData);
									etapeData.LastGate = addGateData;
                                }
                                else {
                                    tempEtapeGatesDictionary[i].IsFinishLine = true;
									etapeData.LastGate = tempEtapeGatesDictionary[i];
                                }
                            }
							// Adds the start gate named after StartCity at tile 0. Add throws if
							// tile 0 already holds a gate, whether from a gate code or from a
							// one-tile map whose finish is also tile 0.
							if (i == 0) {
								EtapeGateData addGateData = ScriptableObject.CreateInstance<EtapeGateData>();
								addGateData.Type = EtapeGateType.GATE_TYPE_START_LINE;
								addGateData.Name = etapeData.StartCity;
								addGateData.TilePosition = i;
								addGateData.IsFinishLine = false;
								tempEtapeGatesDictionary.Add(i, addGateData);
							}
							
						}
					break;
					// Reads nodes until the closing objectgroup. Each object element becomes gate
					// detail or a message, depending on whether its tile already holds a gate.
					case "objectgroup":
						while (reader.Read() && reader.Name != "objectgroup") {
							if (reader.NodeType != XmlNodeType.EndElement && reader.Name == "object") {
								reader.MoveToAttribute("x");
								// Integer division truncates, so x = 100 pixels gives tile 3.
								int positionX = int.Parse(reader.Value) / (tileSize);
								
								bool gateExists = false;
								// When a gate sits on this object's tile, the object's properties
								// fill that gate's name, summit length and summit percentage.
								// Unknown property names are ignored.
								foreach (EtapeGateData gate in tempEtapeGatesDictionary.Values) {
									if (gate.TilePosition == positionX) {
										gateExists = true;
										reader.ReadToFollowing("properties");
										while (reader.Read() && reader.Name != "properties") {
											if (reader.Name == "property") {
												reader.MoveToAttribute("name");
												switch(reader.Value)
												{
													case "name":
														reader.MoveToAttribute("value");
														gate.Name = reader.Value;
														break;
													case "summitlength":
														reader.MoveToAttribute("value");
														// Decimal commas are turned into dots before
														// parsing in the invariant culture.
														gate.SummitLength = float.Parse(reader.Value.Replace(",", "."), CultureInfo.InvariantCulture);
														break;
													case "summitpercent":
														reader.MoveToAttribute("value");
														gate.SummitPercentage = float.Parse(reader.Value.Replace(",", "."), CultureInfo.InvariantCulture);
														break;
												}
											}
										}
									}
								}
								
								// Objects on tiles without a gate become messages carrying a name
								// and a speech localization tag.
								if (!gateExists) {	// Creating a message
									EtapeMessageData message = ScriptableObject.CreateInstance<EtapeMessageData>();
									message.TilePosition = positionX;
									reader.ReadToFollowing("properties");
									while (reader.Read() && reader.Name != "properties") {
										if (reader.Name == "property") {
											reader.MoveToAttribute("name");
											switch(reader.Value)
											{
												case "name":
													reader.MoveToAttribute("value");
													message.Name = reader.Value;
													break;
												case "speech":
													reader.MoveToAttribute("value");
													message.LocalizationTag = reader.Value;
													break;
											}
										}
									}
									// Messages are keyed by tile, so two message objects on the
									// same tile make Add throw.
									tempEtapeMessagesDictionary.Add(positionX, message);
								}
							}
						}
						break;
                    }
                }
            }
            reader.Close();
        }

        // The dictionaries replace any the etape held before, so each call rebuilds gates and
        // messages from the map alone.
        etapeData.EtapeGateDataDictionary = tempEtapeGatesDictionary;
        etapeData.EtapeMessageDataDictionary = tempEtapeMessagesDictionary;

        // Every gate gets a back-reference to its etape.
        foreach (EtapeGateData gateData in tempEtapeGatesDictionary.Values) {
            gateData.EtapeData = etapeData;
        }
        return etapeData;
	}

	// CAUTION!!! This function hardly relies on the 15th and 16th row in etapes.csv to be aligned with the EtapeTerrainType !!!
	public static int[][] LoadGapOverPelotonParameters()
	{
		// The array has one slot per terrain type; each is assigned below.
		int[][] values = new int[ System.Enum.GetValues( typeof(EtapeTerrainType) ).Length ][];
        
        // Record 0 and column 0 of this grid are not read, so they can hold labels.
        TextAsset gopoParamsFile = (TextAsset)Resources.Load("Data/Parameters/GapOverPeloton", typeof(TextAsset));
        string[,] grid = CsvReader.SplitCsvGrid(gopoParamsFile.text);

		// Columns 1 to 3 (Hard, Light, Karoo) hold the parameters, each column's two thresholds in
		// rows 1 and 2. Some terrain types share one array instance, so changing one of them
		// changes the other too.
		int[] hardThresholds = new int[] { Int32.Parse(grid[1,1]), Int32.Parse(grid[1,2]) };
		int[] lightThresholds = new int[] { Int32.Parse(grid[2,1]), Int32.Parse(grid[2,2]) };
		int[] karooThresholds = new int[] { Int32.Parse(grid[3,1]), Int32.Parse(grid[3,2]) };
		values[(int)EtapeTerrainType.HARD_TERRAIN] = hardThresholds;
		values[(int)EtapeTerrainType.TIME_TRIAL] = hardThresholds;
		values[(int)EtapeTerrainType.LIGHT_TERRAIN] = lightThresholds;
		values[(int)EtapeTerrainType.KAROO] = karooThresholds;
		values[(int)EtapeTerrainType.VERY_HARD_TERRAIN] = karooThresholds;
		return values;
    }
    
    /// <summary>
    /// Builds the parameters of actions 1 to 7. Here the first grid index selects the action and
    /// the second selects the parameter, the reverse of the loaders that step through records by
    /// their second index.
    /// </summary>
    public static CyclistActionData[] LoadCyclistLogic() {
        TextAsset logicAsset = (TextAsset) Resources.Load("Data/Cyclists/cyclistLogic", typeof(TextAsset));
        string[,] grid = CsvReader.SplitCsvGrid(logicAsset.text);

        // Action types are used directly as indices, so the array has one extra slot. Slot 0 stays
        // null.
        CyclistActionData[] cyclistActionsLoadedData = new CyclistActionData[System.Enum.GetValues(typeof(CyclistActionType)).Length + 1];

        // Parameter index layout: action time 2, cooldown 3, maximum heartbeat 4, per-terrain
        // values starting at 6, average-road bonuses starting at 32, group bonuses starting at 51.
        // Index 5 and the ranges 21 to 31 and 44 to 50 are not read.
        int actionRow               = 2;
        int actionValueFlatCollumn  = 6;
        int actionAvgFlatCollumn    = 32;
        int actionGroupBonusCollumn = 51;
        // Values 1 to 7 are cast to action types, so only those seven slots are filled; slots
        // beyond 7 stay null.
        for (int i = 1; i <= 7; i++) {
            int actionRowCurrent = i;

            CyclistActionData action = ScriptableObject.CreateInstance<CyclistActionData>();
            action.Type = (CyclistActionType)actionRowCurrent;
            action.SetDefaultActionTime                         (float.Parse(grid[actionRowCurrent, actionRow], CultureInfo.InvariantCulture));
            action.SetDefaultActionCooldownTime                 (float.Parse(grid[actionRowCurrent, actionRow + 1], CultureInfo.InvariantCulture));
            action.SetDefaultMaximumHeartbeat                   (int.Parse  (grid[actionRowCurrent, actionRow + 2]));

            // Three blocks of five terrains follow: energy at 6 to 10, heartbeat change at 11 to
            // 15 and acceleration at 16 to 20.
            action.EnergyDefaultConsumption[(int)CyclistActionTerrain.FLAT] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn], CultureInfo.InvariantCulture);
            action.EnergyDefaultConsumption[(int)CyclistActionTerrain.ASCENDING_SOFT] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn + 1], CultureInfo.InvariantCulture);
            action.EnergyDefaultConsumption[(int)CyclistActionTerrain.DESCENDING_SOFT] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn + 2], CultureInfo.InvariantCulture);
            action.EnergyDefaultConsumption[(int)CyclistActionTerrain.ASCENDING_HARD] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn + 3], CultureInfo.InvariantCulture);
            action.EnergyDefaultConsumption[(int)CyclistActionTerrain.DESCENDING_HARD] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn + 4], CultureInfo.InvariantCulture);

            action.HeartbeatDefaultChange[(int)CyclistActionTerrain.FLAT] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn + 5], CultureInfo.InvariantCulture);
            action.HeartbeatDefaultChange[(int)CyclistActionTerrain.ASCENDING_SOFT] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn + 6], CultureInfo.InvariantCulture);
            action.HeartbeatDefaultChange[(int)CyclistActionTerrain.DESCENDING_SOFT] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn + 7], CultureInfo.InvariantCulture);
            action.HeartbeatDefaultChange[(int)CyclistActionTerrain.ASCENDING_HARD] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn + 8], CultureInfo.InvariantCulture);
            action.HeartbeatDefaultChange[(int)CyclistActionTerrain.DESCENDING_HARD] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn + 9], CultureInfo.InvariantCulture);

            action.AccelerationDefault[(int)CyclistActionTerrain.FLAT] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn + 10], CultureInfo.InvariantCulture);
            action.AccelerationDefault[(int)CyclistActionTerrain.ASCENDING_SOFT] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn + 11], CultureInfo.InvariantCulture);
            action.AccelerationDefault[(int)CyclistActionTerrain.DESCENDING_SOFT] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn + 12], CultureInfo.InvariantCulture);
            action.AccelerationDefault[(int)CyclistActionTerrain.ASCENDING_HARD] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn + 13], CultureInfo.InvariantCulture);
            action.AccelerationDefault[(int)CyclistActionTerrain.DESCENDING_HARD] = float.Parse(grid[actionRowCurrent, actionValueFlatCollumn + 14], CultureInfo.InvariantCulture);
            
            // Each bonus block fills four slots in this order, the first column going to the FLAT
            // slot.
            action.BonusesOrPenaltiesOnAverageFlatRoad[(int)CyclistActionTerrain.FLAT] = float.Parse(grid[actionRowCurrent, actionAvgFlatCollumn], CultureInfo.InvariantCulture);            
            // Bonus indices run 32 to 35 for the flat block, 36 to 39 for the descending block and
            // 40 to 43 for the ascending block. The DESCENDING_HARD slot of these arrays is not
            // set here.
            action.BonusesOrPenaltiesOnAverageFlatRoad[(int)CyclistActionTerrain.ASCENDING_SOFT] = float.Parse(grid[actionRowCurrent, actionAvgFlatCollumn + 1], CultureInfo.InvariantCulture);
            action.BonusesOrPenaltiesOnAverageFlatRoad[(int)CyclistActionTerrain.DESCENDING_SOFT] = float.Parse(grid[actionRowCurrent, actionAvgFlatCollumn + 2], CultureInfo.InvariantCulture);
            action.BonusesOrPenaltiesOnAverageFlatRoad[(int)CyclistActionTerrain.ASCENDING_HARD] = float.Parse(grid[actionRowCurrent, actionAvgFlatCollumn + 3], CultureInfo.InvariantCulture);
            action.BonusesOrPenaltiesOnAverageDescendingRoad[(int)CyclistActionTerrain.FLAT] = float.Parse(grid[actionRowCurrent, actionAvgFlatCollumn + 4], CultureInfo.InvariantCulture);
            action.BonusesOrPenaltiesOnAverageDescendingRoad[(int)CyclistActionTerrain.ASCENDING_SOFT] = float.Parse(grid[actionRowCurrent, actionAvgFlatCollumn + 5], CultureInfo.InvariantCulture);
            action.BonusesOrPenaltiesOnAverageDescendingRoad[(int)CyclistActionTerrain.DESCENDING_SOFT] = float.Parse(grid[actionRowCurrent, actionAvgFlatCollumn + 6], CultureInfo.InvariantCulture);
            action.BonusesOrPenaltiesOnAverageDescendingRoad[(int)CyclistActionTerrain.ASCENDING_HARD] = float.Parse(grid[actionRowCurrent, actionAvgFlatCollumn + 7], CultureInfo.InvariantCulture);
            action.BonusesOrPenaltiesOnAverageAscendingRoad[(int)CyclistActionTerrain.FLAT] = float.Parse(grid[actionRowCurrent, actionAvgFlatCollumn + 8], CultureInfo.InvariantCulture);
            action.BonusesOrPenaltiesOnAverageAscendingRoad[(int)CyclistActionTerrain.ASCENDING_SOFT] = float.Parse(grid[actionRowCurrent, actionAvgFlatCollumn + 9], CultureInfo.InvariantCulture);
            action.BonusesOrPenaltiesOnAverageAscendingRoad[(int)CyclistActionTerrain.DESCENDING_SOFT] = float.Parse(grid[actionRowCurrent, actionAvgFlatCollumn + 10], CultureInfo.InvariantCulture);
            action.BonusesOrPenaltiesOnAverageAscendingRoad[(int)CyclistActionTerrain.ASCENDING_HARD] = float.Parse(grid[actionRowCurrent, actionAvgFlatCollumn + 11], CultureInfo.InvariantCulture);

            // Group bonuses are read from indices 51, 52 and 53: peloton first, then groups of 3
            // to 5 riders, then groups of 1 to 2.
            action.GroupBonusForBeingInPeleton = float.Parse(grid[actionRowCurrent, actionGroupBonusCollumn], CultureInfo.InvariantCulture);
            action.GroupBonusForBeingInEchapeOrFollowersOf3To5Riders = float.Parse(grid[actionRowCurrent, actionGroupBonusCollumn + 1], CultureInfo.InvariantCulture);
            action.GroupBonusForBeingInEchapeOrFollowersOf1To2Riders = float.Parse(grid[actionRowCurrent, actionGroupBonusCollumn + 2], CultureInfo.InvariantCulture);

            // Each action is stored at the index of its type value, so it can be looked up as
            // cyclistActionsLoadedData[(int)type].
            cyclistActionsLoadedData[((int)action.Type)] = action;
        }
        return cyclistActionsLoadedData;
    }
}

/*
 * Describes one stage and holds the gate results recorded during play. SaveToJson writes each
 * gate's ranking of cyclist IDs and its times as comma-joined strings. LoadFromJson writes them
 * back only into gates already in EtapeGateDataDictionary, so the dictionary must be filled with
 * the stage's gates before saved results are loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EtapeData : ScriptableObject
{
    public int EtapeId;
    public int EtapeTourId;
    public string Name;
    public int DayOfTheWeek;
    public int DayOfTheMonth;
    public int Month;
    public string DateLocalizationTag;
    public string StartCity;
    public string EndCity;
    public float DistanceKM;
    public EtapeType Type;
    public string MapFileName;
    public int EnvironmentType; // Ainda nao eh usado
    public EtapeFinishType FinishType;
    public float TimeFakingMultiplicator; // Ainda nao eh usado
    public EtapeGateData LastGate;
    public EtapeTerrainType TerrainType;
    public bool IsMythical;
    public Nationality Country;
    public int[] RawData;
    public Dictionary<int, EtapeGateData> EtapeGateDataDictionary = new Dictionary<int, EtapeGateData>();// seu indice sera a posicao do tile no mapa
    public Dictionary<int, EtapeMessageData> EtapeMessageDataDictionary = new Dictionary<int, EtapeMessageData>();

    public void LoadFromJson(string json)
    {
        Hashtable ht = (Hashtable)MiniJSON.JsonDecode(json);

        ArrayList gatesDataHashtableArrayList = (ArrayList)ht["Gates"];
        foreach (Hashtable gateSaveDataHashtable in gatesDataHashtableArrayList)
        {
            int savedTilePosition = Int32.Parse((string)gateSaveDataHashtable["TilePosition"]);

            // A saved gate whose tile position has no entry is skipped with an error log; gates
            // that were never saved keep their current lists.
            if (EtapeGateDataDictionary.ContainsKey(savedTilePosition))
            {
                EtapeGateData etapeGateData = EtapeGateDataDictionary[savedTilePosition];
                etapeGateData.TilePosition = savedTilePosition;

                // Ranking
                etapeGateData.Ranking.Clear();
                string rankingString = (string)gateSaveDataHashtable["Ranking"];
                string[] rankingArray = rankingString.Split(new Char[] {
                    ','
                });
                // Saved strings end with a comma, so Split leaves an empty last element that the
                // loop skips: "3,7," gives 3 and 7, and an empty string adds nothing.
                for (int i = 0; i < rankingArray.Length - 1; i++)
                {
                    string r = rankingArray[i];
                    etapeGateData.Ranking.Add(Int32.Parse(r));
                }

                // Cyclists times
                etapeGateData.CyclistsTime.Clear();
                string cyclistsTime = (string)gateSaveDataHashtable["CyclistsTime"];
                string[] cyclistsTimeArray = cyclistsTime.Split(new Char[] {
                    ','
                });
                // Same trailing-comma rule; the times are parsed with Single.Parse.
                for (int i = 0; i < cyclistsTimeArray.Length - 1; i++)
                {
                    string r = cyclistsTimeArray[i];
                    etapeGateData.CyclistsTime.Add(Single.Parse(r));
                }
            }
            else
            {
                Debug.LogError("Etape gate data loading error of map etape number: " + EtapeId + ", tourId: " + EtapeTourId + ", errorTilePosition: " + savedTilePosition);
            }
        }
    }

    public string SaveToJson()
    {
        Hashtable ht = new Hashtable();
        ArrayList arrayList = new ArrayList();

        foreach (EtapeGateData etapeGateData in EtapeGateDataDictionary.Values)
        {
            Hashtable gateSaveData = new Hashtable();
            gateSaveData["TilePosition"] = string.Empty + etapeGateData.TilePosition;

            string rankingString = string.Empty;
            foreach (int r in etapeGateData.Ranking)
            {
                // Every value is followed by a comma, the format that the Length - 1 loops in
                // LoadFromJson expect.
                rankingString = rankingString + r + ",";
            }

            gateSaveData["Ranking"] = rankingString;

            string cyclistsTimeString = string.Empty;
            foreach (float r in etapeGateData.CyclistsTime)
            {
                cyclistsTimeString = cyclistsTimeString + r + ",";
            }

            gateSaveData["CyclistsTime"] = cyclistsTimeString;
            arrayList.Add(gateSaveData);
        }

        ht["Gates"] = arrayList;
        return MiniJSON.JsonEncode(ht);
    }

    /// <summary>
    /// Clears only each gate's recorded results; the gates themselves stay in the dictionary.
    /// </summary>
    public void Reset()
    {
        foreach (EtapeGateData etapeGateData in EtapeGateDataDictionary.Values)
        {
            etapeGateData.CyclistsTime.Clear();
            etapeGateData.Ranking.Clear();
        }
    }

    public EtapeData()
    {
    }
}

using System;





using UnityEngine;



/// <summary>
/// Lookup table of objective numbers in a fixed order; entries are read by position, so keep the
/// order.
/// </summary>
public static class AIObjective_NNFile

{

    public static int[] nn_file = new int[] { 3, 4, 5, 6, 1, 2, 7, 8, 10, 11, 9, 12, 13, 14, 15, 16, 18, 19, 17, 20, 21 };

} // AIObjective_NNFile


public static class MapRoadType_TMXMapping
{
    /// <summary>
    /// The index of each TMX value is the MapRoadType value it maps to, so this order must match
    /// the enum order.
    /// </summary>
    public static string[] tmxValues = new string[] { "2", "4", "12", "6", "14", "20", "21", "22", "23", "24", "25", "26", "27" };


    public static MapRoadType GetMapRoadType(string tmx_value)
    {
        for (int i = 0; i < tmxValues.Length; i++)
        {
            if (tmx_value.Equals(tmxValues[i]))
                return (MapRoadType)i;
        }

        // Unknown TMX values fall back to FLAT; a null tmx_value throws on Equals.
        return MapRoadType.FLAT;
    }
} // MapRoadType_TMXMapping

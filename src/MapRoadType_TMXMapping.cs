/// <summary>
/// Maps a TMX tile value to MapRoadType by its position in tmxValues and casts that index to the
/// enum, so the array order must follow the enum order; unmatched values return FLAT.
/// </summary>
public static class MapRoadType_TMXMapping
{
    public static string[] tmxValues = new string[] { "2", "4", "12", "6", "14", "20", "21", "22", "23", "24", "25", "26", "27" };


    public static MapRoadType GetMapRoadType(string tmx_value)
    {
        for (int i = 0; i < tmxValues.Length; i++)
        {
            if (tmx_value.Equals(tmxValues[i]))
                return (MapRoadType)i;
        }

        return MapRoadType.FLAT;
    }
} // MapRoadType_TMXMapping

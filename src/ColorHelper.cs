using UnityEngine;

/// <summary>
/// Class used for adding color by hexadecimal code.
/// </summary>
public static class ColorHelper
{
    /// <summary>
    /// Gets the color from a hexadecimal color code.
    /// </summary>
    /// <returns>The color from hex.</returns>
    /// <param name="hexColor">Hexadecimal color code.</param>
    public static Color GetColorFromHex(string hexColor)
    {
        // Upper-casing lets lowercase digits match. Short codes are left-padded, so "FF" becomes
        // "0000FF", pure blue. Only the first six characters are read, and alpha is always 1.
        hexColor = hexColor.ToUpper();
        while(hexColor.Length < 6)
        {
            hexColor = '0' + hexColor;
        }

        // Each channel takes two hex digits, the high digit times 16. "FF8000" gives red 255/255 =
        // 1, green 128/255 ≈ 0.502, blue 0.
        float red = (HexToInt(hexColor[1]) + HexToInt(hexColor[0]) * 16) / 255.0f;
        float green = (HexToInt(hexColor[3]) + HexToInt(hexColor[2]) * 16) / 255.0f;
        float blue = (HexToInt(hexColor[5]) + HexToInt(hexColor[4]) * 16) / 255.0f;

        return new Color() { r = red, g = green, b = blue, a = 1 };
    }

    /// <summary>
    /// Convert hexadecimal string to int.
    /// </summary>
    /// <returns>The to int.</returns>
    /// <param name="hexChar">Hexadecimal code.</param>
    private static int HexToInt(char hexChar)
    {
        switch(hexChar)
        {
            case '0':
                { return 0; }
            case '1':
                { return 1; }
            case '2':
                { return 2; }
            case '3':
                { return 3; }
            case '4':
                { return 4; }
            case '5':
                { return 5; }
            case '6':
                { return 6; }
            case '7':
                { return 7; }
            case '8':
                { return 8; }
            case '9':
                { return 9; }
            case 'A':
                { return 10; }
            case 'B':
                { return 11; }
            case 'C':
                { return 12; }
            case 'D':
                { return 13; }
            case 'E':
                { return 14; }
            case 'F':
                { return 15; }
            // Any other character, including '#', maps to -1 and lowers that channel's value.
            default:
                { return -1; }
        }
    }
}

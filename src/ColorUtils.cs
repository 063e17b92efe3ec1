/*
 * Converts an HTML-style color string to a Color, discarding the parse result.
 */
using UnityEngine;

public static class ColorUtils 
{
    public static Color HexToColor(string hex)
    {
        Color color;
        ColorUtility.TryParseHtmlString(hex, out color);
        return color;
    }
}

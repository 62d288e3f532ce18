/*
 * Wraps strings in rich-text color tags, with bold as the outer tag when requested.
 */
using UnityEngine;

public static class StringExtensions
{
    public static string WrapColor(this string str, Color color, bool bold = false)
    {
        // Converts RGB only, so alpha is dropped; pure red gives FF0000, which is passed on as
        // #FF0000.
        var colorCode = ColorUtility.ToHtmlStringRGB(color);
        return WrapColor(str, "#" + colorCode, bold);
    }

    public static string WrapColor(this string str, string colorTag, bool bold = false)
    {
        var result = $"<color={colorTag}>{str}</color>";
        if (bold) result = $"<b>{result}</b>";
        return result;
    }
}

/*
 * Returns a copy of a Color with its alpha replaced, leaving the original untouched.
 */
using UnityEngine;

public static class ColorExtensions
{
    public static Color SetAlpha(this Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }
}

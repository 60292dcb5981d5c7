/*
 * Extension that returns a copy of a color with its alpha replaced.
 */
using UnityEngine;

public static class ColorExtension {
    public static Color GetColor(this Color color, float alpha)
    {
		return new Color(color.r,color.g,color.b,alpha);
    }
}

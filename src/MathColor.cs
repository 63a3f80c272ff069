using UnityEngine;

public static class MathColor
{
	/// <summary>
	/// A colour from 0-255 channels and an alpha of 0-1, e.g. (0, 177, 255, 1).
	/// </summary>
	public static Color RGBtoColor(float r, float g, float b, float a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a);
	}
}

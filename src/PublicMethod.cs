using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Helpers shared by every scene.
/// </summary>
public static class PublicMethod
{
	/// <summary>
	/// Joins the parts, numbers included, e.g. ("ステージ", 3, "_解放") gives "ステージ3_解放".
	/// </summary>
	public static string StringBuild(params object[] parts)
	{
		var sb = new StringBuilder();
		foreach (var part in parts)
		{
			sb.Append(part);
		}
		return sb.ToString();
	}

	/// <summary>
	/// Escapes text for a URL, spaces as %20, so a mailto subject keeps its spaces.
	/// </summary>
	public static string MyEscapeURL(string s)
	{
		return Uri.EscapeDataString(s);
	}

	/// <summary>
	/// The device's tilt in degrees from Input.acceleration: x is the angle of gravity across the
	/// screen and y the angle from lying flat, both 90 when the device stands upright; tilting to
	/// the right lowers x, to the left raises it.
	/// </summary>
	public static Vector3 Acceleration()
	{
		Vector3 a = Input.acceleration;
		float x = RadToDeg(Mathf.Atan2(-a.y, a.x));
		float y = RadToDeg(Mathf.Atan2(-a.y, -a.z));
		return new Vector3(x, y, 0);
	}

	public static float RadToDeg(float rad)
	{
		return rad * Mathf.Rad2Deg;
	}
}

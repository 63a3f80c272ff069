using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Captures the screen into a texture of the screen's size and keeps the last capture.
/// </summary>
public static class ScreenShot
{
	static Texture2D capture;

	/// <summary>
	/// Captures once the frame is drawn, then calls onCaptured.
	/// </summary>
	public static IEnumerator ITakeScreenShot(Action onCaptured, int size)
	{
		yield return null;
		capture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
		capture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		capture.Apply();
		if (onCaptured != null)
			onCaptured();
	}

	public static Texture2D LoadScreenShot(int size)
	{
		return capture;
	}
}

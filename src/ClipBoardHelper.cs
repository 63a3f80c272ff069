using UnityEngine;

/// <summary>
/// The device clipboard.
/// </summary>
public static class ClipBoardHelper
{
	public static string ClipBoard
	{
		get { return GUIUtility.systemCopyBuffer; }
		set { GUIUtility.systemCopyBuffer = value; }
	}
}

using UnityEngine;

/// <summary>
/// Where the game's server is.
/// </summary>
public static class ServerExamination
{
	/// <summary>
	/// The server's base address, ending in "/", from the setting Resources/ServerExamination.
	/// </summary>
	public static string BaseURL
	{
		get { return Resources.Load<TextAsset>("ServerExamination").text.Trim(); }
	}
}

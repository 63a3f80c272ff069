using System.Collections.Generic;

/// <summary>
/// Flags of the stage in play (puzzle progress, the selected item). They live in memory, so they last
/// across scene loads until AllDelete.
/// </summary>
public static class Session
{
	static readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();

	public static void SetBoolean(string key, bool value)
	{
		flags[key] = value;
	}

	public static bool GetBoolean(string key, bool defaultValue = false)
	{
		bool value;
		return flags.TryGetValue(key, out value) ? value : defaultValue;
	}

	public static bool HasKey(string key)
	{
		return flags.ContainsKey(key);
	}

	public static void AllDelete()
	{
		flags.Clear();
	}
}

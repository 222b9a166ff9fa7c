using UnityEngine;

/// <summary>
/// Debug messages meant for the game view; they go to the debug log.
/// </summary>
public static class DebugLogToScreen
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}
}

// Stands in for a third-party in-game developer console: keeps the last 1000 lines and writes them through Debug.Log.
using System.Collections.Generic;
using UnityEngine;

public static class DevConsole
{
	public static readonly List<string> lines = new List<string>();

	public static bool IsLogging()
	{
		return true;
	}

	public static void Log(string text)
	{
		if (lines.Count >= 1000)
			lines.RemoveAt(0);
		lines.Add(text);
		Debug.Log(text);
	}

	public static void Clear()
	{
		lines.Clear();
	}
}

// Stands in for the cloud-save sign-in service's storage: the signed-in account's saves, one string per game id and save name, kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static class CloudStorage
{
	static string path, pathPrefs, savesPath;
	static Dictionary<string, string> saves;

	// The file: one set here (it holds while the PlayerPrefs file it was set under is in use), else env CLOUDSAVE_PATH, else
	// the PlayerPrefs file's name with ".cloud.json" added: each player profile signs in to its own account.
	public static string Path
	{
		get
		{
			if (path != null && pathPrefs == UnityEngine.EngineHost.PlayerPrefsPath)
				return path;
			return Environment.GetEnvironmentVariable("CLOUDSAVE_PATH") ?? UnityEngine.EngineHost.PlayerPrefsPath + ".cloud.json";
		}
		set { path = value; pathPrefs = UnityEngine.EngineHost.PlayerPrefsPath; saves = null; }
	}

	static Dictionary<string, string> Saves
	{
		get
		{
			if (saves == null || savesPath != Path)
			{
				savesPath = Path;
				string text = File.Exists(Path) ? File.ReadAllText(Path) : string.Empty;
				saves = text.Trim().Length > 0 ? JsonSerializer.Deserialize<Dictionary<string, string>>(text) : new Dictionary<string, string>();
			}
			return saves;
		}
	}

	// The saved string, or null when the account has none.
	public static string Load(string gameID, string saveName)
	{
		string data;
		return Saves.TryGetValue(gameID + "/" + saveName, out data) ? data : null;
	}

	public static void Save(string gameID, string saveName, string data)
	{
		Saves[gameID + "/" + saveName] = data;
		File.WriteAllText(Path, JsonSerializer.Serialize(Saves));
	}
}

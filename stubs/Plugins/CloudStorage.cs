// Stands in for the cloud-save sign-in service's storage: the signed-in account's saves, one string per game id and save name, kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static class CloudStorage
{
	static string path;
	static Dictionary<string, string> saves;

	// The file: env CLOUDSAVE_PATH, else "CloudSave.json" in the current dir. Setting it reloads.
	public static string Path
	{
		get { return path ?? (path = Environment.GetEnvironmentVariable("CLOUDSAVE_PATH") ?? "CloudSave.json"); }
		set { path = value; saves = null; }
	}

	static Dictionary<string, string> Saves
	{
		get
		{
			if (saves == null)
			{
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

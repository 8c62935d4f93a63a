using System.Collections;
using UnityEngine;

public partial class Trl
{
	static Trl()
	{
		data = new Hashtable();
	}

	/// <summary>
	/// Reads "key=text" lines into the table over what is already there, so a language laid over
	/// English keeps the English texts of the keys it lacks. A line starting with a space goes on
	/// the text of the line before after a line break (the form Test writes); empty lines and lines
	/// starting with "//" are skipped.
	/// </summary>
	public static void SetLanguageFromText(string text, bool reportDuplicates)
	{
		if (data == null)
			data = new Hashtable();
		Hashtable seen = new Hashtable();
		string key = null;
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Length == 0 || line.StartsWith("//"))
				continue;
			if (line[0] == ' ')
			{
				if (key != null)
					data[key] = (string)data[key] + "\n" + line.Substring(1);
				continue;
			}
			int eq = line.IndexOf('=');
			if (eq <= 0)
			{
				Debug.Log("Trl: line " + (i + 1) + " has no key: " + line);
				key = null;
				continue;
			}
			key = line.Substring(0, eq).Trim();
			if (reportDuplicates && seen.ContainsKey(key))
				Debug.Log("Trl: duplicate key " + key + " in line " + (i + 1));
			seen[key] = true;
			data[key] = line.Substring(eq + 1);
		}
	}

	/// <summary>
	/// The translated text with {0}, {1}, ... replaced by the arguments in order.
	/// </summary>
	public static string GetFormat(string key, params string[] args)
	{
		string text = Get(key);
		for (int i = 0; i < args.Length; i++)
			text = text.Replace("{" + i + "}", args[i]);
		return text;
	}
}

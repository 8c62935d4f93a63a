/*
 * Builds random ship names from a text resource that '@' splits into word lists, whose section
 * header lines also carry name patterns such as "0+2". Get lazily loads the resource once, picks a
 * random NameStructure and joins one entry from each referenced list with single spaces. The names
 * and data arrays are static and shared by all callers.
 */
using System;
using UnityEngine;

[Serializable]
public class NameStructure
{
	public int[] index;

	public virtual void Init(string text)
	{
		// Each '+'-separated token is one list index, so "0+2" yields index [0, 2]; a non-numeric
		// token makes int.Parse throw.
		var parts = text.Split(new char[] { '+' });
		index = new int[parts.Length];
		for (int i = 0; i < index.Length; i++)
			index[i] = int.Parse(parts[i]);
	}
}

[Serializable]
public class NameGenerator : MonoBehaviour
{
	[NonSerialized]
	private static NamesList[] names;
	[NonSerialized]
	private static NameStructure[] data;
	[NonSerialized]
	private static bool initialized;

	public static string Get()
	{
		if (!initialized)
			Init();
		int index = UnityEngine.Random.Range(0, data.Length);
		string shipName = string.Empty;
		NameStructure nameStructure = data[index];
		for (int i = 0; i < nameStructure.index.Length; i++)
		{
			shipName += names[nameStructure.index[i]].Get();
			if (i < nameStructure.index.Length - 1)
				shipName += " ";
		}
		return shipName;
	}

	public static void Init()
	{
		if (initialized)
			return;
		// Set before loading, so a missing resource is not retried on later calls.
		initialized = true;
		string path = "Localization/ShipNames";
		var textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
		if (!textAsset)
			Debug.Log("Error cant load file :" + path);
		else
		{
			SetNamesFromText(textAsset.text);
		}
	}

	public static void SetNamesFromText(string text)
	{
		var sections = text.Split(new char[] { '@' });
		// Text before the first '@' is skipped, so pattern index k refers to the list built from
		// sections[k + 1].
		names = new NamesList[sections.Length - 1];
		int index = 0;
		for (; index < names.Length; index++)
		{
			names[index] = new NamesList();
			names[index].Init(sections[index + 1]);
		}
		int count = 0;
		var patterns = new NameStructure[512];
		index = 1;
		for (; index < sections.Length - 1; index++)
		{
			var lines = sections[index].Split(new char[] { '\n' });
			lines[0] = lines[0].TrimEnd(new char[] { ' ', '\r' });
			var words = lines[0].Split(new char[] { ' ' });
			if (words.Length > 1)
			{
				for (int i = 1; i < words.Length; i++)
				{
					patterns[count] = new NameStructure();
					patterns[count].Init(words[i]);
					count++;
				}
			}
		}
		data = new NameStructure[count];
		index = 0;
		for (; index < count; index++)
			data[index] = patterns[index];
	}
}

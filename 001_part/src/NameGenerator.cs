using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NameStructure
{
	public int[] index;

	public NameStructure()
	{
	}

	/// <summary>
	/// Parses a pattern such as "1+3" into list indices; any non-numeric part throws.
	/// </summary>
	public virtual void Init(string text)
	{
		var strArray = text.Split(new char[] { '+' });
		index = new int[strArray.Length];
		for (int i = 0; i < index.Length; i++)
			index[i] = int.Parse(strArray[i]);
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

	public NameGenerator()
	{
	}

	static NameGenerator()
	{
	}

	public static string Get()
	{
		if (!initialized)
			Init();
		int index = UnityEngine.Random.Range(0, Extensions.get_length(data));
		string str = string.Empty;
		NameStructure nameStructure = data[index];
		for (int i = 0; i < Extensions.get_length(nameStructure.index); i++)
		{
			str = (string)RuntimeServices.op_Addition(str, names[nameStructure.index[i]].Get());
			if (i < Extensions.get_length(nameStructure.index) - 1)
				str = (string)RuntimeServices.op_Addition(str, " ");
		}
		return str;
	}

	public static void Init()
	{
		if (initialized)
			return;
		// Set before loading, so a missing resource is not retried and Get then works on empty
		// arrays.
		initialized = true;
		string text = string.Empty;
		string path = "Localization/ShipNames";
		var textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
		if (!textAsset)
			Debug.Log(RuntimeServices.op_Addition("Error cant load file :", path));
		else
		{
			text = textAsset.text;
			SetNamesFromText(text);
		}
	}

	public static void SetNamesFromText(string text)
	{
		var strArray1 = text.Split(new char[] { '@' });
		// The text before the first '@' is a header, so one list is made per later section;
		// section k+1 feeds names[k].
		names = new NamesList[strArray1.Length - 1];
		int index = 0;
		for (; index < names.Length; index++)
		{
			names[index] = new NamesList();
			names[index].Init(strArray1[index + 1]);
		}
		int index1 = 0;
		// At most 512 patterns fit; more overflow this buffer.
		var nameStructureArray = new NameStructure[512];
		index = 1;
		// Patterns come only from the first line of each section except the last, and only from
		// words after its first; each word is '+'-joined list indices, e.g. "0+2" joins names[0]
		// and names[2] with a space.
		for (; index < strArray1.Length - 1; index++)
		{
			var strArray2 = strArray1[index].Split(new char[] { '\n' });
			char[] chArray;
			(chArray = new char[2])[0] = ' ';
			chArray[1] = '\r';
			// Strips trailing spaces and carriage returns so CRLF files split the same as LF
			// files.
			strArray2[0] = strArray2[0].TrimEnd(chArray);
			var strArray3 = strArray2[0].Split(new char[] { ' ' });
			if (strArray3.Length > 1)
			{
				for (int i = 1; i < strArray3.Length; i++)
				{
					nameStructureArray[index1] = new NameStructure();
					nameStructureArray[index1].Init(strArray3[i]);
					index1++;
				}
			}
		}
		data = new NameStructure[index1];
		index = 0;
		for (; index < index1; index++)
			data[index] = nameStructureArray[index];
	}

	public virtual void Main()
	{
	}
}

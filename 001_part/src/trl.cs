using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public partial class Trl : MonoBehaviour
{
	[NonSerialized]
	public static bool changed;
	[NonSerialized]
	private static Hashtable data;
	[NonSerialized]
	private static bool initialized;
	[NonSerialized]
	public static bool updatedCHangedSystemLanguageID;
	[NonSerialized]
	private static string current = string.Empty;

	public Trl()
	{
	}

	public static string GetSystemLanguageID()
	{
		var systemLanguage = Application.systemLanguage;
		string result = "EN";
		SystemLanguage systemLanguage2 = systemLanguage;
		if (systemLanguage2 == SystemLanguage.Afrikaans)
			result = "AF";
		else if (systemLanguage2 == SystemLanguage.Arabic)
			result = "AR";
		else if (systemLanguage2 == SystemLanguage.Basque)
			result = "BS";
		else if (systemLanguage2 == SystemLanguage.Belarusian)
			result = "BL";
		else if (systemLanguage2 == SystemLanguage.Bulgarian)
			result = "BG";
		else if (systemLanguage2 == SystemLanguage.Catalan)
			result = "CL";
		else if (systemLanguage2 == SystemLanguage.Chinese)
			result = "CH";
		else if (systemLanguage2 == SystemLanguage.Czech)
			result = "CZ";
		else if (systemLanguage2 == SystemLanguage.Danish)
			result = "DN";
		else if (systemLanguage2 == SystemLanguage.Dutch)
			result = "NL";
		else if (systemLanguage2 == SystemLanguage.English)
			result = "EN";
		else if (systemLanguage2 == SystemLanguage.Estonian)
			result = "ET";
		else if (systemLanguage2 == SystemLanguage.Faroese)
			result = "FA";
		else if (systemLanguage2 == SystemLanguage.Finnish)
			result = "FI";
		else if (systemLanguage2 == SystemLanguage.French)
			result = "FR";
		else if (systemLanguage2 == SystemLanguage.German)
			result = "GE";
		else if (systemLanguage2 == SystemLanguage.Greek)
			result = "GR";
		else if (systemLanguage2 == SystemLanguage.Hebrew)
			result = "IL";
		else if (systemLanguage2 == SystemLanguage.Icelandic)
			result = "IC";
		else if (systemLanguage2 == SystemLanguage.Indonesian)
			result = "IN";
		else if (systemLanguage2 == SystemLanguage.Italian)
			result = "IT";
		else if (systemLanguage2 == SystemLanguage.Japanese)
			result = "JP";
		else if (systemLanguage2 == SystemLanguage.Korean)
			result = "KO";
		else if (systemLanguage2 == SystemLanguage.Latvian)
			result = "LV";
		else if (systemLanguage2 == SystemLanguage.Lithuanian)
			result = "LT";
		else if (systemLanguage2 == SystemLanguage.Norwegian)
			result = "NO";
		else if (systemLanguage2 == SystemLanguage.Polish)
			result = "PL";
		else if (systemLanguage2 == SystemLanguage.Portuguese)
			result = "PT";
		else if (systemLanguage2 == SystemLanguage.Romanian)
			result = "RO";
		else if (systemLanguage2 == SystemLanguage.Russian)
			result = "RU";
		else if (systemLanguage2 == SystemLanguage.SerboCroatian)
			result = "SC";
		else if (systemLanguage2 == SystemLanguage.Slovak)
			result = "SK";
		else if (systemLanguage2 == SystemLanguage.Slovenian)
			result = "SL";
		else if (systemLanguage2 == SystemLanguage.Spanish)
			result = "ES";
		else if (systemLanguage2 == SystemLanguage.Swedish)
			result = "SE";
		else if (systemLanguage2 == SystemLanguage.Thai)
			result = "TH";
		else if (systemLanguage2 == SystemLanguage.Turkish)
			result = "TR";
		else if (systemLanguage2 == SystemLanguage.Ukrainian)
			result = "UA";
		else if (systemLanguage2 == SystemLanguage.Vietnamese)
			result = "VT";
		else if (systemLanguage2 == SystemLanguage.Hungarian)
			result = "HU";
		else
			result = "EN";
		return result;
	}

	/// <summary>
	/// Runs once per session. When the OS language differs from the last one seen, the saved choice
	/// and both languages' "syschecked" keys are dropped so the new system language is picked
	/// again.
	/// </summary>
	public static void UpdateChangedSystemLanguageID()
	{
		if (updatedCHangedSystemLanguageID)
			return;
		updatedCHangedSystemLanguageID = true;
		var systemLanguageID = GetSystemLanguageID();
		if (PlayerPrefs.HasKey("LastSystemLanguageID"))
		{
			string str = PlayerPrefs.GetString("LastSystemLanguageID");
			if (str != systemLanguageID)
			{
				PlayerPrefs.DeleteKey(GameConfig.languagePlayerProfileKey);
				PlayerPrefs.DeleteKey((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition(GameConfig.languageFilePrefix, str), "_"), "syschecked"));
				PlayerPrefs.DeleteKey((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition(GameConfig.languageFilePrefix, systemLanguageID), "_"), "syschecked"));
			}
		}
		PlayerPrefs.SetString("LastSystemLanguageID", systemLanguageID);
	}

	/// <summary>
	/// Loads English, then lan, and logs keys lan has that English lacks and keys it is missing,
	/// with their English text. Translation state is cleared afterwards, so the next lookup
	/// reinitializes.
	/// </summary>
	public static void Test(string lan)
	{
		SetLanguage("EN", true, false);
		Hashtable hashtable = data;
		data = null;
		initialized = false;
		current = string.Empty;
		SetLanguage(lan, true, false);
		int num = 0;
		string str = string.Empty;
		var enumerator = UnityRuntimeServices.GetEnumerator(data);
		while (enumerator.MoveNext())
		{
			var dictionaryEntry1 = (DictionaryEntry)enumerator.Current;
			if (!hashtable.ContainsKey(dictionaryEntry1.Key))
			{
				str = (string)RuntimeServices.op_Addition(str, (string)RuntimeServices.op_Addition(dictionaryEntry1.Key, "\n"));
				UnityRuntimeServices.Update(enumerator, (object) dictionaryEntry1);
				num++;
			}
		}
		if (num > 0)
			Debug.Log((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition("----------- loc", lan), " - "), num), " extra keys:\n"), str));
		str = string.Empty;
		string str3 = string.Empty;
		num = 0;
		var enumerator2 = UnityRuntimeServices.GetEnumerator(hashtable);
		while (enumerator2.MoveNext())
		{
			var dictionaryEntry2 = (DictionaryEntry)enumerator2.Current;
			if (!data.ContainsKey(dictionaryEntry2.Key))
			{
				str = (string)RuntimeServices.op_Addition(str, (string)RuntimeServices.op_Addition(dictionaryEntry2.Key, "\n"));
				UnityRuntimeServices.Update(enumerator2, (object) dictionaryEntry2);
				str3 = (string)RuntimeServices.op_Addition(str3, (string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition(dictionaryEntry2.Key, "="), (dictionaryEntry2.Value as string).Replace("\n", "\n ")), "\n"));
				UnityRuntimeServices.Update(enumerator2, (object) dictionaryEntry2);
				num++;
			}
		}
		if (num > 0)
			Debug.Log((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition("----------- loc ", lan), " - "), num), " missing keys:\n"), str), "\n\n----------- Full\n"), str3));
		data = null;
		initialized = false;
		current = string.Empty;
	}

	public static bool LoadTestedLocalization()
	{
		return false;
	}

	/// <summary>
	/// English is always loaded first with duplicate reporting, then the chosen language is layered
	/// over it, so keys the chosen language lacks keep their English text.
	/// </summary>
	public static void Init()
	{
		if (LoadTestedLocalization())
			initialized = true;
		else
		{
			UpdateChangedSystemLanguageID();
			string currentLanguageCode = GetCurrentLanguageCode();
			SetLanguage("EN", true, false);
			if (currentLanguageCode != "EN")
				SetLanguage(currentLanguageCode, false, false);
			PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, currentLanguageCode);
			PlayerPrefs.Save();
		}
	}

	public static string GetCurrentLanguageCode()
	{
		string result;
		// A language set in this session wins over prefs; an unknown saved or system code falls
		// back to "EN".
		if (current.Length > 0)
			result = current;
		else
		{
			string text = null;
			if (PlayerPrefs.HasKey(GameConfig.languagePlayerProfileKey))
				text = PlayerPrefs.GetString(GameConfig.languagePlayerProfileKey);
			else
				text = GetSystemLanguageID();
			if (!GameConfig.HaveLanguageData(text))
				text = "EN";
			result = text;
		}
		return result;
	}

	public static void Reload()
	{
		Debug.Log("Trl.Reload()");
		initialized = false;
		data = null;
		SetLanguage(GetLanguage());
	}

	public static string GetLanguage()
	{
		if (!initialized)
			Init();
		return current;
	}

	public static void SetLanguage(string lan)
	{
		PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, lan);
		PlayerPrefs.Save();
		SetLanguage(lan, false, false);
	}

	/// <summary>
	/// Works before Init by loading English first; setIfIsCurrent forces a reload even when lan is
	/// already current, then every hy object, inactive ones included, is retranslated.
	/// </summary>
	public static void SetDownloadedLanguage(string lan, bool setInPrefs)
	{
		if (!initialized)
			SetLanguage("EN", true, false);
		if (setInPrefs)
		{
			PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, lan);
			PlayerPrefs.Save();
		}
		SetLanguage(lan, false, true);
		var objs = (hy[])Resources.FindObjectsOfTypeAll(typeof(hy));
		int index = 0;
		for (int length = objs.Length; index < length; index++)
			objs[index].Translate();
	}

	private static void SetLanguage(string lan, bool reportDuplicates, bool setIfIsCurrent)
	{
		// Marks the state initialized even when the language data is empty, so Get will not retry
		// Init and the old table stays.
		if (initialized && (lan == current) && !setIfIsCurrent)
			return;
		changed = true;
		initialized = true;
		string languageData = GameConfig.GetLanguageData(lan);
		if (languageData.Length == 0)
			Debug.Log((string)RuntimeServices.op_Addition((string)RuntimeServices.op_Addition("Trl.SetLanguage ", lan), " no langauge data -> not changing"));
		else
		{
			current = lan;
			// Chinese text is laid out without MUI line breaking.
			if (current == "CH")
				MUI_data.lineBreak = false;
			else
				MUI_data.lineBreak = true;
			SetLanguageFromText(languageData, reportDuplicates);
		}
	}

	public static bool Has(string key)
	{
		if (!initialized)
			Init();
		return data.ContainsKey(key);
	}

	/// <summary>
	/// A missing key returns the key itself, so untranslated source text shows as is.
	/// </summary>
	public static string Get(string key)
	{
		if (!initialized)
			Init();
		string result;
		if (data.ContainsKey(key))
		{
			string str = data[key] as string;
			result = str;
		}
		else
			result = key;
		return result;
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class hy : MonoBehaviour
{
	private string oryginalText;

	public hy()
	{
		oryginalText = string.Empty;
	}

	public virtual void Start()
	{
		Translate();
	}

	public virtual void Translate()
	{
		var component = (TextMesh)GetComponent(typeof(TextMesh));
		if (!component)
			return;
		// The first text seen is kept as the lookup key, so later translations are not fed back in
		// as keys; TranslateFromStart resets it from the current text.
		if (oryginalText == string.Empty)
			oryginalText = component.text;
		component.text = Trl.Get(oryginalText);
		// Lets other components on the object react to the new text; no receiver is required.
		component.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void TranslateFromStart()
	{
		var component = (TextMesh)GetComponent(typeof(TextMesh));
		oryginalText = component.text;
		Translate();
	}

	public virtual void Main()
	{
	}
}

/*
 * Stores the set language code, "EN" by default, in player prefs and saves on demand.
 */
using UnityEngine;

[System.Serializable]
public class ForceLanguage : MonoBehaviour
{
	public string language;

	public ForceLanguage()
	{
		language = "EN";
	}

	[ContextMenu("Force")]
	public virtual void Force ()
	{
		PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, language);
		PlayerPrefs.Save();
	}
}

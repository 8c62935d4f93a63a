/*
 * Serializable record of one localization's file name, language code, version, name and
 * changeLanguageQuestion text, each starting as an empty string.
 */
using System;
using UnityEngine;

[Serializable]
public class LocalizationInfo
{
	public string fileName;
	public string languageCode;
	public string version;
	public string name;
	public string changeLanguageQuestion;

	public  LocalizationInfo()
	{
		fileName = string.Empty;
		languageCode = string.Empty;
		version = string.Empty;
		name = string.Empty;
		changeLanguageQuestion = string.Empty;
	}
}

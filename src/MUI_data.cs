using System.Globalization;
using UnityEngine;

/// <summary>
/// The settings store of the MUI kit: checks and 0..1 sliders, kept in PlayerPrefs, plus the UI
/// scale and the line-break flag of the text layout.
/// </summary>
public static class MUI_data
{
	// Screen-size factor of the UI; positions and scales of built UI are multiplied by it.
	public static float scale = 1;
	// False for languages laid out without breaking at spaces (Chinese).
	public static bool lineBreak = true;
	
	const string checkKey = "MUI_check_";
	const string sliderKey = "MUI_slider_";
	
	static bool Default(int c)
	{
		// Night sailing and the tilt controls start off; everything else starts on.
		return c != (int)eCheck.sailEachNight && c != (int)eCheck.gyroscope && c != (int)eCheck.performance_control;
	}
	
	static float Default(eSlider s)
	{
		if (s == eSlider.music) return 0.3f;
		if (s == eSlider.soundVolume || s == eSlider.fx || s == eSlider.flat_resolution || s == eSlider.GoldHm) return 1;
		return 0.5f;
	}
	
	public static bool Get(eCheck c)
	{
		return Get((int)c);
	}
	
	public static bool Get(int c)
	{
		if (!PlayerPrefs.HasKey(checkKey + c)) return Default(c);
		return PlayerPrefs.GetInt(checkKey + c) != 0;
	}
	
	public static void Set(int c, bool on)
	{
		PlayerPrefs.SetInt(checkKey + c, on ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static float GetFloat(eSlider s)
	{
		float v;
		if (!float.TryParse(PlayerPrefs.GetString(sliderKey + (int)s), NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return Default(s);
		return Mathf.Clamp01(v);
	}
	
	public static void SetFloat(eSlider s, float v)
	{
		PlayerPrefs.SetString(sliderKey + (int)s, Mathf.Clamp01(v).ToString("R", CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
	}
}

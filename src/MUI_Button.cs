using System.Globalization;
using UnityEngine;

/// <summary>
/// A button: on Click, unless disabled, sends its function with its parameter to its target object
/// (itself when none is set), then shows and hides the objects it names. The screens configure it by
/// message (MUI_SetGameObject, MUI_SetFunction, MUI_SetParam, SetParam, SetEnabled). A parameter
/// typed in the inspector is read as int, float, bool or else a string.
/// </summary>
public class MUI_Button : MonoBehaviour
{
	public GameObject target;
	public string function = string.Empty;
	public string param = string.Empty;
	public GameObject show;
	public GameObject hide;
	public bool isEnabled = true;
	
	object paramValue;
	bool paramSet;
	
	public void MUI_SetGameObject(GameObject go)
	{
		target = go;
	}
	
	public void MUI_SetFunction(string fun)
	{
		function = fun;
	}
	
	public void MUI_SetParam(object p)
	{
		paramValue = p;
		paramSet = true;
	}
	
	public void SetParam(string p)
	{
		MUI_SetParam(p);
	}
	
	public void SetEnabled(bool on)
	{
		isEnabled = on;
	}
	
	public object GetParam()
	{
		if (paramSet) return paramValue;
		if (string.IsNullOrEmpty(param)) return null;
		int i; float f; bool b;
		if (int.TryParse(param, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		if (float.TryParse(param, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		if (bool.TryParse(param, out b)) return b;
		return param;
	}
	
	public void Click()
	{
		if (!isEnabled) return;
		MUI_Sound.Play(0);
		if (!string.IsNullOrEmpty(function))
		{
			GameObject go = target ? target : gameObject;
			object p = GetParam();
			if (p == null) go.SendMessage(function);
			else go.SendMessage(function, p);
		}
		if (show) show.SetActive(true);
		if (hide) hide.SetActive(false);
	}
}

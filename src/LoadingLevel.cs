using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Scene switching: the names of the main menu and game scenes, and a load (Application.LoadLevel
/// or LoadLevelAsync) that can tell the caller when the new scene is there: the callback runs on
/// the first frame of the new scene, from an object that survives the load.
/// </summary>
[Serializable]
public class LoadingLevel : MonoBehaviour
{
	public static string levelMainMenu = "mainmenu";
	public static string levelGame = "sea";

	[NonSerialized]
	private static LoadingLevel inst;

	public static void LoadLevel(string name, bool async)
	{
		LoadLevel(name, async, null);
	}

	public static void LoadLevel(string name, bool async, Action callback)
	{
		Debug.Log("LoadingLevel.LoadLevel " + name + (async ? " (async)" : string.Empty));
		if (async)
			Application.LoadLevelAsync(name);
		else
			Application.LoadLevel(name);
		if (callback == null)
			return;
		if (!inst)
		{
			GameObject go = new GameObject("LoadingLevel");
			DontDestroyOnLoad(go);
			inst = (LoadingLevel)go.AddComponent(typeof(LoadingLevel));
		}
		inst.StartCoroutine(inst.AfterLoad(callback));
	}

	private IEnumerator AfterLoad(Action callback)
	{
		yield return null;
		callback();
	}
}

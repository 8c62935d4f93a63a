using System;
using UnityEngine;

/// <summary>
/// The fade between scenes: the screen goes black (Out) before a load and clears (In) in the new
/// scene, with a hint text shown while it is dark. One object that survives loads carries the
/// FadeInOut overlay and the text.
/// </summary>
[Serializable]
public class Fade : MonoBehaviour
{
	/// <summary>Which tHint text the next load shows.</summary>
	[NonSerialized]
	public static int hint;

	[NonSerialized]
	private static Fade inst;

	private FadeInOut overlay;
	private TextMesh text;
	private float inEndTime = -1;
	private string outLevel;

	private static Fade Get()
	{
		if (!inst)
		{
			GameObject go = new GameObject("Fade");
			DontDestroyOnLoad(go);
			inst = (Fade)go.AddComponent(typeof(Fade));
			inst.overlay = (FadeInOut)go.AddComponent(typeof(FadeInOut));
			GameObject t = new GameObject("Text");
			t.transform.parent = go.transform;
			inst.text = (TextMesh)t.AddComponent(typeof(TextMesh));
			t.SetActive(false);
		}
		return inst;
	}

	/// <summary>The screen clears from black over sec seconds; the text goes when it is clear.</summary>
	public static void In(float sec)
	{
		Fade f = Get();
		f.overlay.FadeIn(sec);
		f.inEndTime = Time.time + sec;
		f.outLevel = null;
	}

	/// <summary>The screen goes black over sec seconds.</summary>
	public static void Out(float sec)
	{
		Fade f = Get();
		f.overlay.FadeOut(sec);
		f.inEndTime = -1;
		f.outLevel = Application.loadedLevelName;
	}

	public static void SetText(string s)
	{
		Fade f = Get();
		f.text.text = s;
		f.text.gameObject.SetActive(true);
	}

	public static void SetFont(Font font)
	{
		Get().text.font = font;
	}


	/// <summary>
	/// Hides the text once a fade-in is over, or when a new scene came after a fade-out without
	/// fading in.
	/// </summary>
	public virtual void Update()
	{
		bool done = inEndTime >= 0 && Time.time >= inEndTime;
		bool notFadedIn = outLevel != null && outLevel != Application.loadedLevelName;
		if (!done && !notFadedIn)
			return;
		inEndTime = -1;
		outLevel = null;
		text.gameObject.SetActive(false);
	}
}

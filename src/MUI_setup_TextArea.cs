using UnityEngine;

/// <summary>
/// Lays out the TextMesh on its object within W (local width, in the parent's units): TextChanged
/// and BreakNow break the current text into lines, PrepareText(text) sets and breaks it. Words
/// break at spaces; without MUI_data.lineBreak at any character. Disabled, it leaves the text alone.
/// </summary>
public class MUI_setup_TextArea : MonoBehaviour
{
	public float W = 10;
	
	string source = string.Empty;
	string laidOut;
	
	void Start()
	{
		TextChanged();
	}
	
	public void TextChanged()
	{
		if (enabled) BreakNow();
	}
	
	public void PrepareText(string t)
	{
		TextMesh tm = GetComponent<TextMesh>();
		if (!tm) return;
		tm.text = t;
		BreakNow();
	}
	
	float Width(TextMesh tm, string s)
	{
		tm.text = s;
		return tm.renderer ? tm.renderer.bounds.size.x : 0;
	}
	
	public void BreakNow()
	{
		TextMesh tm = GetComponent<TextMesh>();
		if (!tm || tm.text == null) return;
		// Text this component broke itself is broken again from its source.
		if (tm.text != laidOut) source = tm.text;
		
		float max = W;
		for (Transform p = transform.parent; p; p = p.parent) max *= p.localScale.x;
		
		string result = string.Empty;
		foreach (string para in source.Split('\n'))
		{
			string line = string.Empty;
			string[] words = MUI_data.lineBreak ? para.Split(' ') : ToChars(para);
			string sep = MUI_data.lineBreak ? " " : string.Empty;
			foreach (string w in words)
			{
				string candidate = line.Length == 0 ? w : line + sep + w;
				if (line.Length > 0 && Width(tm, candidate) > max)
				{
					result += line + "\n";
					line = w;
				}
				else line = candidate;
			}
			result += line + "\n";
		}
		laidOut = result.Substring(0, result.Length - 1);
		tm.text = laidOut;
	}
	
	static string[] ToChars(string s)
	{
		string[] a = new string[s.Length];
		for (int i = 0; i < s.Length; i++) a[i] = s[i].ToString();
		return a;
	}
}

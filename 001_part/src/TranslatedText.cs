using System;
using UnityEngine;

[Serializable]
public class TranslatedText : MonoBehaviour
{
	private string oryginalText;

	public TranslatedText()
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

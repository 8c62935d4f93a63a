/*
 * Replaces its TextMesh's text with Trl.Get of the first text seen and keeps that text as the key,
 * so each later Translate starts again from it. It then sends TextChanged so a text layout
 * component re-breaks the lines.
 */
using System;
using UnityEngine;

[Serializable]
public class TranslatedText : MonoBehaviour
{
	private string originalText;

	public TranslatedText()
	{
		originalText = string.Empty;
	}

	public virtual void Start()
	{
		Translate();
	}

	public virtual void Translate()
	{
		var textMesh = (TextMesh)GetComponent(typeof(TextMesh));
		if (!textMesh)
			return;
		if (originalText == string.Empty)
			originalText = textMesh.text;
		textMesh.text = Trl.Get(originalText);
		// DontRequireReceiver lets objects with no TextChanged handler take the message without an
		// error.
		textMesh.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void TranslateFromStart()
	{
		var textMesh = (TextMesh)GetComponent(typeof(TextMesh));
		// Takes the text shown now as the new key before translating.
		originalText = textMesh.text;
		Translate();
	}
}

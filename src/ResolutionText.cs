/*
 * Keeps a TextMesh showing the current resolution text, refreshing it on enable and in any frame
 * where ChangeResolution.Change() returns true.
 */
using UnityEngine;
using System;
[System.Serializable]
public class ResolutionText : MonoBehaviour {

void Awake () {
	text = (TextMesh)GetComponent(typeof(TextMesh));
	text.text = ChangeResolution.GetResolutionText();
}

void OnEnable () {
	text.text = Trl.Get("tResolution") + " " + ChangeResolution.GetResolutionText();
}

void Update () {
	if (ChangeResolution.Change()) text.text = Trl.Get("tResolution") +  " " + ChangeResolution.GetResolutionText();
}
	public TextMesh text;
} // class ResolutionText

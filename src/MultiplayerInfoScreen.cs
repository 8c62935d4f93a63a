/*
 * Shows a message panel: Show activates it, sets the text and notifies the text object of the
 * change, and OnBack hands control back to the session.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;

[Serializable]
public class MultiplayerInfoScreen : MonoBehaviour {
	public MultiplayerSession session;
	public TextMesh infoText;
	
	public MultiplayerInfoScreen(): base() {
	}
	
	public void Start() {
	}
	
	public void Update() {
	}
	
	public virtual void Show(string text) {
		gameObject.SetActive(true);
		infoText.text = text;
		infoText.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnBack() {
		session.OnBackFromInfoScreen();
	}
}

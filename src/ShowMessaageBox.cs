/*
 * Shows a message box with text after delay seconds, but only when the player level is at most
 * maxLevel; otherwise it does nothing.
 */
using UnityEngine;
using System.Collections;

[System.Serializable()]
	public class ShowMessaageBox : MonoBehaviour {
	
		public string text;
		public int maxLevel;
		public float delay;
		
//  Constructor 
//
	public ShowMessaageBox () {
	
		text="text";
		maxLevel=3;
		delay=1;
	}

//  Start 
//
	public    IEnumerator  Start () {
	
		if(Player.level>maxLevel)yield break;
		
		yield return new WaitForSeconds(delay);
		
		Mission_UI.MessageBox(text, false, null);
	}
}

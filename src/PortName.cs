/*
 * Writes the current area's location name into a label, prefixed with the translated port text for
 * area numbers of 100 and above, then sizes and shifts a background to fit the text.
 */
using UnityEngine;
using System;

[Serializable]
public class PortName : MonoBehaviour {

	public TextMesh text;
	public Transform bkg;
	
	private string[] monthText = new string[12]{"I","II","III","IV","V","VI","VII","VIII","IX","X","XI","XII"};

	public void Start () {
	
		text.text = "";
		
		if (Player.area < 100) {
			text.text += Map.GetLocation(Player.area).GetName();
		} else {
			text.text += Trl.Get("tPortOf") + " " + Map.GetLocation(Player.area).GetName();
		}
		
		// Bounds are in world units; dividing by MUI_data.scale gives the background's local
		// scale, padded by 0.5 and 0.2.
		var size = text.renderer.bounds.size / MUI_data.scale;
		bkg.localScale = new Vector3(size.x+0.5f, size.y+0.2f, 1);
		
		// Puts the background's centre half the text width to the right of this object's x.
		var bkgX = transform.position.x + (text.renderer.bounds.size.x / 2);
		var bkgPos = bkg.position;
		bkgPos.x = bkgX;
		bkg.position = bkgPos;
	}
}

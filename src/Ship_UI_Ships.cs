using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The multiplayer ship picker: one line per ship available for multiplayer (its index in that list
/// is the ship's localIndex), the selected one marked; a tapped line selects that ship and goes back
/// to the quick start screen.
/// </summary>
public class Ship_UI_Ships : MonoBehaviour {

	public MultiplayerSession session;
	public GameObject linePrefab;	// a line with a TextMesh and a MUI_Button, kept inactive
	public float lineHeight = 1;

	Manifest[] ships;
	List<GameObject> lines = new List<GameObject>();

	public virtual void OnEnable () {
		linePrefab.SetActive(false);
		ships = Player.GetShipsManifestsAvailableForMultiplayer();
		for(int i = 0; i < ships.Length; i++) {
			Manifest m = ships[i];
			eShipType type = ShipData.Get(m.typeID).type;
			GameObject o = (GameObject)Instantiate(linePrefab, linePrefab.transform.position - Vector3.up * i * lineHeight * MUI_data.scale, linePrefab.transform.rotation);
			o.transform.parent = linePrefab.transform.parent;
			o.SetActive(true);
			TextMesh t = o.GetComponentInChildren<TextMesh>();
			if(t)
				t.text = (session.IsShipSelected(type, i) ? "> " : "") + m.myName + " - " + Trl.Get("tShipType_" + Enum.GetName(typeof(eShipType), type));
			o.SendMessage("MUI_SetGameObject", gameObject);
			o.SendMessage("MUI_SetFunction", "SelectShip");
			o.SendMessage("MUI_SetParam", i);
			lines.Add(o);
		}
	}

	public virtual void OnDisable () {
		foreach(GameObject o in lines)
			Destroy(o);
		lines.Clear();
	}

	public virtual void SelectShip (int i) {
		if(ships == null || i < 0 || i >= ships.Length || !session.CanShipBeSelectedToMultiplayer())
			return;
		session.SetSelectedShip(true, ships[i], i);
		Back();
	}

	public virtual void Back () {
		gameObject.SetActive(false);
		session.quickStartScreen.gameObject.SetActive(true);
	}
}

/*
 * One row of the AI control panel for a single spawned ship. It shows the ship's name, type, crew,
 * guns and cargo, and highlights the current AI mode and ammo button. Choices are forwarded to the
 * ship's ShipAI and cannons. Init must run before UpdateText, because it sets the manifest and the
 * AI component.
 */
using System;
using UnityEngine;

[Serializable]
public class Ship_UI_AI_ShipLine : MonoBehaviour
{
	public TextMesh[] text;
	public GameObject[] button;
	public GameObject[] ammoButton;
	public Renderer bkg;

	Manifest m;
	ShipAI ai;

	public Ship_HP_bar shipHP;
	
	int time;

	public void Init(Manifest mi, int idx, bool multiplayer)
	{
		m = mi;

		ShipDataElement data = ShipData.Get(m.typeID);
		
		// This needs m.ship to be spawned and carry a ShipAI component.
		ai = (ShipAI)m.ship.GetComponent(typeof(ShipAI));

		if (shipHP)
			shipHP.SetShip(m.ship);

		UpdateText();
	}

	public void	UpdateText()
	{
		text[0].text = m.myName;
		text[1].text = ShipData.GetTypeName(m.typeID);

		text[2].text = Ship_Info.CrewTextNum(m);
		text[3].text = Ship_Info.GunsTextNum(m);
		text[4].text = Ship_Info.CargoTextNum(m);

		button[0].SetActive(ai.type == eAI.stay);
		button[1].SetActive(ai.type == eAI.escape);
		button[2].SetActive(ai.type == eAI.attack);

		
		// Ammo buttons 0–3 appear when the hold has cargo of eCargo 0–3, and button 4 appears when
		// it holds any eCargo.ball.
		for (int i = 0 ; i < 4 ; i++)
			ammoButton[i].SetActive(m.hold.GetCount((eCargo)i) > 0);
		
		ammoButton[4].SetActive(m.hold.GetCount(eCargo.ball) > 0);
		
		foreach (GameObject o in ammoButton)
			o.transform.localScale = new Vector3(0.25f, 0.25f, 0.1f);
		
		int ammo = -1;
		
		bool isDouble = false;

		// The ammo is read from the first active battery found in directions 0–3, and a
		// double-loaded battery selects button 4 instead.
		for (int i = 0 ; i < 4 ; i++)
		{
			CannonBattery battery = m.ship.GetActiveBattery((batteryDirection)i);
			
			if (battery)
			{
				ammo = (int)battery.GetAmmo();
				isDouble = battery.IsDouble();
				break;
			}
		}
		
		if (isDouble)
			ammo = 4;
		
		// The current ammo button is enlarged from 0.25 to 0.38 scale, and the others were reset
		// to 0.25 above.
		if (ammo >= 0)
			ammoButton[ammo].transform.localScale = new Vector3(0.38f, 0.38f, 0.1f);
	}

	public void Center()
	{
		ShipControl.SelectShip(m.ship);
	}

	public void SetAIType(int type)
	{
		// In multiplayer, AI and ammo changes are ignored until the game has started.
		if (MultiplayerGame.instance)
			if (MultiplayerGame.instance.IsGameStarted() == false)
				return;

		ai.SetBehaviour((eAI)type);
		// The choice is also stored on the manifest, alongside the live AI.
		m.aiType = (eAI)type;

		UpdateText();
	}

	public void SetAmmo(int type)
	{
		if (MultiplayerGame.instance)
			if (MultiplayerGame.instance.IsGameStarted() == false)
				return;

		m.ship.SetAmmoAll(type);
		UpdateText();
	}

	public void Update()
	{
		if (time < Time.time && m != null)
		{
			time = (int)(Time.time + 0.2f);

			Color c = new Color(1, 1, 1, 1);

			// The background is white for the selected ship and greyish for the others.
			if (m.ship != ShipControl.GetShip())
				c = new Color(0.84f, 0.82f, 0.78f, 1);

			bkg.material.SetColor("_Color", c);
		}
	}
}

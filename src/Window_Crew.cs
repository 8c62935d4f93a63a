/*
 * Shows and edits the player ship's crew count; the ship is fetched each time the window is
 * enabled.
 */
using System;
using UnityEngine;

[Serializable]
public class Window_Crew : MonoBehaviour
{
	public TextMesh text;
	public Ship ship;

	public virtual void OnEnable()
	{
		ship = ShipControl.GetShip();
		UpdateText();
	}

	public virtual void UpdateText()
	{
		text.text = Ship_Info.CrewText(ship.manifest);
	}

	public virtual void AddCrew(int i)
	{
		var manifest = ship.manifest;
		for (; i > 0; i--)
		{
			// Hires one crew member per step while below ShipData.GetCrew capacity and gold covers
			// the price; otherwise setting i to 1 ends the loop.
			if (manifest.crew < ShipData.GetCrew(manifest) && (Player.gold >= Cargo.crewHirePrice))
			{
				manifest.crew++;
				Player.gold -= Cargo.crewHirePrice;
			}
			else
				i = 1;
		}
		for (; i < 0; i++)
		{
			if (manifest.crew > 0)
				manifest.crew--;
			else
				i = -1;
		}
		UpdateText();
	}
}

/*
 * Drives five progress bars (two hull readings, crew, two sail readings), plus a flag, a scope
 * renderer and a text label, for one ship. In live mode, Update refreshes at most every 0.2 s. It
 * takes the ship set by SetShip, or the player's ship when playerShip is set, or, when enemyShip
 * is set, the ship nearest the camera's horizontal view direction. Calling SetShipManifest with a
 * non-null Manifest switches to a static display: the bars are written once and Update returns
 * early. Each bar's last value is cached so that a material's "_progress" is rewritten only when
 * its value changes.
 */
using System;
using UnityEngine;

[Serializable]
public class Ship_HP_bar : MonoBehaviour
{
	/// <summary>
	/// The cached values start at -1, so the first refresh writes every bar unless a condition
	/// itself reads -1.
	/// </summary>
	float hpR = -1;
	float hpL = -1;
	float hpC = -1;
	float hpS = -1;
	float hpSB = -1;

	/// <summary>
	/// This is the earliest Time.time at which Update may refresh again, and it is pushed 0.2 s
	/// ahead on each refresh.
	/// </summary>
	float time;

	Ship ship;
	Manifest sm;
	public bool enemyShip;

	float enemyTime;
	public bool playerShip;

	public Renderer barR;
	public Renderer barL;
	public Renderer barC;
	public Renderer barS;
	public Renderer barSB;
	public Renderer luneta;
	public Renderer flag;

	public TextMesh text;

	/// <summary>
	/// This string is shared by all instances, and each Start overwrites it with the translated
	/// "tSpeed" plus a space.
	/// </summary>
	public static string speedText = "";

	public void Start()
	{
		// Start hides only the R and L bars here; the other bars and the flag are left for Update
		// or SetShipManifest to set.
		if (sm == null)
		{
			barR.enabled = false;
			barL.enabled = false;
		}

		speedText = Trl.Get("tSpeed") + " ";
	}

	public void SetShip(Ship s)
	{
		ship = s;
	}

	public void Update()
	{
		// With a manifest set, the bars were already written by SetShipManifest and stay static.
		if (sm != null)
			return;

		if (time > Time.time)
			return;

		time = Time.time + 0.2f;



		if (playerShip)
			ship = ShipControl.GetShip();

		if (enemyShip)
		{
			Vector3 dir = CameraMovement.t.forward;
			Vector3 pos = CameraMovement.t.position;

			// Zeroing y keeps the search in the horizontal plane, whatever the camera's tilt.
			pos.y = 0;
			dir.y = 0;

			Ship myShip = ShipControl.GetShip();

			// Without a player ship the method returns before any bar or text changes, so the
			// previous state stays on screen.
			if (!myShip)
				return;
			
			ship = ShipsManager.FindNearestShipInDirection(myShip, pos, dir.normalized);
		}

		// Cargo ships and dead ships get no bars, but the text section below still runs for them.
		if (ship && ship.IsAlive() && (!ShipData.IsCargo(ship.manifest.typeID)))
		{
			if (luneta)
				luneta.enabled = false;

			barR.enabled = true;
			barL.enabled = true;
			barC.enabled = true;
			barS.enabled = true;
			barSB.enabled = true;


			if (ship.HullCondition(false) != hpL)
			{
				hpL = ship.HullCondition(false);
				barL.material.SetFloat("_progress", hpL);
			}

			if (ship.HullCondition(true) != hpR)
			{
				hpR = ship.HullCondition(true);
				barR.material.SetFloat("_progress", hpR);
			}

			int minCrew = ShipData.GetMinCrew(ship.manifest.typeID);
			// This is the crew fraction above the minimum: with minCrew 10, crew 25 and full crew
			// 40 it gives (25-10)/(40-10) = 0.5.
			float crew = ((ship.manifest.crew - minCrew) * 1.0f) / ((float)(ShipData.GetCrew(ship.manifest) - minCrew));

			if (crew != hpC)
			{
				hpC = crew;
				barC.material.SetFloat("_progress", hpC);
			}

			if (ship.SailSectorCondition(true) != hpS)
			{
				hpS = ship.SailSectorCondition(true);
				barS.material.SetFloat("_progress", hpS);
			}

			if (ship.SailSectorCondition(false) != hpSB)
			{
				hpSB = ship.SailSectorCondition(false);
				barSB.material.SetFloat("_progress", hpSB);
			}

			if (flag)
			{
				flag.enabled = true;
				flag.material = Party.GetFlagMaterial(ship.party);
			}
		}
		else
		{
			if (flag)
				flag.enabled = false;

			barR.enabled = false;
			barL.enabled = false;
			barC.enabled = false;
			barS.enabled = false;
			barSB.enabled = false;
		}



		// The label and scope depend only on whether a ship exists, not on the bar branch above.
		if (!ship)
		{
			if (text)
				text.gameObject.SetActive(false);

			if (luneta)
				luneta.enabled = false;
		}
		else if (text)
		{
			text.gameObject.SetActive(true);

			text.text = ShipData.GetTypeName(ship.manifest.typeID);

			if (enemyShip)
			{
				if (ShipData.IsCargo(ship.manifest.typeID))
				{
					// For cargo ships the component's own renderer is hidden and the scope is
					// shown instead.
					this.renderer.enabled = false;

					if (luneta)
						luneta.enabled = true;
				}
				else
				{
					this.renderer.enabled = true;

					// In a multiplayer game the owning player's name replaces the speed line, and
					// nothing is added when no player owns the ship's party.
					if (MultiplayerGame.instance)
					{
						MultiplayerPlayer player = MultiplayerGame.instance.FindPlayerByParty(ship.party);

						if (player != null)
							text.text = text.text + "\n" + player.name;
					}
					else
						text.text = text.text + "\n" + ship.GetSpeedKNString() + " kn";
				}
			}
			else if (playerShip)
				text.text = text.text + "\n" + ship.GetSpeedKNString() + " kn";
		}
	}

	/// <summary>
	/// A null manifest hides all bars, the label and the scope. A non-null manifest writes all five
	/// bars at once from the manifest, using the same crew formula as Update.
	/// </summary>
	public void SetShipManifest(Manifest m)
	{
		sm = m;

		if (sm == null)
		{
			barR.enabled = false;
			barL.enabled = false;
			barC.enabled = false;
			barS.enabled = false;
			barSB.enabled = false;

			if (text)
				text.gameObject.SetActive(false);

			if (luneta)
				luneta.enabled = false;
		}
		else
		{
			if (luneta)
				luneta.enabled = false;

			barR.enabled = true;
			barL.enabled = true;
			barC.enabled = true;
			barS.enabled = true;
			barSB.enabled = true;

			hpL = Ship.HullCondition(sm, false);
			barL.material.SetFloat("_progress", hpL);

			hpR = Ship.HullCondition(sm, true);
			barR.material.SetFloat("_progress", hpR);

			int minCrew = ShipData.GetMinCrew(sm.typeID);
			float crew = ((sm.crew - minCrew) * 1.0f) / ((float)(ShipData.GetCrew(sm) - minCrew));
			hpC = crew;
			barC.material.SetFloat("_progress", hpC);

			hpS = Ship.SailSectorCondition(sm, true);
			barS.material.SetFloat("_progress", hpS);

			hpSB = Ship.SailSectorCondition(sm, false);
			barSB.material.SetFloat("_progress", hpSB);
		}
	}
}

/*
 * Shows the selected ship's details and fleet controls. OnEnable takes the ship from ShipControl,
 * sets the buttons, prints the stats, and one frame later shows the hold's cargo at cargoAnchor,
 * with cargo clicks coming back as ShowOpis. Update reprints roughly every second, and at once
 * when the selected ship changes. The static text helpers format Manifest stats and are also
 * called by Ship_UI_AI_ShipLine. Repair spends gold on the hull, the sails and then the cannons,
 * and deducts the returned cost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Ship_Info : MonoBehaviour
{
	public GameObject nextButton;
	public Transform cargoAnchor;

	public TextMesh title;
	public TextMesh textType;
	public TextMesh weight;

	public TextMesh text;
	public TextMesh text2;
	public TextMesh text3;
	public TextMesh text4;
	public TextMesh text5;

	public TextMesh textOpis;

	public GameObject stayButton;
	public GameObject sailButton;
	public GameObject repairButton;



	Ship ship;

	/// <summary>
	/// This holds the whole seconds of the last print, and Update compares it with Time.time; -100
	/// forces an immediate reprint.
	/// </summary>
	int time;

	public void OnEnable()
	{ 
		// The next button appears only when more than one ship was created in this area.
		bool next = Player.GetNumberOfCreatedShipsInThisArea() > 1; 

		nextButton.SetActive(next);

		cargoAnchor.renderer.enabled = false;

		ship = ShipControl.GetShip();

		textOpis.gameObject.SetActive(false);

		UpdateButtons();
		PrintShip();
		StartCoroutine(ShowCargo());
	}

	public void NextManifest()
	{
		// The current hold is hidden before switching, so its cargo display does not stay on
		// screen.
		ShipControl.GetShip().manifest.hold.Hide();

		Manifest m = Player.GetNextManifestInThisBase(ship.manifest, null);

		// Manifests without a spawned ship are skipped; the loop keeps advancing until it finds
		// one with a ship.
		while (!m.ship)
			m = Player.GetNextManifestInThisBase(m, null); 

		ShipControl.SelectShip(m.ship);

		// Running OnDisable and then OnEnable hides the old cargo and rebuilds the panel for the
		// newly selected ship.
		OnDisable();
		OnEnable();
	}

	public void UpdateButtons()
	{
		if (stayButton)
			stayButton.SetActive(!ship.manifest.activeShip);

		if (sailButton)
			sailButton.SetActive(ship.manifest.activeShip);

		if (repairButton)
			repairButton.SetActive(ship.manifest.IsShipDamaged() && (Player.GetShipyardManifestInThisBase() != null || Player.IsInTown()));
	}

	public void	StayInPort()
	{
		ship.manifest.activeShip = false;
		UpdateButtons();
	}

	public void	SetSail()
	{
		// Sailing is refused when the ships ready to sail already reach the maximum fleet size.
		if (Player.GetNumberOfShipsReadyToSail() >= Player.GetMaxFleetSize())
			return;
		ship.manifest.activeShip = true;
		UpdateButtons();
	}

	public void Repair()
	{
		Player.gold -= Repair(ship, Player.gold);
		Player.RaiseChangesCounter();
		UpdateButtons();
		PrintShip();
	}

	/// <summary>
	/// Repairs the hull (right, left), the sails (fore, aft) and the missing cannons as far as gold pays; returns the cost.
	/// </summary>
	public static int Repair(Ship s, int gold)
	{
		Manifest m = s.manifest;
		int cost = 0;
		// The slots are ordered hull, hullLeft, sail, sailBack. Index 1 repairs the left hull
		// (RepairHull(true)) and index 3 repairs sailBack (RepairSail(true)).
		int[] has = { m.hull, m.hullLeft, m.sail, m.sailBack };
		for (int i = 0; i < 4; i++)
		{
			int price = i < 2 ? Cargo.hullRepairPrice : Cargo.sailRepairPrice;
			// This takes the missing points capped by what the remaining gold buys: with max hull
			// 100, hull 80, price 5 and 60 gold it gives min(20, 12) = 12, costing 60.
			int n = Mathf.Min((i < 2 ? ShipData.GetHull(m) : ShipData.GetSail(m)) - has[i], (gold - cost) / price);
			if (n < 1)
				continue;
			if (i < 2) s.RepairHull(i == 1, n); else s.RepairSail(i == 3, n);
			cost += n * price;
		}
		int guns = m.GetTotalGunsCount();
		// The cannons get whatever gold is left, and the charge is based on the actual rise in gun
		// count, so only the cannons really mounted are paid for.
		s.RepairCannons((gold - cost) / Cargo.cannonMountPrice);
		return cost + (m.GetTotalGunsCount() - guns) * Cargo.cannonMountPrice;
	}

	public IEnumerator ShowCargo()
	{
		// This waits one frame before showing the hold.
		yield return null;

		if (ship)
			ship.manifest.hold.Show(cargoAnchor.position, gameObject, "ShowOpis");
	}

	public void OnDisable()
	{
		// This hides the hold of whichever ship is selected now, which may differ from the cached
		// ship field.
		if (ShipControl.GetShip())
			ShipControl.GetShip().manifest.hold.Hide();
	}

	public void Update()
	{
		if (ship != ShipControl.GetShip())
		{
			ship = ShipControl.GetShip();
			time = -100;
		}

		if (time + 1 < Time.time)
		{
			PrintShip ();
		}
	}

	public void ShowOpis(int i)
	{
		textOpis.gameObject.SetActive(true);
		// The index comes from the hold display and is cast to eCargo. The TextChanged message
		// lets the text object react to the new content.
		textOpis.text = Cargo.GetDescription((eCargo)i);

		textOpis.gameObject.SendMessage("TextChanged");
	}

	public void PrintShip()
	{
		// Truncating the time means a print at 5.7 s stores 5, so the next reprint comes once
		// Time.time passes 6, between 0.3 and 1 s later.
		time = (int)Time.time;

		ShipDataElement s = ShipData.Get(ship.manifest.typeID);

		title.text = ship.manifest.myName;
		title.gameObject.SendMessage("TextChanged");
		textType.text = ShipData.GetTypeName(ship.manifest.typeID);
		weight.text = string.Empty + ship.manifest.hold.GetTotalWeight() + " / " + ship.manifest.hold.GetSize();

		text.text = SailTextNum(ship.manifest);
		text.text = text.text + "\n" + HullTextNum(ship.manifest);
		
		text2.text = CrewTextNum(ship.manifest);
		text2.text = text2.text + "\n" + GunsTextNum(ship.manifest);
		
		PrintSpeed(ship.manifest);
	}

	public static string	HullText(Manifest m){ return Trl.Get("tHull") + " " + HullTextNum(m); }
	/// <summary>
	/// This prints the left hull first, then the other hull value.
	/// </summary>
	public static string	HullTextNum(Manifest m){ int hullMax = ShipData.GetHull(m); return "" + m.hullLeft + " + " + m.hull; }
	public static string	SailText(Manifest m){ return Trl.Get("tSail") + " " + SailTextNum(m); }
	public static string	SailTextNum(Manifest m){ ShipDataElement s = ShipData.Get(m.typeID); return "" + m.sail + " + " + m.sailBack; }
	public static string	CrewText(Manifest m){ return Trl.Get("tCrew") + " " + CrewTextNum(m);}
	/// <summary>
	/// This prints just the crew count when the ship is fully crewed, otherwise "crew / full", for
	/// example "30 / 40".
	/// </summary>
	public static string	CrewTextNum(Manifest m){ ShipDataElement s = ShipData.Get(m.typeID); if (m.crew == ShipData.GetCrew(m)) return "" + m.crew; return "" + m.crew + " / " + ShipData.GetCrew(m); }
	public static string	MinCrewText(Manifest m){ return Trl.Get("tMinCrew") + " " + ShipData.GetMinCrew(m.typeID); }
	public static string	GunsText(Manifest m){ ShipDataElement s = ShipData.Get(m.typeID); return Trl.Get("tGunsE") + " " + GunsTextNum(m); }
	
	public static string GunsTextNum(Manifest m)
	{ 
		ShipDataElement s = ShipData.Get(m.typeID);
		
		// The front and back cannon upgrades change the type's full gun count.
		bool front = m.upgrade.Has(eUpgrade.cannonFront);
		bool back = m.upgrade.Has(eUpgrade.cannonBack);
		
		int count = m.GetTotalGunsCount();
		int count2 = s.GetTotalGunsCount(front, back);
		
		// When every gun for the type and its upgrades is mounted, the count is split into base
		// guns and extra guns: base 20 with 24 mounted gives "20 + 4". Otherwise it shows mounted
		// against full, for example "18 / 24".
		if (count == count2)
		{
			count2 = count - s.GetTotalGunsCount(false, false);
			count -= count2;
			if (count2 == 0)
				return "" + count;
			else
				return "" + count + " + " + count2;
		}
		else
			return "" + m.GetTotalGunsCount() + " / " + s.GetTotalGunsCount(front, back);
	}

	/// <summary>
	/// With addcurr set, the current weight is added before the hold size.
	/// </summary>
	public static string CargoText(Manifest m, bool addcurr)
	{ 
		ShipDataElement s = ShipData.Get(m.typeID);
		if (!addcurr)
			return Trl.Get("tCargoE") + " " + m.hold.GetSize();
		else
			return "" + Trl.Get("tCargoE") + " " + m.hold.GetTotalWeight() + " / " + m.hold.GetSize();
	}

	public static string CargoTextNum(Manifest m, bool addcurr)
	{ 
		ShipDataElement s = ShipData.Get(m.typeID);
		if (!addcurr)
			return "" + m.hold.GetSize();
		else
			return "" + m.hold.GetTotalWeight() + " / " + m.hold.GetSize();
	}

	public static string CargoTextNum(Manifest m)
	{ 
		ShipDataElement s = ShipData.Get(m.typeID);
		return "" + m.hold.GetTotalWeight() + " / " + m.hold.GetSize();
	}

	public static string	CargoText(Manifest m){ return CargoText(m, true); }

	public static string	SpeedText(Manifest m){ return SpeedText(m, true); }

	public static string SpeedText(Manifest m, bool widespace)
	{ 
		ShipDataElement s = ShipData.Get(m.typeID);
		
		int speed1, speed2;
		
		if (m.ship)
		{
			// A spawned ship uses its live nominal speed; otherwise the type's base speed is used.
			Vector3 s1 = m.ship.GetNominalSpeed();
			
			speed1 = (int)(s1.x * 10);
			speed2 = (int)(s1.y * 10);
		}
		else
		{
			speed1 = (int)(s.speed.x * 10);
			speed2 = (int)(s.speed.y * 10);
		}
		
		string sr1;
		
		// Speeds are scaled by 10 and truncated, so 7.35 becomes 73 and prints "7.3", while 8.0
		// becomes 80 and prints "8".
		if (((speed1) % 10) == 0)
			sr1 = "" + (speed1 / 10);
		else
			sr1 = "" + (speed1 / 10) + "." + (speed1 % 10);
		
		string sr2;
		
		if (((speed2) % 10) == 0)
			sr2 = "" + (speed2 / 10);
		else
			sr2 = "" + (speed2 / 10) + "." + (speed2 % 10);
		
		// The x speed is printed first, then the y speed, and widespace puts three spaces after
		// the label instead of one.
		return "" + Trl.Get("tSpeed") + (widespace ? "   " : " ") + sr1 + " / " + sr2 + " kn";
	}
	
	
	public void PrintSpeed(Manifest m)
	{
		ShipDataElement s = ShipData.Get(m.typeID);
		
		int speed1, speed2;
		
		if (m.ship)
		{
			Vector3 s1 = m.ship.GetNominalSpeed();
			
			speed1 = (int)(s1.x * 10);
			speed2 = (int)(s1.y * 10);
		}
		else
		{
			speed1 = (int)(s.speed.x * 10);
			speed2 = (int)(s.speed.y * 10);
		}
		
		
		string sr1;
		
		if (((speed1) % 10) == 0)
			sr1 = "" + (speed1 / 10);
		else
			sr1 = "" + (speed1 / 10) + "." + (speed1 % 10);

		string sr2;
		
		if (((speed2) % 10) == 0)
			sr2 = "" + (speed2 / 10);
		else
			sr2 = "" + (speed2 / 10) + "." + (speed2 % 10);
		
		// The dead angle is doubled and truncated, so a value of 40 displays as "80°".
		int deadAngle = (int)(s.GetDeadAngle(m) * 2);
		string deadAngleText = "" + deadAngle;
		

		// This splits the values over three meshes: text3 holds the dead angle, text4 the y speed
		// and text5 the x speed with "kn".
		text3.text = " " + deadAngleText + "°";
		text4.text = "" + sr2;
		text5.text = "" + sr1 + " kn";
	}
}

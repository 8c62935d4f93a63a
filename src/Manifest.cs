using System;
using UnityEngine;

/// <summary>
/// One ship or building: owned ones are listed in Player.manifest and saved, enemy and floating
/// cargo ships get a temporary one. The save string is one ','-separated token with no ';' or '|'.
/// </summary>
[Serializable]
public class Manifest
{
	public eManifest type;
	public int typeID;
	public int area;
	public int uid;
	public string myName = string.Empty;
	public int color;
	public bool activeShip;
	public eAI aiType = eAI.attack;

	public int crew;
	public int hull;
	public int hullLeft;
	public int sail;
	public int sailBack;

	public int b_level;
	public int b_day;

	public Upgrade upgrade;
	public CargoHold hold;

	[NonSerialized]
	public Ship ship;
	[NonSerialized]
	public int multiplayerID;

	private int[] guns = new int[4];

	static int lastUid;

	public virtual void Init(eManifest t, int id)
	{
		type = t;
		typeID = id;
		area = Player.area;
		uid = NewUid();
		upgrade = new Upgrade();
		upgrade.Init();
		guns = new int[4];
		hold = null;

		if (type != eManifest.ship)
		{
			myName = BData.GetName((eBuilding)typeID);
			// Only the warehouse stores goods; BData.Construct sets its size.
			if (typeID == (int)eBuilding.Warehouse)
			{
				hold = new CargoHold();
				hold.Init(0);
			}
			return;
		}

		ShipDataElement s = ShipData.Get(typeID);
		myName = NameGenerator.Get();
		if (s.upgrade != null)
			foreach (eUpgrade u in s.upgrade)
				if (u != eUpgrade.none)
					upgrade.Add((int)u);

		hull = hullLeft = ShipData.GetHull(this);
		sail = sailBack = ShipData.GetSail(this);
		crew = ShipData.GetCrew(this);
		for (int d = 0; d < 4; d++)
			guns[d] = HasBattery((batteryDirection)d) ? s.GetGuns(d) : 0;

		hold = new CargoHold();
		hold.Init(ShipData.GetCargoSize(this));
		hold.SetGuns(GetTotalGunsCount());
		switch (s.GetPurpose())
		{
			case eShipPurpose.civil: hold.FillMerchant(); break;
			case eShipPurpose.cargo: hold.FillFloatingCargo(); break;
			default: hold.FillMilitary(); break;
		}
	}

	/// <summary>
	/// A positive id not used by any owned manifest.
	/// </summary>
	static int NewUid()
	{
		if (Player.manifest != null)
			foreach (Manifest m in Player.manifest)
				if (m != null && m.uid > lastUid)
					lastUid = m.uid;
		return ++lastUid;
	}

	public virtual void SpawnShip(Vector3 pos, float heading)
	{
		ship = ShipsManager.SpawnShip(typeID, pos, heading);
		// The ship's Start reads its manifest, so it is handed over in the frame of the spawn.
		ship.AddManifest(this);
		ship.SetColor(color);
	}

	public virtual bool In(int a)
	{
		return area == a;
	}

	public virtual bool IsShip()
	{
		return type == eManifest.ship;
	}

	public virtual bool IsShipDamaged()
	{
		if (!IsShip())
			return false;
		ShipDataElement s = ShipData.Get(typeID);
		int h = ShipData.GetHull(this);
		int sl = ShipData.GetSail(this);
		return hull < h || hullLeft < h || sail < sl || sailBack < sl
			|| GetTotalGunsCount() < s.GetTotalGunsCount(upgrade.Has(eUpgrade.cannonFront), upgrade.Has(eUpgrade.cannonBack));
	}

	public virtual int PortFee()
	{
		return ShipData.GetPortFee(typeID);
	}

	/// <summary>
	/// Shipyard price from the ship's full stats: 5 gold a point of hull, sail and crew, 20 a gun,
	/// 1 per 2 units of hold.
	/// </summary>
	public virtual int GetBuyPrice()
	{
		return 5 * (ShipData.GetHull(this) + ShipData.GetSail(this) + ShipData.GetCrew(this))
			+ 20 * GetTotalGunsCount() + ShipData.GetCargoSize(this) / 2;
	}

	public virtual int GetGunsCount(int dir)
	{
		return guns[dir];
	}

	public virtual void SetGuns(int dir, int n)
	{
		guns[dir] = n;
	}

	public virtual int GetTotalGunsCount()
	{
		return guns[0] + guns[1] + guns[2] + guns[3];
	}

	/// <summary>
	/// Side batteries always exist; the bow and stern ones come with their upgrades.
	/// </summary>
	public virtual bool HasBattery(batteryDirection d)
	{
		if (d == batteryDirection.front)
			return upgrade.Has(eUpgrade.cannonFront);
		if (d == batteryDirection.back)
			return upgrade.Has(eUpgrade.cannonBack);
		return true;
	}

	public virtual void AddUpgrade(eUpgrade u)
	{
		upgrade.Add((int)u);
		if (!IsShip())
			return;
		// New bow or stern guns are mounted at once; a spawned ship also gets its speed again.
		int d = u == eUpgrade.cannonFront ? 2 : (u == eUpgrade.cannonBack ? 3 : -1);
		if (d >= 0)
			guns[d] = ShipData.Get(typeID).GetGuns(d);
		if (ship)
		{
			ship.AddManifest(this);
			if (d >= 0)
				ship.ActivateBattery(d);
		}
	}

	public virtual string GetSaveString()
	{
		string s = string.Empty + (int)type + "," + typeID + "," + area + "," + uid + ","
			+ Uri.EscapeDataString(myName ?? string.Empty) + "," + color + "," + (activeShip ? 1 : 0) + ","
			+ (int)aiType + "," + crew + "," + hull + "," + hullLeft + "," + sail + "," + sailBack + ","
			+ b_level + "," + b_day + "," + upgrade.GetSaveString() + ",";
		for (int d = 0; d < 4; d++)
			s += guns[d] + ",";
		// The hold writes size and 14 counts, each followed by ','; "-" marks no hold.
		return s + (hold != null ? hold.GetSaveString() : "-");
	}

	public virtual void LoadFromString(string str)
	{
		string[] s = str.Split(',');
		type = (eManifest)int.Parse(s[0]);
		typeID = int.Parse(s[1]);
		area = int.Parse(s[2]);
		uid = int.Parse(s[3]);
		myName = Uri.UnescapeDataString(s[4]);
		color = int.Parse(s[5]);
		activeShip = s[6] == "1";
		aiType = (eAI)int.Parse(s[7]);
		crew = int.Parse(s[8]);
		hull = int.Parse(s[9]);
		hullLeft = int.Parse(s[10]);
		sail = int.Parse(s[11]);
		sailBack = int.Parse(s[12]);
		b_level = int.Parse(s[13]);
		b_day = int.Parse(s[14]);
		upgrade = new Upgrade();
		upgrade.LoadFromString(s[15]);
		guns = new int[4];
		for (int d = 0; d < 4; d++)
			guns[d] = int.Parse(s[16 + d]);
		hold = null;
		if (s[20] != "-")
		{
			hold = new CargoHold();
			hold.LoadFromStringTable(s, 20);
			hold.SetGuns(GetTotalGunsCount());
		}
		if (uid > lastUid)
			lastUid = uid;
	}
}

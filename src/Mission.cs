using UnityEngine;

/// <summary>
/// A mission at one area: stored in Player.mis (saved as one ','-separated token), or made fresh
/// for towns, bases and multiplayer. StartMission sets it up in the loaded area.
/// </summary>
[System.Serializable]
public class Mission
{
	public int area;
	public eMission type;
	/// <summary>
	/// The client or victim nation (reputation changes only for parties below 6), the pirate band
	/// met, the smugglers, or the owner of the town or base.
	/// </summary>
	public eParty party;
	public int reward;

	/// <summary>
	/// Hull colour index per party (Ship.SetColor), indexed by eParty.
	/// </summary>
	static int[] militaryColor = {0, 1, 3, 4, 5, 6, 9, 9, 9, 9, 9, 9, 9, 9, 9, 7, 0, 0, 0, 0, 0, 8};

	public virtual void Generate(int inArea, eMission t)
	{
		area = inArea;
		type = t;
		reward = 0;
		Location l = Map.GetLocation(area);
		switch (type)
		{
			case eMission.smuggler: party = eParty.smugglers; break;
			case eMission.meetPirates: party = Party.GetRandomPirateParty(); break;
			case eMission.town:
			case eMission.attackTown: party = l ? l.party : eParty.player; break;
			case eMission.fightForBase: party = l && Party.IsPirate(l.party) ? l.party : Party.GetRandomPirateParty(); break;
			case eMission.@base:
			case eMission.multiplayer: party = eParty.player; break;
			default: party = Party.GetRandomParty(); break;
		}
		if (type == eMission.killPirates)
			reward = 100 + 50 * Player.maxMap + 10 * Random.Range(0, 6);
	}

	public virtual bool In(int a)
	{
		return area == a;
	}

	public virtual int PiratesReward()
	{
		return reward;
	}

	public static int GetMilitaryColor(eParty p)
	{
		int i = (int)p;
		return i >= 0 && i < militaryColor.Length ? militaryColor[i] : 0;
	}

	/// <summary>
	/// Text for the map panel and the tavern: the mission, whom it concerns and the pirate reward.
	/// </summary>
	public virtual string GetDescription()
	{
		string s = Trl.Get("tMission_" + type);
		if ((int)party > 0 && (int)party < (int)eParty.netPlayer1)
			s += "\n" + Party.GetName(party);
		if (reward > 0)
			s += "\n" + Trl.Get("tGold") + " +" + reward;
		return s;
	}

	public virtual string GetSaveString()
	{
		return string.Empty + area + "," + (int)type + "," + (int)party + "," + reward;
	}

	public virtual void LoadFromString(string str)
	{
		string[] s = str.Split(',');
		area = int.Parse(s[0]);
		type = (eMission)int.Parse(s[1]);
		party = (eParty)int.Parse(s[2]);
		reward = int.Parse(s[3]);
	}

	/// <summary>
	/// Spawns the mission's ships at the area's start points and adds the Mission_* behaviour of
	/// the type; towns and bases at peace get none.
	/// </summary>
	public virtual void StartMission()
	{
		System.Type behaviour = null;
		int map = Player.maxMap;
		Vector3 pos = StartPoint(type == eMission.cargo);
		switch (type)
		{
			case eMission.cargo:
				behaviour = typeof(Mission_Cargo);
				Spawn(ShipData.GetIDByType(eShipType.cargo), eParty.whiteFlag, eAI.stay, pos, 0);
				break;
			case eMission.intercept:
				behaviour = typeof(Mission_Intercept);
				Spawn(ShipData.GetMerchantCivilShip(map), party, eAI.escape, pos, 0);
				Spawn(ShipData.GetMerchantCivilShip(map), party, eAI.escape, pos, 1);
				break;
			case eMission.convoy:
				behaviour = typeof(Mission_KillAll);
				Spawn(ShipData.GetEscortedCivilShip(map), party, eAI.escape, pos, 0).manifest.hold.FillEscortedMerchant();
				Spawn(ShipData.GetEscortMilitaryShip(map), party, eAI.attack, pos, 1);
				break;
			case eMission.taxShip:
				behaviour = typeof(Mission_ship);
				Spawn(ShipData.GetEscortMilitaryShip(map), party, eAI.escape, pos, 0).manifest.hold.FillTaxShip();
				break;
			case eMission.smuggler:
				// Mission_Smuggler spawns its own ship once the player's is there.
				behaviour = typeof(Mission_Smuggler);
				break;
			case eMission.helpMerchant:
				behaviour = typeof(Mission_HelpMerchant);
				Spawn(ShipData.GetMerchantCivilShip(map), party, eAI.stay, pos, 0);
				SpawnPirates(Party.GetRandomPirateParty(), pos, 1, 1 + map / 3);
				break;
			case eMission.killPirates:
				behaviour = typeof(Mission_KillPirates);
				SpawnPirates(Party.GetRandomPirateParty(), pos, 0, 2 + map / 3);
				break;
			case eMission.meetPirates:
				behaviour = typeof(Mission_MeetPirates);
				SpawnPirates(party, pos, 0, 1 + map / 4);
				break;
			case eMission.fightForBase:
				behaviour = typeof(Mission_AttackBase);
				SpawnPirates(party, pos, 0, 2);
				break;
			case eMission.siege:
				behaviour = typeof(Mission_Siege);
				eParty enemy = Party.GetRandomParty();
				Spawn(ShipData.GetMilitaryShip(map), enemy, eAI.attack, pos, 0);
				Spawn(ShipData.GetMilitaryShip(map), enemy, eAI.attack, pos, 1);
				break;
			case eMission.attackTown:
				behaviour = typeof(Mission_AttackTown);
				Spawn(ShipData.GetEscortMilitaryShip(map), party, eAI.attack, pos, 0);
				break;
			case eMission.multiplayer:
				// Its Awake spawns the other players' fleets.
				behaviour = typeof(Mission_Multiplayer);
				break;
		}
		if (behaviour == null)
			return;

		// Added while inactive so that fields are set before Awake runs.
		GameObject go = new GameObject("Mission_" + type);
		go.SetActive(false);
		Component c = go.AddComponent(behaviour);
		if (c is Mission_Smuggler)
		{
			GameObject circle = Resources.Load("SmugglerCircle") as GameObject;
			((Mission_Smuggler)c).circle = circle ? (GameObject)Object.Instantiate(circle) : new GameObject("SmugglerCircle");
		}
		go.SetActive(true);
	}

	void SpawnPirates(eParty p, Vector3 pos, int first, int count)
	{
		for (int i = 0; i < count; i++)
			Spawn(ShipData.GetPirateShip(Player.maxMap), p, eAI.attack, pos, first + i);
	}

	/// <summary>
	/// Spawns the n-th ship of a group 40 apart from pos with the type's standard hold.
	/// </summary>
	static Ship Spawn(int id, eParty p, eAI ai, Vector3 pos, int n)
	{
		Manifest m = new Manifest();
		m.Init(eManifest.ship, id);
		m.SpawnShip(pos + new Vector3(40 * n, 0, 0), Random.Range(0, 360f));
		m.ship.SetParty(p);
		m.ship.gameObject.SendMessage("SetBehaviour", ai);
		m.ship.SetColor(GetMilitaryColor(p));
		return m.ship;
	}

	/// <summary>
	/// The enemy (or cargo) start point set by the area's generator; else 300 ahead of the origin.
	/// </summary>
	static Vector3 StartPoint(bool cargo)
	{
		Transform t = null;
		Object[] o = Object.FindObjectsOfType(typeof(Location_GenerateIsland));
		if (o.Length > 0)
			t = cargo ? ((Location_GenerateIsland)o[0]).startCargo : ((Location_GenerateIsland)o[0]).startEnemy;
		o = Object.FindObjectsOfType(typeof(Location_GenerateBase));
		if (!t && o.Length > 0)
			t = ((Location_GenerateBase)o[0]).startEnemy;
		o = Object.FindObjectsOfType(typeof(Location_GenerateTownIsland));
		if (!t && o.Length > 0)
			t = ((Location_GenerateTownIsland)o[0]).startEnemy;
		Vector3 pos = t ? t.position : new Vector3(0, 0, 300);
		pos.y = 0;
		return pos;
	}
}

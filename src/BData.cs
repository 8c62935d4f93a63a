/*
 * Static price, prerequisite, name and output tables for base buildings, and the formulas that
 * turn them into costs and output. Each array is indexed by the integer value of eBuilding.
 * Construct and Upgrade create and change a building's Manifest. Process is then called on that
 * manifest to credit each full 7-day period of output. The output goes into the base warehouse's
 * hold as cargo or into Player.gold.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BData : MonoBehaviour {
	[System.NonSerialized]
	static public int[] bPrice = new int[] {100, 150, 200, 150, 200, 250, 300, 200, 400, 500, 600};
	[System.NonSerialized]
	static public int[] uPrice = new int[] {100, 100, 150, 100, 150, 200, 300, 300, 400, 500, 600};
	[System.NonSerialized]
	static public eBuilding[] prevRequired = new eBuilding[] {eBuilding.num, eBuilding.Warehouse, eBuilding.Shipyard, eBuilding.Warehouse, eBuilding.Farm, eBuilding.Warehouse, eBuilding.Rummaker, eBuilding.Warehouse, eBuilding.Warehouse, eBuilding.Warehouse, eBuilding.Warehouse, eBuilding.Warehouse};
	
	/// <summary>
	/// Adds 25% per area index, so area 2 gives 1.5.
	/// </summary>
	static public float CostMul() {
		return 1 + (Player.area * .25f);
	}
	
	static public int BCost(eBuilding id) {
        // With upgrade 14 the price is a flat 75% of the base price and ignores area; otherwise it
        // is base times CostMul, truncated. For example, a base price of 200 in area 2 gives 300.
        return Player.upgrade.Has(14)?(int)(bPrice[(int)id] * .75f):(int)(bPrice[(int)id] * CostMul());
	}
	
	/// <summary>
	/// Each level above 1 adds 80% of the base price. Base 150 at l = 3 gives 150 * 2.6 = 390,
	/// which is then discounted or area-scaled the same way as BCost.
	/// </summary>
	static public int UCost(eBuilding id, int l) { //level 1+
		int ret = (int)(uPrice[(int)id] * (1 + (l - 1) * 0.8f));
		return Player.upgrade.Has(14)?(int)(ret * .75f):(int)(ret * CostMul());
	}
	
	static public string GetName(eBuilding type) {
		string s = string.Empty;
		switch (type){
			case eBuilding.Warehouse:s = Trl.Get("tWarehouse");break;
			case eBuilding.Lumbermill:s = Trl.Get("tLumbermill");break;
			case eBuilding.Rummaker:s = Trl.Get("tRummaker");break;
			case eBuilding.Sailmaker:s = Trl.Get("tSailmaker");break;
			case eBuilding.Farm:s = Trl.Get("tFarm");break;
			case eBuilding.Tavern:s = Trl.Get("tTavern");break;
			case eBuilding.Shipyard:s = Trl.Get("tShipyard");break;
			case eBuilding.Shop:s = Trl.Get("tShop");break;
			case eBuilding.Church:s = Trl.Get("tChurch");break;
			case eBuilding.Brothel:s = Trl.Get("tBrothel");break;
			case eBuilding.Casino:s = Trl.Get("tCasino");break;
		}
		return s;
	}
	
	static public eBuilding PrevRequired(eBuilding id) {
		// Ids past the end of the table fall back to Barrack. Building.Update treats eBuilding.num
		// as having no prerequisite.
		return (int)id < prevRequired.Length?prevRequired[(int)id]:eBuilding.Barrack;
	}
	
	static public bool CanUpgrade(eBuilding id, int l) {
        // l is the current level. The cap is 6 with upgrade 27, 5 with upgrade 23, and 3
        // otherwise.
        return Player.upgrade.Has(27)?l<6:(Player.upgrade.Has(23)?l<5:l<3);
	}
	
	static public void Upgrade(Manifest m) {
		m.b_level ++;
		// Each warehouse level adds 1000 to the hold's capacity.
		if(m.typeID == (int)eBuilding.Warehouse)
			m.hold.ExpandBy(1000);
	}
	
	static public Manifest Construct(eBuilding id) {
		Manifest m = new Manifest();
		m.Init(eManifest.building, (int)id);
		m.b_level = 1;
		// b_day starts the production clock that Progress and Process read.
		m.b_day = Player.day;
		if(m.typeID == (int)eBuilding.Warehouse) {
			// A new warehouse starts with 2000 capacity and an empty hold.
			m.hold.Init(2000);
			m.hold.Clear();
		}
		return m;
	}
	
	/// <summary>
	/// Base output per 7-day period. Types not listed, such as Warehouse and Shipyard, get 1.
	/// </summary>
	static public int Production(eBuilding type){
		int prod = 1;
		switch(type) {
			case eBuilding.Lumbermill:prod = 2;break;
			case eBuilding.Rummaker:prod = 2;break;
			case eBuilding.Sailmaker:prod = 2;break;
			case eBuilding.Farm:prod = 2;break;
			case eBuilding.Tavern:prod = 10;break;
			case eBuilding.Shop:prod = 5;break;
			case eBuilding.Church:prod = 3;break;
			case eBuilding.Brothel:prod = 10;break;
			case eBuilding.Casino:prod = 20;break;
		}
		return prod;
	}
	
	static public int Production(Manifest m){
		// Each level adds half the base output. A Tavern (10) at level 3 gives 20, and a Farm (2)
		// at level 2 gives 3.
		return (int)( Production((eBuilding)m.typeID) * (0.5f+m.b_level*0.5f));
	}
	
	static public int ProdAmountOfType(Manifest m, int type) {
		// Returns the output only when type matches what the building makes. The gold buildings
		// match type 0.
		return m.typeID == (int)eBuilding.Lumbermill && type == (int)eCargo.wood ? Production(m) : (m.typeID == (int)eBuilding.Sailmaker && type == (int)eCargo.sailCloth ? Production(m) : (m.typeID == (int)eBuilding.Farm && type == (int)eCargo.cotton ? Production(m) : (m.typeID == (int)eBuilding.Rummaker && type == (int)eCargo.rum ? Production(m) : (m.typeID == (int)eBuilding.Tavern && type == 0 ? Production(m) : (m.typeID == (int)eBuilding.Shop && type == 0 ? Production(m) : (m.typeID == (int)eBuilding.Church && type == 0 ? Production(m) : (m.typeID == (int)eBuilding.Brothel && type == 0 ? Production(m) : (m.typeID == (int)eBuilding.Casino && type == 0 ? Production(m) : 0))))))));
	}
	
	static public int Progress(Manifest m) {
		// Percentage of the current 7-day period that has passed. For example, 3 days gives 42.
		return 100 * (Player.day - m.b_day) / 7;
	}
	
	static public Manifest Process(Manifest m) {
		if(m.typeID == (int)eBuilding.Warehouse || m.typeID == (int)eBuilding.Shipyard) return null;
		int period = 7;
		// Counts whole periods only. With 16 days elapsed, ti is 2 and b_day moves forward 14
		// days, so the 2 leftover days carry into the next period.
		int ti = (Player.day - m.b_day) / period;
		if(ti >= 1) {
			m.b_day += period * ti;
			// ti becomes the total output for all elapsed periods.
			ti *= Production(m);
			Manifest w = Player.GetWarehouseManifestInThisBase();
			// In this case b_day has already moved forward and the method returns null.
			if(w == null) Debug.LogError("Warehouse not found in area: " + Player.area);
			else {
				switch(m.typeID) {
					case (int)eBuilding.Lumbermill:w.hold.Add(eCargo.wood, ti);break;
					case (int)eBuilding.Rummaker:w.hold.Add(eCargo.rum, ti);break;
					case (int)eBuilding.Sailmaker:w.hold.Add(eCargo.sailCloth, ti);break;
					case (int)eBuilding.Farm:w.hold.Add(eCargo.cotton, ti);break;
					case (int)eBuilding.Tavern:
					case (int)eBuilding.Shop:
					case (int)eBuilding.Church:
					case (int)eBuilding.Brothel:
					case (int)eBuilding.Casino:
						Player.gold += ti;break;
				}
				// A non-null return means output was credited.
				return m;
			}
		}
		return null;
	}
	
	static public int GetShipyardRecycleCargoCount(Manifest m, eCargo item, int count) {
		if(m.type == eManifest.building && m.typeID == (int)eBuilding.Shipyard && m.b_level >= 2) {
			// From level 2 a shipyard adds a bonus of count*(9+level)/10 - count, with a floor of
			// level-1. Count 20 at level 3 gives 24 - 20 = 4. Count 5 at level 2 gives 0, which is
			// raised to 1, so the method returns 6.
			int ret = count*(9+m.b_level)/10 - count;
			if(ret < m.b_level-1) ret = m.b_level-1;
			return count + ret;
		}
		return count;
	}
}

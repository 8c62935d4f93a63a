/*
 * Holds static cargo tables indexed by the eCargo value and prices cargo for the player's current
 * area. Types 0–3 are cannon ammo and always cost their base price; for higher types, the town's
 * expensive or cheap cargo, upgrades and noble merchant status change buy and sell prices. It also
 * maps cargo to icons, localized names and descriptions, and picks random civilian or smuggler
 * cargo.
 */
using UnityEngine;

[System.Serializable]
public class Cargo
{
	/// <summary>
	/// Each table has 15 entries, for type indices 0–14.
	/// </summary>
	static public int[] weight = {1, 1, 1, 1, 50, 40, 40, 30, 30, 30, 60, 50, 50, 40, 1};
	
	static public int[] priceBcheap		= {1, 1, 2, 4,  8,  7,  7, 10, 11, 12, 13, 14, 20, 21, 1};
    static public int[] priceB			= {1, 1, 2, 4, 10, 10, 12, 18, 19, 20, 21, 22, 31, 33, 1};
    static public int[] priceS			= {1, 1, 1, 2,  6,  6,  7,  9, 10, 11, 12, 13, 21, 22, 1};
    static public int[] priceSexp		= {1, 1, 1, 2, 10,  9,  9, 13, 14, 15, 15, 16, 24, 25, 1};
	static public int[] priceSmug		= {1, 1, 1, 2, 16, 12,  14, 20, 22, 24, 27, 29, 36, 38, 1};
	
	static public int hullRepairPrice = 2;
	static public int sailRepairPrice = 2;
	static public int cannonMountPrice = 10;
	static public int crewHirePrice = 2;
	
	static public eCargo firstPriceChangeCargo = eCargo.barrelTrap;
	static public int numPriceChangeCargo = 7;
	
	static public int GetWeight(eCargo type, int num)
	{
		return weight[(int)type] * num;
	}
	
	static private Material[] icon;
	static public Material GetIcon(eCargo type)
	{
		// Materials are loaded on the first call and then reused.
		if (icon == null)
		{
			icon = new Material[14];
			for (eCargo i = eCargo.ball; (int)i < 14; i++)
				icon[(int)i] = Resources.Load("cargo/" + i) as Material;
		}
		
		return icon[(int)type];
	}
	
	static public eCargo GetRandomCivilCargo()
	{
		// Gives 3% pearl, 3% snuff, 15% skin and 15% gem; the remaining 64% picks evenly from type
		// 5 up to gem. Example: a roll of 10 gives skin.
		int i = Random.Range(0, 100);
		
		if (i < 3)
			return eCargo.pearl;
		
		if (i < 6)
			return eCargo.snuff;
		
		if (i < 21)
			return eCargo.skin;
		
		if (i < 36)
			return eCargo.gem;
		
		return (eCargo)Random.Range(5, (int)eCargo.gem + 1);
	}

    static public int BuyPrice(eCargo type)
    {
        var loc = Map.GetLocation(Player.area);
		
        int price = priceB[(int)type];
        if ((int)type > 3)
		{
			// Example: base 10 as the town's expensive cargo costs 15; if it is also the cheap
			// cargo, the cheap price replaces that, and upgrade 11 then takes one off.
			if (loc && loc.type == eLoc.town && loc.GetExpensiveCargo() == type)
                    price += 5;
			if (loc && loc.type == eLoc.town && loc.GetCheapCargo() == type)
				price = priceBcheap[(int)type];
			
			if (Player.upgrade.Has(11)) price--;
		}

        return price;
    }

    static public int SellPriceSmuggler(int type)
    {
        return priceSmug[type];
    }
	
	static public bool IsExpensive(int type)
	{
        var loc = Map.GetLocation(Player.area);
        return loc && loc.type == eLoc.town && (int)loc.GetExpensiveCargo() == type;
	}
	
	static public bool IsCheap(int type)
	{
        var loc = Map.GetLocation(Player.area);
        return loc && loc.type == eLoc.town && (int)loc.GetCheapCargo() == type;
	}
	
    static public int SellPrice(int type)
    {
		Location loc = Map.GetLocation(Player.area);

        int price = priceS[type];
        if (type > 3)
		{
            // Example: base 6 on the town's cheap cargo drops to 1; the +1 bonuses then do not
            // apply, since they need a price above 5, and the floor below keeps the price at least
            // 1.
            if (loc && loc.type == eLoc.town && (int)loc.GetExpensiveCargo() == type)
                    price = priceSexp[type];
			
			if (loc && loc.type == eLoc.town && (int)loc.GetCheapCargo() == type)
				price -= 5;
			
			if (Player.upgrade.Has(12) && price > 5)
				price += 1;
			
			if (Player.IsNobleMerchant() && price > 5)
				price += 1;
		}

        if (price < 1) price = 1;

        return price;
    }

    static public string GetName(eCargo type)
    {
        return Trl.Get("tCargo_" + type);
    }

    static public string GetDescription(eCargo type)
    {
        return Trl.Get("tCargoD_" + type);
    }
	
	static public eCargo GetSmugglerCargo(int area)
	{
		// Remainders 0 and 1 both fall through to pearl.
		switch (area % 8)
		{
		case 2:
		case 3: return eCargo.snuff;
		case 4: return eCargo.cacao;
		case 5: return eCargo.coffee;
		case 6: return eCargo.oil;
		case 7: return eCargo.cotton;
		default: return eCargo.pearl;
		}
	}
}

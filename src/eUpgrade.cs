// Upgrade flag numbers (Upgrade holds 32): ship upgrades of Manifest.upgrade and captain skills of Player.upgrade.
public enum eUpgrade
{
	none = 0,
	quality1 = 1, quality2 = 2, quality3 = 3, quality4 = 4, quality5 = 5, quality6 = 6, quality7 = 7, quality8 = 8,
	captainMortars = 7, captainMortarsAmmo = 8,
	manevr = 15, manevr2 = 16,
	mortars = 24, mortar = mortars,
	advancedMortarAmmo = 25,
	cannonFront = 26, cannonBack = 27
}

// Captain skill numbers under the names ShipAI uses (skill 1 barrels, skill 25 oil barrels, as ShipControl shows them).
public static class UPGRADE
{
	public const eUpgrade BARREL_TRAP = (eUpgrade)1;
	public const eUpgrade HEAVY_BARREL_TRAP = (eUpgrade)25;
}

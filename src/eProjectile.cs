// Ammo index passed to Ship.SetAmmoAll (same numbers as the eCargo ammo types).
public static class eProjectile
{
	public const int fireball = (int)eCargo.crewball;
}

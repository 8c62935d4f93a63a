// Cargo types: ammo 0..3, goods up to 13 (a hold has 14 slots), num = none; three pairs of goods share a slot.
public enum eCargo
{
	ball = 0, chainball = 1, crewball = 2, explball = 3,
	cannon = 4, wood = 5, sailCloth = 6,
	barrelTrap = 7, oil = 8, rum = 9,
	cotton = 10, skin = cotton,
	cacao = 11, coffee = cacao,
	gem = 12,
	pearl = 13, snuff = pearl,
	num = 14
}

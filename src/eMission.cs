// Mission kinds; cargo+1 and cargo+2 are tavern rumour types; everything before modding_base1 is a battle area.
public enum eMission
{
	cargo = 0, intercept = 1, convoy = 2, smuggler = 3, helpMerchant = 4, killPirates = 5, taxShip = 6,
	meetPirates = 7, fightForBase = 8, siege = 9, attackTown = 10, multiplayer = 11,
	modding_base1 = 12,
	town = 13, @base = 14
}

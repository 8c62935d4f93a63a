// Ship classes; a ship id is its name suffix + 100 * class (ShipData.shipTypeID), 17 classes.
public enum eShipType
{
	cargo = 0, sloop = 1, cutter = 2, dhoo = 3, schooner = 4, brigantine = 5, brig = 6, corvette = 7, frigate = 8,
	heavyFrigate = 9, shipOfLine = 10, manOfWar = 11, firstRate = 12, galleon = 13, xebec = 14, pinnace = 15, fluyt = 16
}

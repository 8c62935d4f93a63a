// Base buildings: 0..10 can be built (price tables of 11), Warehouse first.
public enum eBuilding
{
	Warehouse = 0, Shipyard = 1, Lumbermill = 2, Farm = 3, Rummaker = 4, Shop = 5, Tavern = 6, Sailmaker = 7,
	Church = 8, Brothel = 9, Casino = 10, Barrack = 11, num = 12
}

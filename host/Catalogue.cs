// The data the scenes hold: the ship catalogue under ShipData and the map's Location icons.
using UnityEngine;

namespace Host {
	static class Catalogue {
		/// <summary>
		/// (type, name suffix): id = suffix + 100 * type. Suffix below 50 civil, 50..79 military, 80 and up premium.
		/// Every class has a civil and a military ship, so the random picks of any map level find one.
		/// </summary>
		static readonly int[,] ships = {
			{1, 1}, {1, 51}, {2, 1}, {2, 51}, {2, 81}, {3, 4}, {3, 51}, {4, 1}, {4, 51}, {4, 81}, {5, 1}, {5, 51},
			{6, 1}, {6, 51}, {6, 81}, {7, 1}, {7, 51}, {7, 81}, {8, 1}, {8, 51}, {8, 81}, {9, 1}, {9, 51}, {9, 81},
			{10, 1}, {10, 51}, {11, 1}, {11, 51}, {11, 81}, {12, 1}, {12, 51}, {12, 81},
			{13, 1}, {13, 51}, {14, 1}, {14, 51}, {15, 1}, {15, 51}, {16, 1}, {16, 51},
		};

		/// <summary>The ship prefabs as children of the ShipData object (ShipData.Awake finds them and switches them off).</summary>
		public static void Ships(GameObject shipData) {
			AddShip(shipData, eShipType.cargo, 1, 0);
			for (int i = 0; i < ships.GetLength(0); i++)
				AddShip(shipData, (eShipType)ships[i, 0], ships[i, 1], ships[i, 0]);
		}

		/// <summary>
		/// One ship: ShipDataElement (its Awake reads the id from the name), Ship with its hull and three CannonBattery
		/// children (right, front, back; Ship.InitBatteries mirrors the right one to the left), ShipAI and a Rigidbody.
		/// Stats grow with the class k.
		/// </summary>
		static void AddShip(GameObject parent, eShipType type, int suffix, int k) {
			GameObject go = B.Go(type + "_" + suffix, parent, typeof(Rigidbody), typeof(BoxCollider), typeof(ShipDataElement));
			var e = go.GetComponent<ShipDataElement>();
			e.type = type;
			e.hull = 15 + 10 * k + (suffix >= 50 ? 5 : 0);
			e.sail = 10 + 5 * k;
			e.Crew = 10 + 8 * k + (suffix >= 50 ? 10 : 0);
			e.cargo = k == 0 ? 400 : 100 * k + (suffix < 50 ? 150 : 50);	// goods weigh 30 to 60 a unit, shot 1
			float civil = k > 0 && suffix < 50 ? 2 : 0;	// civil ships sail slower than the warships of their class
			e.speed = new Vector3(12.5f - 0.2f * k - civil, 9 - 0.2f * k - civil, 1);	// knots before and close to the wind, and rudder
			e.upgrade = new eUpgrade[0];
			e.blockUpgrade = new eUpgrade[0];
			var ship = go.AddComponent<Ship>();
			ship.hull = B.Go("hull", go).transform;
			B.Quad("Head", ship.hull.gameObject);
			int guns = k == 0 ? 0 : 1 + k / 2 + (suffix >= 50 ? 1 : 0);
			Battery(go, 0, guns, new Vector3(2, 1, 0));
			Battery(go, 2, k > 3 ? 1 : 0, new Vector3(0, 1, 6));
			Battery(go, 3, k > 5 ? 1 : 0, new Vector3(0, 1, -6));
			go.AddComponent<ShipAI>();
			BattleParts.Ship(go);
			DisplayParts.Ship(go);
		}

		static void Battery(GameObject ship, int dir, int guns, Vector3 pos) {
			GameObject go = B.Quad("Battery_" + (batteryDirection)dir, ship);
			go.transform.localPosition = pos;
			go.transform.localEulerAngles = new Vector3(0, dir == 0 ? 90 : dir == 3 ? 180 : 0, 0);	// facing where it fires
			var b = go.AddComponent<CannonBattery>();
			b.dir = (batteryDirection)dir;
			b.cannon = new Cannon[guns];
			for (int i = 0; i < guns; i++) {
				GameObject c = B.Quad("Cannon" + i, go);
				c.transform.localPosition = new Vector3(2 * i - guns + 1, 0, 0);
				b.cannon[i] = B.Fill(c.AddComponent<Cannon>());
			}
		}

		/// <summary>
		/// The map's locations in two map parts under the scroll (positions in map units, 50.6 miles each): the first
		/// island 267, the second mission 260, mission places (200 and up), towns (100..199) and bases (below 100).
		/// </summary>
		public static GameObject[] Locations(GameObject scroll) {
			GameObject part0 = B.Go("MapPart0", scroll), part1 = B.Go("MapPart1", scroll);
			Loc(part0, "Isla Primera", eLoc.mission, eParty.player, 267, 0, 0);
			Loc(part0, "Cayo Segundo", eLoc.mission, eParty.player, 260, 1.5f, 1);
			Loc(part0, "Mission 201", eLoc.mission, eParty.player, 201, -1.5f, 0.5f);
			Loc(part0, "Mission 202", eLoc.mission, eParty.player, 202, 0.5f, -1.5f);
			Loc(part0, "San Lucas", eLoc.town, eParty.spain, 100, 2, 0);
			Loc(part0, "Port Royal", eLoc.town, eParty.british, 101, -2.5f, -1);
			Loc(part0, "Santa Cruz", eLoc.@base, eParty.player, 0, 1, 2);
			Loc(part0, "Fort Rocher", eLoc.@base, eParty.player, 1, -1, 2.5f);
			// Bases 2..11 (Pirates.GetPirateLocation, Player.Victory), each held by the pirate band that operates from it.
			string[] names = { "Isla Negra", "Cayo Hueso", "Bahia Roja", "Punta Sombra", "Roca Verde", "Ile Noire", "Cayo Lobos", "Fort Sable", "Bahia Muerta", "Punta Calavera" };
			eParty[] bands = { eParty.pirate3, eParty.pirate4, eParty.pirate5, eParty.pirate3, eParty.pirate5, eParty.pirate6, eParty.pirate4, eParty.pirate6, eParty.pirate4, eParty.pirate7 };
			float[] x = { -3, 3, -1, 2.5f, 5, 8, 6.5f, 9, 8, 10 }, y = { 1.5f, -1, -2.5f, 2.5f, 2, -1, -2, 1.5f, 3, -0.5f };
			for (int a = 2; a < 12; a++)
				Loc(a < 6 ? part0 : part1, names[a - 2], eLoc.@base, bands[a - 2], a, x[a - 2], y[a - 2]);
			Loc(part1, "Mission 210", eLoc.mission, eParty.player, 210, 6, 0);
			Loc(part1, "Tortuga", eLoc.town, eParty.french, 102, 7, 1);
			return new[] { part0, part1 };
		}

		static void Loc(GameObject part, string name, eLoc type, eParty party, int area, float x, float y) {
			GameObject go = B.Button("Location_" + area, part);
			go.tag = "Location";
			go.transform.localPosition = new Vector3(x, y, 0);
			var l = go.AddComponent<Location>();
			l.lName = name;
			l.type = type;
			l.party = party;
			l.area = area;
		}
	}
}

// The game's model (issue 5): save strings of the player, manifests and missions, and what Mission.StartMission sets up.
using System.Linq;
using UnityEngine;
using Xunit;

public class ModelTests {
	/// <summary>A new game at sea (through the main menu and the shipyard catalogue) with its own PlayerPrefs file.</summary>
	static void NewGameAtSea() {
		TestGame.Start();
		TestGame.PlayToSea();
		Assert.Equal("sea", Application.loadedLevelName);
		EngineHost.Wait(1);
	}

	/// <summary>
	/// Joins every manifest's save string with ";" in fleet order, so a reload that loses, changes
	/// or reorders a ship gives a different string.
	/// </summary>
	static string Fleet() {
		return string.Join(";", Player.manifest.Select(m => m.GetSaveString()));
	}

	static string Missions() {
		// Null mission slots are skipped, so this string cannot tell a changed number of empty
		// slots; the test checks the array length separately.
		return string.Join(";", Player.mis.Where(m => m != null).Select(m => m.GetSaveString()));
	}

	[Fact]
	public void SavedGameLoadsBackToTheSameState() {
		NewGameAtSea();
		// Docked in a town with a richer state than a new game: gold, a skill, a bought ship, cargo, a building, missions.
		Player.area = 100;
		Player.gold = 1234;
		Player.upgrade.Add(5);
		Player.CreateBoughtShip(304);
		Player.manifest[0].hold.Add(eCargo.explball, 3);
		Player.manifest[0].AddUpgrade(eUpgrade.quality1);
		Player.AddManifest(BData.Construct(eBuilding.Warehouse));
		// Asserting a mission was made keeps the later mission comparison from passing on two
		// empty strings.
		Assert.NotNull(Player.GenerateMission(eMission.killPirates));
		Player.special.SetRemovedAds();
		// The fingerprints are taken before saving, so the comparison after loading is against
		// what was in memory, not against what the save wrote.
		string fleet = Fleet(), missions = Missions(), upgrades = Player.upgrade.GetSaveString();
		Player.SaveOnExitToMainMenu();
		Assert.True(PlayerPrefs.HasKey(Player.saveGameName));

		// Wiping the in-memory player before Init means the asserts that follow only pass if each
		// value comes back from the stored save.
		Player.ClearAllMembers();
		// Before Init (as after a cloud import) the ads flag comes from the stored save.
		Assert.True(Player.HasRemovedAds());
		Player.Init();
		Assert.Equal(1234, Player.gold);
		Assert.Equal(100, Player.area);
		Assert.Equal(upgrades, Player.upgrade.GetSaveString());
		Assert.Equal(fleet, Fleet());
		// The cargo count is checked directly as well, so a hold whose save string matches but
		// whose contents are not restored still fails.
		Assert.Equal(3, Player.manifest[0].hold.GetCount(eCargo.explball));
		Assert.Equal(missions, Missions());
		// Missions() skips null slots, so the slot count is compared on its own.
		Assert.Equal(2, Player.mis.Length);
	}

	[Fact]
	public void ManifestAndMissionSaveStringsRoundTrip() {
		NewGameAtSea();
		Manifest m = new Manifest();
		m.Init(eManifest.ship, 304);
		// The name holds ",", ";" and "|", so the asserts below prove the save string keeps these
		// characters out while the loaded name keeps them.
		m.myName = "Lady, of; the|Sea";
		m.color = 7;
		// A lowered hull makes the ship count as damaged, which is checked on the copy after
		// loading.
		m.hull -= 3;
		m.aiType = eAI.escape;
		m.AddUpgrade(eUpgrade.cannonFront);
		// Clearing first leaves exactly the 2 balls added next, so the count after loading is
		// known.
		m.hold.Clear();
		m.hold.Add(eCargo.explball, 2);
		string s = m.GetSaveString();
		Assert.DoesNotContain(";", s);
		Assert.DoesNotContain("|", s);
		Manifest copy = new Manifest();
		copy.LoadFromString(s);
		// Matching save strings cover every saved field at once; the asserts after it check that
		// loading also set the live fields.
		Assert.Equal(s, copy.GetSaveString());
		Assert.Equal("Lady, of; the|Sea", copy.myName);
		Assert.True(copy.HasBattery(batteryDirection.front));
		Assert.Equal(2, copy.hold.GetCount(eCargo.explball));
		Assert.True(copy.IsShipDamaged());

		// A building without a hold, and the warehouse with one.
		Manifest farm = BData.Construct(eBuilding.Farm);
		// A farm has no hold, and the copy must keep it null rather than get an empty hold.
		Assert.Null(farm.hold);
		copy = new Manifest();
		copy.LoadFromString(farm.GetSaveString());
		Assert.Null(copy.hold);
		Assert.Equal(farm.GetSaveString(), copy.GetSaveString());
		Manifest warehouse = BData.Construct(eBuilding.Warehouse);
		// The copy held the farm's null hold, so loading the warehouse must create a hold; 2000 is
		// the warehouse hold size.
		copy.LoadFromString(warehouse.GetSaveString());
		Assert.Equal(2000, copy.hold.GetSize());

		Mission mission = new Mission();
		mission.Generate(201, eMission.killPirates);
		Assert.True(mission.PiratesReward() > 0);
		Mission back = new Mission();
		back.LoadFromString(mission.GetSaveString());
		Assert.DoesNotContain(";", mission.GetSaveString());
		Assert.Equal(mission.GetSaveString(), back.GetSaveString());
		// In(201) holds for the area passed to Generate.
		Assert.True(back.In(201));
		Assert.Equal(mission.party, back.party);
	}

	[Fact]
	public void NewGameStartsTheCargoMissionWithItsCargo() {
		NewGameAtSea();
		// After a new game there is exactly one cargo-mission behaviour, with a white-flag ship
		// within 10000 of the player's ship.
		Assert.Single(Object.FindObjectsOfType(typeof(Mission_Cargo)));
		Assert.NotNull(ShipsManager.GetWhiteFlagShipInDist(ShipControl.GetShip(), 10000));
	}

	[Fact]
	public void StartMissionAddsTheBehaviourOfEachType() {
		NewGameAtSea();
		// Each mission type is paired with the one behaviour StartMission must add for it.
		var cases = new (eMission type, System.Type behaviour)[] {
			(eMission.intercept, typeof(Mission_Intercept)), (eMission.convoy, typeof(Mission_KillAll)),
			(eMission.taxShip, typeof(Mission_ship)), (eMission.smuggler, typeof(Mission_Smuggler)),
			(eMission.helpMerchant, typeof(Mission_HelpMerchant)), (eMission.killPirates, typeof(Mission_KillPirates)),
			(eMission.meetPirates, typeof(Mission_MeetPirates)), (eMission.fightForBase, typeof(Mission_AttackBase)),
			(eMission.siege, typeof(Mission_Siege)), (eMission.attackTown, typeof(Mission_AttackTown)),
			(eMission.multiplayer, typeof(Mission_Multiplayer)),
		};
		foreach (var c in cases) {
			// Live ships are counted again before each case; `s => s` uses Unity's object-to-bool
			// test, so destroyed ships are not counted.
			int ships = ShipsManager.GetAllShips().Count(s => s);
			Mission m = new Mission();
			m.Generate(201, c.type);
			m.StartMission();
			EngineHost.Step();
			Component added = Assert.Single(Object.FindObjectsOfType(c.behaviour).Cast<Component>());
			// Every type but smuggler and multiplayer must add at least one ship; those two must
			// add none.
			Assert.Equal(c.type != eMission.smuggler && c.type != eMission.multiplayer, ShipsManager.GetAllShips().Count(s => s) > ships);
			// Removing the behaviour's object and stepping lets the next case's Assert.Single see
			// only its own behaviour; ships it spawned stay, so each case counts from a fresh
			// baseline.
			Object.Destroy(added.gameObject);
			EngineHost.Step();
		}
		// Peaceful towns and bases get no behaviour.
		int before = Object.FindObjectsOfType(typeof(MonoBehaviour)).Length;
		Mission town = new Mission();
		town.Generate(100, eMission.town);
		// Area 100 belongs to Spain, and the town mission there must add no MonoBehaviour at all.
		Assert.Equal(eParty.spain, town.party);
		town.StartMission();
		Assert.Equal(before, Object.FindObjectsOfType(typeof(MonoBehaviour)).Length);
	}

	[Fact]
	public void SpawnedShipMountsTheManifestGunsAndRepairsTheRest() {
		NewGameAtSea();
		Manifest m = new Manifest();
		m.Init(eManifest.ship, 304);
		// A new ship from 304 has the same full count on gun slots 0 and 1, and no front battery.
		int full = m.GetGunsCount(0);
		Assert.True(full >= 2);
		Assert.Equal(full, m.GetGunsCount(1));
		Assert.False(m.HasBattery(batteryDirection.front));
		// One cannon fewer on slot 0 than the manifest's full count.
		m.SetGuns(0, full - 1);
		m.SpawnShip(new Vector3(0, 0, 500), 0);
		// SpawnShip links the spawned ship back to this same manifest object.
		Assert.Same(m, m.ship.manifest);
		EngineHost.Step(3);
		// After three steps the ship has mounted only the guns the manifest lists: one fewer on
		// slot 0, full on slot 1.
		Assert.Equal(full - 1, m.ship.GetGunsCount(0));
		Assert.Equal(full, m.ship.GetGunsCount(1));
		// A missing cannon counts as damage.
		Assert.True(m.IsShipDamaged());
		// The cannon left out is kept for repair.
		m.ship.RepairCannons(1);
		Assert.Equal(full, m.ship.GetGunsCount(0));
	}

	[Fact]
	public void ShopTransactionAddsTheReputationItShows() {
		NewGameAtSea();
		Player.area = 100;
		int before = Player.reputation[(int)eParty.spain];
		// A 1000-gold ship: a third of the price, shown and added as 333 / 20 = 16.
		Player.AddReputationFromShopTransaction(333);
		// 333 / 20 is integer division, so 16 points are added, not 16.65.
		Assert.Equal(before + 16, Player.reputation[(int)eParty.spain]);
	}
}

// The map, travel and missions (issue 9): started from a new game through the start's scenes, run at ten times the game's speed.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MapMissionTests {
	/// <summary>Main menu → Play → the sea at the first island (area 267, task 0), with its own PlayerPrefs file.</summary>
	internal static void NewGame() {
		TestGame.Start();
		Time.timeScale = 10;
		TestGame.PlayToSea();
		Loaded();
	}

	/// <summary>The frames a loaded sea scene takes to build the area, spawn the fleets and start the mission.</summary>
	static void Loaded() {
		EngineHost.Step();
		Time.timeScale = 10;
		EngineHost.Step(15);
	}

	/// <summary>A click that loads the sea scene again, and the frames until it has.</summary>
	static void ClickAndLoad(string path) {
		Mission_UI before = Mission_UI.Instance();
		Host.Scenes.Click(path);
		TestGame.StepUntil(() => Mission_UI.Instance() != before, 100);
		Loaded();
	}

	/// <summary>The map button (shown as the tutorial's end shows it), the frame the map takes to scroll to the fleet, a place's icon.</summary>
	static void Choose(int area) {
		if (Shown("Map_UI"))
			Host.Scenes.Click("Button_CloseMap");
		Mission_UI.ShowMap();
		Host.Scenes.Click("Button_Map");
		EngineHost.Step(2);
		Host.Scenes.Click("Location_" + area);
	}

	internal static void SailTo(int area) {
		Choose(area);
		ClickAndLoad("Button_SetSail");
		Assert.Equal(area, Player.area);
	}

	static void Until(Func<bool> done, int frames = 200) {
		Assert.True(TestGame.StepUntil(done, frames));
	}

	/// <summary>Sinks ships through Ship's own damage path (a hull hit that leaves nothing).</summary>
	static void Sink(Func<Ship, bool> which) {
		foreach (Ship s in ShipsManager.GetAllShips().Where(s => s && which(s)).ToArray())
			s.Hit(1000, hpType.hull);
	}

	static void SinkFoes() { Sink(s => s.party != eParty.player); }

	/// <summary>An active object: the first part of the path names it anywhere, the rest is the path below it.</summary>
	static GameObject Go(string path) {
		int i = path.IndexOf('/');
		GameObject g = EngineHost.FindByPath(i < 0 ? path : path.Substring(0, i));
		Transform t = g && i >= 0 ? g.transform.Find(path.Substring(i + 1)) : g ? g.transform : null;
		return t && t.gameObject.activeInHierarchy ? t.gameObject : null;
	}

	static bool Shown(string path) { return Go(path) != null; }

	static string Text(string path) {
		GameObject g = Go(path);
		return g ? g.GetComponent<TextMesh>().text : null;
	}

	static Mission_UI UI { get { return Mission_UI.Instance(); } }

	[Fact]
	public void MapShowsTheDatePartsAndPlacesAndChoosesWhereToSail() {
		NewGame();
		Mission_UI.ShowMap();
		Host.Scenes.Click("Button_Map");
		Assert.Equal("19 III 1768\n9:00", Text("Map_UI/text"));
		Assert.True(Shown("MapPart0"));
		Assert.False(Shown("MapPart1"));
		Assert.Equal("Turtle Island\nShips: 1", Text("Location_267/TextLocation(Clone)"));
		Assert.Equal("San Lucas", Text("Location_100/TextLocation(Clone)"));
		Assert.Same(Location.icon[11 + (int)eParty.spain], Go("Location_100").renderer.sharedMaterial);
		Assert.Same(Location.icon[0], Go("Location_267").renderer.sharedMaterial);	// a cargo mission
		Assert.False(Go("Location_201").renderer.enabled);	// no mission there
		Assert.False(Go("Location_0").renderer.enabled);	// a base not yet open (maxBaseArea -2)

		// A town: its description, the next location, the sail button.
		Host.Scenes.Click("Location_100");
		Assert.Equal("San Lucas", Text("LocationName"));
		Assert.Contains("Distance:  101 miles\nTravel time:  20 hours", Text("LocationDescription"));
		Assert.Equal(100, Player.nextLocation.area);
		Assert.True(Shown("Button_SetSailPivot"));
		// The place the fleet is at: the mission's description, no sailing.
		Host.Scenes.Click("Location_267");
		Assert.StartsWith(Trl.Get("tMission_cargo"), Text("LocationDescription"));
		Assert.False(Shown("Button_SetSailPivot"));
		// A town whose nation holds the player below smuggler reputation.
		Player.reputation[(int)eParty.british] = 10;
		Host.Scenes.Click("Location_101");
		Assert.False(Shown("Button_SetSailPivot"));

		// Reopened: the next base opens, a premium town hides without the purchase, a bought map part shows.
		Player.maxBaseArea = -1;
		Player.maxMap = 1;
		Go("Location_100").GetComponent<Location>().premium = true;
		Host.Scenes.Click("Button_CloseMap");
		Host.Scenes.Click("Button_Map");
		Assert.True(Go("Location_0").renderer.enabled);
		Assert.False(Go("Location_1").renderer.enabled);
		Assert.False(Go("Location_100").GetComponent<BoxCollider>().enabled);
		Assert.True(Shown("MapPart1/Location_102"));

		// Multiplayer from the map: where the fleet was is kept for the way back.
		Host.Scenes.Click("Button_StartMulti");
		Assert.Equal(267, Player.areaBeforeMulti);
	}

	[Fact]
	public void TripMovesTheFleetAdvancesTheClockChargesTheFeeSavesInPortAndMayMeetPirates() {
		NewGame();
		Player.gold = 100;
		Player.AddShip(304).activeShip = true;	// the sloop pays no fee
		int fee = Player.GetTownFeeForCurrentFleet(eParty.british);
		Assert.True(fee > 0);
		SailTo(101);	// 136 miles, 27 hours, a British town at reputation 50
		Assert.Equal(1, Player.day);
		Assert.Equal(12, Player.hour);
		Assert.Equal(100 - fee, Player.gold);
		Assert.Equal(4, Player.experience);
		Assert.All(Player.manifest, m => Assert.Equal(101, m.area));
		Assert.True(Player.IsInTown());
		Assert.Equal("101", PlayerPrefs.GetString(Player.saveGameName).Split(';')[2]);	// the saved area

		// Town to town past level 2 and task 18, at an hour where (area + destination + day + hour) % 24 < 8: pirates.
		Player.level = 3;
		Player.task = 19;
		Player.hour = 21;
		Choose(100);
		ClickAndLoad("Button_SetSail");
		Assert.Equal(eMission.meetPirates, Player.tmpMission.type);
		Assert.Equal(Player.tmpMission.area, Player.area);
		Assert.Equal(eLoc.mission, Map.GetLocation(Player.area).type);
		Assert.NotNull(Object.FindObjectOfType(typeof(Mission_MeetPirates)));
		Assert.True(ShipsManager.IsEnemyShip(eParty.player));
	}

	[Fact]
	public void AreaIsBuiltWhenTheSceneLoads() {
		NewGame();
		// The first island: crates on its shore, the cargo ship at the cargo start, the player at the player's start.
		var island = (Location_GenerateIsland)Object.FindObjectOfType(typeof(Location_GenerateIsland));
		Assert.InRange(Object.FindObjectsOfType(typeof(FloatingCrate)).Length, 2, 5);
		Assert.InRange(island.startCargo.position.magnitude, 90, 110);
		Assert.InRange((island.startPlayer.position - island.startEnemy.position).magnitude, 1, 500);
		Ship cargo = ShipsManager.GetAllShips().Single(s => s.party == eParty.whiteFlag);
		Assert.InRange((cargo.transform.position - island.startCargo.position).magnitude, 0, 1);
		Assert.InRange((ShipControl.GetShip().transform.position - island.startPlayer.position).magnitude, 0, 1);

		// A town: the fort the generator placed for this area, the town's houses, the fleet at its berths.
		SailTo(100);
		GameObject fort = GameObject.Find("Fort");
		Assert.NotNull(fort.GetComponent<Fort>());
		Assert.InRange(fort.transform.position.z, 600, 700);
		Assert.NotEmpty(Object.FindObjectsOfType(typeof(HouseGenerator)));
		var town = (Location_GenerateTownIsland)Object.FindObjectOfType(typeof(Location_GenerateTownIsland));
		Assert.Equal(town.startPlayer.position, ShipControl.GetShip().transform.position);
	}

	/// <summary>
	/// The missions whose foes are ships, one after another as a player sails from one to the next: sunk, the foes leave the
	/// victory window with the rewards Player.Victory* computes.
	/// </summary>
	[Fact]
	public void ShipMissionsEndInVictoryWhenTheirFoesAreSunk() {
		NewGame();
		Player.task = 24;
		var missions = new[] {
			(eMission.intercept, typeof(Mission_Intercept)), (eMission.convoy, typeof(Mission_KillAll)), (eMission.taxShip, typeof(Mission_ship)),
			(eMission.meetPirates, typeof(Mission_MeetPirates)), (eMission.killPirates, typeof(Mission_KillPirates)),
			(eMission.helpMerchant, typeof(Mission_HelpMerchant)) };
		foreach ((eMission type, Type behaviour) in missions) {
			Mission m = Player.GenerateMission(type);
			SailTo(m.area);
			Assert.NotNull(Object.FindObjectOfType(behaviour));
			Assert.True(ShipsManager.IsEnemyShip(eParty.player));
			int gold = Player.gold, exp = Player.experience;
			float rep = Player.GetReputation(m.party);
			Ship merchant = type == eMission.helpMerchant ? ShipsManager.GetAllShips().Single(s => s.party == m.party) : null;
			Sink(s => s.party != eParty.player && s != merchant);
			Until(() => UI.VictoryWindow.activeSelf, 400);
			Assert.True(Shown("Button_Map"));
			string text = UI.victoryText.text;
			switch (type) {
			case eMission.taxShip:	// the window only
				Assert.Equal(exp, Player.experience);
				break;
			case eMission.killPirates:
				Assert.Equal(gold + m.PiratesReward(), Player.gold);
				Assert.EndsWith(Trl.Get("tGold") + " +" + m.PiratesReward(), text);
				Assert.Equal(rep + 0.15f, Player.GetReputation(m.party), 3);
				break;
			case eMission.helpMerchant:
				Assert.StartsWith(Trl.Get("tMerchantSaved"), text);
				Assert.Equal(rep + 0.15f, Player.GetReputation(m.party), 3);
				EngineHost.Step();
				Assert.True(!merchant);
				break;
			default:
				Assert.Equal(Trl.Get("tExperience") + " +" + (Player.experience - exp), text);
				if ((int)m.party < 6)
					Assert.Equal(rep - 0.07f, Player.GetReputation(m.party), 3);
				break;
			}
			Host.Scenes.Click("Button_VictoryOK");
		}
	}

	[Fact]
	public void CargoMissionsTheFirstWithItsTutorialAndTheNextWhenTheCargoShipIsFoundAndGone() {
		NewGame();
		Assert.False(Shown("Button_Map"));	// the tutorial hides the map
		// Sails full, to the white-flag ship, board it and take its cargo: task 2, and the map is back.
		Host.Scenes.Click("Button_SailOn");
		Host.Scenes.Click("Button_SailOnBack");
		Assert.Equal(eSailState.full, ShipControl.GetShip().sailState);
		Ship cargo = ShipsManager.GetAllShips().Single(s => s.party == eParty.whiteFlag);
		ShipControl.GetShip().transform.position = cargo.transform.position + new Vector3(0, 0, 20);
		Until(() => Text("Message/Text") == Trl.Get("tTutorialCargo6"));
		Host.Scenes.Click("Button_Board");
		int c = Enumerable.Range(0, (int)eCargo.num).First(k => cargo.manifest.hold.GetCount((eCargo)k) > 0);
		Host.Scenes.Send("Ship_UI_Abordage", "GetCargo", c.ToString());
		Host.Scenes.Click("MUI_Camera/Ship_UI_Abordage/AbordageScreen/CargoHelper/Button_OK");
		Host.Scenes.Click("Button_EndAbordage");
		Until(() => Player.task == 2);
		Assert.True(Shown("Button_Map"));

		// The second (made at task 4), sailed to at task 5: task 6 there; its ship seen within 100 and then gone, +5 experience
		// and the next task.
		Player.task = 5;
		Player.GenerateSecondMission();
		SailTo(260);
		Until(() => Player.task == 6);
		cargo = ShipsManager.GetAllShips().Single(s => s.party == eParty.whiteFlag);
		ShipControl.GetShip().transform.position = cargo.transform.position + new Vector3(0, 0, 60);
		Until(() => Text("Message/Text") == Trl.Get("tMsgBewareOfTraps"));
		int exp = Player.experience;
		Sink(s => s == cargo);
		Until(() => Player.task == 7);
		Assert.Equal(exp + 5, Player.experience);
		Assert.StartsWith(Trl.Get("tMsgSailHome"), Text("Message/Text"));
	}

	[Fact]
	public void SmugglerBuysTheContrabandWhenThePlayerComesAlongside() {
		NewGame();
		Player.task = 24;
		Mission m = Player.GenerateMission(eMission.smuggler);
		SailTo(m.area);
		eCargo goods = Cargo.GetSmugglerCargo(m.area);
		Manifest mine = ShipControl.GetShip().manifest;
		mine.hold.Add(goods, 3);
		Ship smuggler = ShipsManager.GetAllShips().Single(s => s.party == eParty.smugglers);
		ShipControl.GetShip().transform.position = smuggler.transform.position + new Vector3(0, 0, 30);
		int gold = Player.gold;
		Until(() => mine.hold.GetCount(goods) == 0);
		Assert.Equal(gold + 3 * Cargo.SellPriceSmuggler((int)goods), Player.gold);
		Assert.StartsWith(Trl.Get("tSmugglerDealDone"), Text("MessageBoxWindow/Text"));
		Assert.Empty(EngineHost.Exceptions);	// the smuggler is looked at only once it is there
	}

	[Fact]
	public void AttackedBaseIsCapturedWithItsFirstBuildingsWhenThePiratesAreSunk() {
		NewGame();
		Player.task = 10;	// the combat tutorial
		Player.maxBaseArea = -1;	// base 0 is the next to take (task 8)
		SailTo(0);
		Assert.True(Player.attackingEnemyBase);
		var gen = (Location_GenerateBase)Object.FindObjectOfType(typeof(Location_GenerateBase));
		Assert.InRange((gen.startEnemy.position - gen.startPlayer.position).magnitude, 399, 1200);
		Assert.InRange((gen.startPlayerAttack.position - ShipControl.GetShip().transform.position).magnitude, 0, 20);
		Assert.NotNull(Object.FindObjectOfType(typeof(Mission_AttackBase)));
		Until(() => Text("Message/Text") == Trl.Get("tTutorialAttack1"));
		SinkFoes();
		Until(() => UI.VictoryWindow.activeSelf);
		Assert.Equal(0, Player.maxBaseArea);
		Assert.Contains(Trl.Get("tBaseCaptured"), UI.victoryText.text);
		Assert.Equal(3, Player.manifest.Count(x => x.type == eManifest.building && x.area == 0));
		Until(() => Player.task == 11);
	}

	[Fact]
	public void AttackedTownIsConqueredWhenItsFortFallsAndItsShipsAreSunk() {
		NewGame();
		SailTo(100);
		Player.task = 24;
		Player.gold = 0;
		Manifest mine = ShipControl.GetShip().manifest;
		Choose(100);
		Assert.False(Shown("Button_AttackTown"));	// no mortar and shells
		mine.upgrade.Add(24);
		mine.hold.Add(eCargo.explball, 20);
		Host.Scenes.Click("Location_100");
		Assert.True(Shown("Button_AttackTown"));
		Assert.False(Shown("Button_NoAttackTown"));
		ClickAndLoad("Button_AttackTown");
		Assert.True(Player.attackTown);
		Assert.NotNull(Object.FindObjectOfType(typeof(Mission_AttackTown)));
		SinkFoes();
		EngineHost.Wait(1);
		GameObject.Find("Fort").GetComponent<Fort>().Hit(200);
		Until(() => UI.VictoryWindow.activeSelf, 300);
		Assert.Equal(1000, Player.gold);
		Assert.True(Player.IsTownConquered(100));
		Assert.Contains(Trl.Get("tTownConquered"), UI.victoryText.text);
	}

	/// <summary>A siege of the player's base: won when the besiegers are sunk, lost when the ships are, though the base's buildings stay.</summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void SiegeOfTheBaseEndsWithTheBesiegersOrTheFleet(bool win) {
		NewGame();
		Player.task = 24;
		Player.maxBaseArea = 0;
		Manifest warehouse = BData.Construct(eBuilding.Warehouse);
		warehouse.area = 0;
		Player.AddManifest(warehouse);
		Player.special.SetBaseUnderSiege(0);
		SailTo(0);
		Assert.NotNull(Object.FindObjectOfType(typeof(Mission_Siege)));
		if (win) {
			SinkFoes();
			Until(() => UI.VictoryWindow.activeSelf);
			Assert.Equal(-1, Player.special.GetBaseUnderSiege());
			Assert.StartsWith(Trl.Get("tSiegeEnd"), UI.victoryText.text);
		} else {
			Sink(s => s.party == eParty.player);
			Until(() => UI.DefeatWindow.activeSelf);
		}
	}

	[Fact]
	public void DefeatWhenTheFleetIsGoneThenRestartOrBackToPortReloadsTheDockedSave() {
		NewGame();
		SailTo(100);
		Player.task = 24;
		int gold = Player.gold, day = Player.day;
		Mission m = Player.GenerateMission(eMission.killPirates);
		foreach (string button in new[] { "Button_RestartMission", "Button_BackToBase" }) {
			SailTo(m.area);	// leaving port saves, the mission too
			Sink(s => s.party == eParty.player);
			Until(() => UI.DefeatWindow.activeSelf, 400);
			Assert.Equal(0, Player.GetNumberOfManifestsInThisArea());
			ClickAndLoad("MUI_Camera/Mission_UI/DefeatWindow/" + button);
			Assert.Equal(100, Player.area);
			Assert.Equal(gold, Player.gold);
			Assert.Equal(day, Player.day);
			Assert.Equal(100, Assert.Single(Player.manifest).area);
			Assert.NotNull(ShipControl.GetShip());
			Assert.NotNull(Player.GetMissionMission(m.area));
		}
	}

	[Fact]
	public void TutorialPassesTheTownsAndBoardingTasksAndTheBadgeHidesWhenTheTaskWindowOpens() {
		NewGame();
		SailTo(100);
		// Task 16: a town looked at on the map; then an intercept mission and task 17.
		Player.task = 16;
		Choose(101);
		Until(() => Player.task == 17);
		Assert.Contains(Player.mis, m => m != null && m.type == eMission.intercept);
		Assert.False(Go("Button_Task/NewTask").renderer.enabled);	// the task window opened with the task
		// Task 21 (after 20 in port): boarding a ship at sea, then back in port: task 24.
		Player.task = 20;
		Until(() => Player.task == 21);
		Mission cargoMission = Player.GenerateMission(eMission.cargo);
		SailTo(cargoMission.area);
		Ship cargo = ShipsManager.GetAllShips().Single(s => s.party == eParty.whiteFlag);
		ShipControl.GetShip().transform.position = cargo.transform.position + new Vector3(0, 0, 20);
		Until(() => Shown("Button_Board"));
		Host.Scenes.Click("Button_Board");
		Host.Scenes.Click("Button_EndAbordage");
		SailTo(100);
		Until(() => Player.task == 24);
		// Leaving base 0 at task 10 goes back to task 9 without opening the window: the badge shows until the task button opens it.
		Player.task = 10;
		Until(() => Player.task == 9);
		EngineHost.Step();
		Assert.True(Go("Button_Task/NewTask").renderer.enabled);
		Host.Scenes.Click("Button_Task");
		EngineHost.Step();
		Assert.True(Shown("TaskWindow"));
		Assert.False(Go("Button_Task/NewTask").renderer.enabled);
	}
}

// The port jobs through the start (host/): a new game docked in a town or a captured base, each screen opened and used by clicks.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PortTests {
	/// <summary>
	/// A new game through the start (main menu, shipyard, sea) docked at area (with the map part of task 18 bought) with
	/// the given gold, extra ships and, for a base, the player's buildings: set up as the sea scene's first frame begins,
	/// so that it builds the port. Returns the first ship (the sloop, selected).
	/// </summary>
	static Manifest Dock(int area, int gold, int[] ships, params eBuilding[] buildings) {
		return Dock(area, gold, ships, null, buildings);
	}

	internal static Manifest Dock(int area, int gold, int[] ships, Action more, params eBuilding[] buildings) {
		TestGame.Start(null, () => MUI_data.SetFloat(eSlider.usage, 0.5f));
		TestGame.PlayToSea();
		Player.Init();		// what the sea scene's SceneBuilder starts with: a new game
		Player.area = area;
		Player.maxMap = 1;
		Player.task = 19;
		Player.gold = gold;
		if (area < 100) Player.maxBaseArea = area;
		Player.manifest[0].area = area;
		foreach (int id in ships ?? new int[0]) Player.AddShip(id);
		foreach (eBuilding b in buildings) Player.AddManifest(BData.Construct(b));
		more?.Invoke();
		EngineHost.Step(12);	// the port is built and ShipControl has chosen the first ship
		return Player.manifest[0];
	}

	/// <summary>Opens a port screen by its HUD button.</summary>
	static T Open<T>(string name) where T : Component {
		Host.Scenes.Click("Button_" + name);
		EngineHost.Step();
		return EngineHost.FindByPath(name).GetComponent<T>();
	}

	static void Click(string path) { Host.Scenes.Click(path); }

	static bool Enabled(GameObject button) { return button.GetComponent<MUI_Button>().isEnabled; }

	[Fact]
	public void BuyShipTakesThePriceAndSpawnsTheShipAtAFreeBerthButNotAboveTheGold() {
		Manifest sloop = Dock(100, 10, null);
		var s = Open<Ship_UI_BuyShip>("Shipyard");
		string[] names = s.textName.Select(t => t.text).ToArray();
		Assert.All(s.buttonBuy, b => Assert.False(Enabled(b)));
		Click("Button_Buy1");	// disabled: sends nothing
		Assert.True(s.shipSlot[1].activeSelf);
		Host.Scenes.Send("Shipyard", "OnBuyShip", "1");	// the message itself, unpaid: the slot goes, nothing is bought
		Assert.Single(Player.manifest);
		Assert.Equal(10, Player.gold);

		Player.gold = 100000;
		Click("Button_Shipyard");
		Assert.Equal(names, s.textName.Select(t => t.text).ToArray());	// the same offer while in this area
		Assert.False(s.shipSlot[1].activeSelf);
		int price = int.Parse(s.textPrice[0].text);
		Click("Button_Buy0");
		Assert.Equal(100000 - price, Player.gold);
		Manifest m = Assert.Single(Player.manifest, x => x != sloop);
		Assert.Equal(names[0], m.myName);
		Assert.Same(m.ship, ShipControl.GetShip());
		Assert.True((m.ship.transform.position - sloop.ship.transform.position).magnitude >= 10);
		Assert.False(s.gameObject.activeSelf);
		Player.SaveOnExitToMainMenu();
		Assert.Contains(Uri.EscapeDataString(m.myName), PlayerPrefs.GetString(Player.saveGameName));
	}

	[Fact]
	public void APortButtonGoesWhileItsConditionFailsAndComesBackWhenItHolds() {
		Dock(100, 0, new[] { 401 });
		BoxCollider cargo = EngineHost.FindByPath("Button_Cargo").GetComponent<BoxCollider>();
		Assert.True(cargo.enabled);		// two ships in the town
		Player.manifest[1].area = 101;	// one sails for Port Royal
		EngineHost.Wait(0.5f);
		Assert.False(cargo.enabled);
		Player.manifest[1].area = 100;	// and comes back
		EngineHost.Wait(0.5f);
		Assert.True(cargo && cargo.enabled);
	}

	[Fact]
	public void CargoAndCrewMoveBetweenShipsAndTheWarehouseWithinSpaceAndBerths() {
		Manifest sloop = Dock(0, 0, new[] { 401 }, eBuilding.Warehouse);
		Manifest other = Player.manifest[1], w = Player.GetWarehouseManifestInThisBase();
		sloop.hold.Clear();
		sloop.hold.Add(eCargo.rum, 3);
		other.hold.Add(eCargo.cotton, 10000);
		other.crew = ShipData.GetCrew(other) - 2;
		int crew = sloop.crew;
		var c = Open<Ship_UI_CargoExchange>("Cargo");
		Assert.Equal(sloop.myName, c.name1.text);
		Assert.Equal(other.myName, c.name2.text);

		Host.Scenes.Send("Cargo", "ManagePutCargo", "" + (int)eCargo.rum);	// what the rum icon of the upper hold sends
		Assert.True(c.noSpaceWondow.activeSelf);	// the other ship's hold is full
		Assert.False(c.helper.activeSelf);
		Click("Button_CloseNoSpace");
		MUI_data.SetFloat(eSlider.usage, 1);
		Click("Button_MoveCrew1");
		EngineHost.Wait(0.3f);	// the helper's amount is printed three times a second
		Click("Button_Move");
		Assert.Equal(crew - 2, sloop.crew);		// as many as the free berths
		Assert.Equal(ShipData.GetCrew(other), other.crew);

		Click("Button_Next2");
		Assert.Equal(w.myName, c.name2.text);
		Assert.False(c.crew2.gameObject.activeSelf);
		Host.Scenes.Send("Cargo", "ManagePutCargo", "" + (int)eCargo.rum);
		Assert.True(c.helper.activeSelf);
		Click("Slider");	// the middle of the slider: 2 of the 1..3 the helper offers
		EngineHost.Wait(0.3f);
		Click("Button_Move");
		Assert.Equal(1, sloop.hold.GetCount(eCargo.rum));
		Assert.Equal(2, w.hold.GetCount(eCargo.rum));
		Assert.Equal("" + w.hold.GetTotalWeight() + "/2000", c.weight2.text);
	}

	[Fact]
	public void UpgradeNeedsItsPrerequisiteAndTheGold() {
		Manifest sloop = Dock(100, 300, null);
		var u = Open<Ship_UI_Upgrades>("Upgrades");
		Click("Button_Upgrade2");
		Assert.Contains(Trl.Get("tNeedUpgrade"), u.descriptionText.text);
		Assert.False(u.upgradeButton.activeSelf);
		Click("Button_Back");

		int price = EngineHost.FindByPath("Button_Upgrade1").GetComponent<MUI_click_Upgrade>().price;
		Click("Button_Upgrade1");
		Assert.Equal(Trl.Get("tUpgrade1"), u.descriptionTitle.text);
		Click("Button_UpgradeNow");
		Assert.True(sloop.upgrade.Has(1));
		Assert.Equal(300 - price, Player.gold);
		Assert.False(u.descriptionWindow.activeSelf);

		Player.gold = 0;
		Click("Button_Upgrade2");
		Assert.Contains(Trl.Get("tNotEnoughGold"), u.descriptionText.text);
		Assert.False(u.upgradeButton.activeSelf);
		Assert.True(u.getGoldButton.activeSelf);
	}

	[Fact]
	public void CrewIsHiredUpToTheBerthsAndPaidWeekly() {
		Manifest sloop = Dock(100, 100, null, () => { Player.day = 7; });
		sloop.crew = ShipData.GetCrew(sloop) - 3;
		Open<Window_Crew>("Crew");
		Click("Button_Crew+10");
		Assert.Equal(ShipData.GetCrew(sloop), sloop.crew);
		Assert.Equal(100 - 3 * Cargo.crewHirePrice, Player.gold);
		Click("Button_CloseCrew");

		// Seven days after the last payment the pay button shows in port; the bill offers Pay only with the gold for it.
		var p = EngineHost.FindByPath("Payment").GetComponent<Ship_UI_Payment>();
		int pay = Player.GetCrewPayment();
		Player.gold = pay - 1;
		Click("Button_PayCrew");
		Assert.StartsWith(Trl.Get("tCrewNeedPayment") + " " + pay, p.textPay.text);
		Assert.False(p.buttonPay.activeSelf);
		Player.gold = pay + 5;
		Click("Button_PayCrew");
		Click("Button_Pay");
		Assert.Equal(5, Player.gold);
		Assert.Equal(7, Player.lastPaymentDay);
		Assert.False(p.buttonPayOnMap.activeSelf);
	}

	[Fact]
	public void DelayedPayLosesDesertersAndIsDueTheNextDay() {
		Manifest sloop = Dock(100, 0, null, () => { Player.day = 20; });
		sloop.crew = ShipData.GetCrew(sloop);
		var p = EngineHost.FindByPath("Payment").GetComponent<Ship_UI_Payment>();
		Click("Button_PayCrew");
		int crew = sloop.crew;
		Click("Button_Wait");
		Assert.Equal(14, Player.lastPaymentDay);
		Assert.True(p.windowInfo.activeSelf);
		Assert.StartsWith(Trl.Get("tCrewIsUnhappy"), p.textInfo.text);
		Assert.True(sloop.crew <= crew && sloop.crew >= ShipData.GetMinCrew(sloop.typeID));
	}

	[Fact]
	public void ScrapMovesTheSalvageIntoTheWarehouseWhenItFitsAndRemovesTheShip() {
		Dock(0, 0, new[] { 401 }, eBuilding.Warehouse);
		Manifest ship = Player.manifest[1], w = Player.GetWarehouseManifestInThisBase();
		ShipControl.SelectShip(ship.ship);
		int wood = (ship.hull + ship.hullLeft) / 10, cloth = (ship.sail + ship.sailBack) / 10;
		w.hold.Add(eCargo.ball, w.hold.GetFreeSpace() - 1);
		var r = Open<Ship_UI_Recycle>("Scrap");
		Assert.Equal("" + wood, r.valueWood.text);
		Assert.False(Enabled(r.buttonRecycle));
		Assert.True(r.labelWarehouseInfo.gameObject.activeSelf);
		Click("Button_CloseScrap");

		w.hold.Add(eCargo.ball, -w.hold.GetCount(eCargo.ball));
		Click("Button_Scrap");
		Assert.True(Enabled(r.buttonRecycle));
		Click("Button_Recycle");
		Assert.Equal(wood, w.hold.GetCount(eCargo.wood));
		Assert.Equal(cloth, w.hold.GetCount(eCargo.sailCloth));
		Assert.DoesNotContain(ship, Player.manifest);
		Assert.Equal(-1, ship.area);
		Assert.False(r.gameObject.activeSelf);
	}

	[Fact]
	public void FleetOrdersSetBehaviourAndAmmoPerShipAndForAll() {
		Manifest sloop = Dock(100, 0, new[] { 401 });
		Manifest other = Player.manifest[1];
		sloop.hold.Add(eCargo.chainball, 10);
		other.hold.Add(eCargo.chainball, 10);
		Open<Ship_UI_AI_Control>("Fleet");
		var lines = UnityEngine.Object.FindObjectsOfType(typeof(Ship_UI_AI_ShipLine)).Cast<Ship_UI_AI_ShipLine>().ToArray();
		Assert.Equal(2, lines.Length);
		Assert.Equal(sloop.myName, lines[0].text[0].text);

		lines[1].transform.Find("Button_Escape").SendMessage("Click");	// the second line's button
		Assert.Equal(eAI.escape, other.aiType);
		Assert.Equal(eAI.escape, other.ship.GetComponent<ShipAI>().type);
		Assert.Equal(eAI.attack, sloop.aiType);
		Click("Button_AllStay");
		Assert.True(Player.manifest.All(m => m.aiType == eAI.stay));
		Click("Button_AllAmmo" + (int)eCargo.chainball);
		Assert.Equal(eCargo.chainball, other.ship.GetActiveBattery(batteryDirection.right).GetAmmo());
		lines[1].SendMessage("Center");
		Assert.Same(other.ship, ShipControl.GetShip());
	}

	[Fact]
	public void ShipInfoShowsTheNextShipAndKeepsAShipInPort() {
		Manifest sloop = Dock(100, 0, new[] { 401 });
		var s = Open<Ship_Info>("ShipInfo");
		Assert.Equal(sloop.myName, s.title.text);
		Click("Button_NextShip");
		Manifest other = Player.manifest[1];
		Assert.Same(other.ship, ShipControl.GetShip());
		Assert.Equal(other.myName, s.title.text);
		Click("Button_SailsWithFleet");		// shown while the ship sails with the fleet: keep it in port
		Assert.False(other.activeShip);
		Assert.True(s.stayButton.activeSelf);
		Click("Button_StaysInPort");
		Assert.True(other.activeShip);
		EngineHost.Wait(0.3f);
		Assert.StartsWith(ShipData.GetTypeName(other.typeID), s.transform.Find("HP").GetComponent<Ship_HP_bar>().text.text);
	}

	[Fact]
	public void BaseShowsItsBuildingsAndTheyProduceOnEachTrip() {
		Dock(0, 0, null, eBuilding.Warehouse, eBuilding.Farm, eBuilding.Tavern);
		EngineHost.Wait(1.1f);
		Assert.True(EngineHost.FindByPath("Buildings/Building_Farm/Model"));
		Assert.Null(EngineHost.FindByPath("Buildings/Building_Casino"));
		Manifest farm = Player.GetBuildingManifestInThisBase(eBuilding.Farm), tavern = Player.GetBuildingManifestInThisBase(eBuilding.Tavern);
		Manifest w = Player.GetWarehouseManifestInThisBase();

		// A trip back into the base two weeks and a day later: two periods of output, the odd day kept for the next.
		farm.b_day = tavern.b_day = Player.day - 15;
		Player.nextLocation = Map.GetLocation(0);
		Player.StartTrip();
		Assert.Equal(2 * 2, w.hold.GetCount(eCargo.cotton));
		Assert.Equal(2 * 10, Player.gold);
		Assert.Equal(Player.day - 1, farm.b_day);
		Assert.Null(BData.Process(w));
		Assert.Null(BData.Process(farm));
	}

	[Fact]
	public void TavernSellsARumourOnceADayForItsPrice() {
		Dock(100, 3, null, () => { Player.task = 8; });	// before task 9 only the cargo rumour, for 2 coins
		var t = Open<MissionManager>("Tavern");
		Assert.Equal(Trl.Get("tRumors0"), t.bText[0].text);
		int missions = Player.GetMissionsNum();
		Click("Button_Rumour0");
		Assert.Equal(1, Player.gold);
		Assert.Equal(missions + 1, Player.GetMissionsNum());
		Assert.StartsWith(Trl.Get("tHadRumors"), t.result.text);
		Click("Button_CloseTavern");
		Click("Button_Tavern");
		Assert.Equal(Trl.Get("tNoRumors"), t.text.text);

		Player.day++;
		Click("Button_CloseTavern");
		Click("Button_Tavern");
		Click("Button_Rumour0");
		Assert.Equal(Trl.Get("tNoRumorsNoCash"), t.result.text);
		Assert.Equal(1, Player.gold);
	}

	[Fact]
	public void ParoleBuysANationBackToFiftyAndPiratesAreListed() {
		Dock(100, 1500, null);
		Player.reputation[(int)eParty.british] = 20;
		Player.reputation[(int)eParty.french] = 10;
		var r = Open<Reputation>("Reputation");
		Assert.True(r.parole[0].activeSelf);
		Assert.False(r.parole[1].activeSelf);
		Click("Button_Parole1");
		Assert.Equal(500, Player.gold);
		Assert.Equal(50, Player.reputation[(int)eParty.british]);
		Assert.False(r.parole[2].activeSelf);	// the French need parole too, but 1000 gold is gone
		Assert.StartsWith(Trl.Get("tReputation_british") + ":  " + Trl.Get("tReputationSailor"), r.text[0].text);
		Click("Button_CloseReputation");

		var p = Open<Pirates>("Pirates");
		Assert.StartsWith(Trl.Get("tName_pirate1") + " - ", p.text[0].text);
		Assert.Equal(7, p.text.Count(x => x.text.Length > 0));
	}
}

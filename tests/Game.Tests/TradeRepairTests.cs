// The market, the repair in port and the repair kit at sea (issue 15), through the start, and the tutorial's tasks 2-5 they serve.
using System.Linq;
using UnityEngine;
using Xunit;

public class TradeRepairTests {
	/// <summary>A tap on a cargo icon of the market screen (Sell: the ship's hold, Buy: the market's), by its text as show lists it.</summary>
	static void ClickIcon(string function, eCargo c) {
		const string path = "New Game Object/cargo_icon(Clone)/Text";
		// Every cargo icon text shares one path, so the icon is picked by its place in that list,
		// matching the button's function and cargo.
		int i = EngineHost.ActiveTextMeshes().Where(t => EngineHost.PathOf(t.transform) == path).ToList().FindIndex(t => {
			var b = t.transform.parent.GetComponent<MUI_Button>();
			return b.function == function && (int)b.GetParam() == (int)c;
		});
		// The click address counts matches from 1, hence i + 1.
		Host.Scenes.Click(path + "#" + (i + 1));
	}

	/// <summary>Whether the active text at the MUI camera's path shows the text.</summary>
	static bool Shows(string path, string text) {
		GameObject t = EngineHost.FindByPath("MUI_Camera/" + path);
		// False when nothing is at the path, using Unity's object-to-bool test.
		return t && t.GetComponent<TextMesh>().text == text;
	}

	[Fact]
	public void TutorialSellsTheFirstCargoInPortRoyalAndRepairsTheNewDhowThere() {
		MapMissionTests.NewGame();
		MUI_data.SetFloat(eSlider.usage, 1);	// the amount helpers take all
		Host.Scenes.Click("Button_SailOn");
		Host.Scenes.Click("Button_SailOnBack");
		// The only white-flag ship at sea is the tutorial's cargo ship.
		Ship cargo = ShipsManager.GetAllShips().Single(s => s.party == eParty.whiteFlag);
		// Placing the player 20 units from it brings up the boarding message.
		ShipControl.GetShip().transform.position = cargo.transform.position + new Vector3(0, 0, 20);
		Assert.True(TestGame.StepUntil(() => Shows("Message/Text", Trl.Get("tTutorialCargo6")), 200));
		Host.Scenes.Click("Button_Board");
		// Takes the first of the 14 cargo kinds the cargo ship carries, sent to the boarding
		// screen by its number.
		eCargo c = Enumerable.Range(0, 14).Select(k => (eCargo)k).First(k => cargo.manifest.hold.GetCount(k) > 0);
		Host.Scenes.Send("Ship_UI_Abordage", "GetCargo", "" + (int)c);
		Host.Scenes.Click("Button_OK");
		Host.Scenes.Click("Button_EndAbordage");
		Assert.True(TestGame.StepUntil(() => Player.task == 2, 100));

		MapMissionTests.SailTo(101);
		Assert.True(TestGame.StepUntil(() => Player.task == 3, 100));
		Manifest sloop = ShipControl.GetShip().manifest;
		// Cargo count and gold are read before the sale to check its proceeds.
		int n = sloop.hold.GetCount(c), gold = Player.gold;
		Host.Scenes.Click("Button_Market");
		ClickIcon("Sell", c);
		EngineHost.Wait(0.5f);
		Host.Scenes.Click("Button_OK");
		// The sale pays the count times the sell price and empties the hold.
		Assert.Equal(gold + n * Cargo.SellPrice((int)c), Player.gold);
		Assert.Equal(0, sloop.hold.GetTotalWeight());
		Assert.True(TestGame.StepUntil(() => Player.task == 4, 100));	// the tutorial swaps the ship while the market is open
		Assert.Equal(60, Player.gold);
		Ship dhow = ShipControl.GetShip();
		// One step lets the new ship settle before buying into its hold.
		EngineHost.Step();
		MUI_data.SetFloat(eSlider.usage, 0);	// one ball, into the new ship's hold
		ClickIcon("Buy", eCargo.ball);
		EngineHost.Wait(0.5f);
		Host.Scenes.Click("Button_OK");
		Assert.Equal(1, dhow.manifest.hold.GetCount(eCargo.ball));
		Host.Scenes.Click("Button_CloseMarket");
		EngineHost.Step();

		Assert.True(dhow.HullCondition(false) < 0.95f);
		Host.Scenes.Click("Button_ShipInfo");
		Host.Scenes.Click("Button_Repair");
		// 59 is the 60 left after the one ball bought; repairing 25 hull points costs 25 times the
		// hull price.
		Assert.Equal(59 - 25 * Cargo.hullRepairPrice, Player.gold);
		Assert.Equal(1f, dhow.HullCondition(false));
		// The Repair button is removed once nothing is left to repair.
		Assert.False(EngineHost.FindByPath("Button_Repair"));
		Host.Scenes.Click("Button_CloseShipInfo");
		Assert.True(TestGame.StepUntil(() => Player.task == 5, 100));
		MapMissionTests.SailTo(260);
		Assert.True(TestGame.StepUntil(() => Player.task == 6, 100));
	}

	[Fact]
	public void BallsAreBoughtWithTheGoldIntoTheFreeSpaceElseRefused() {
		// Docks at 101 with 5 gold; clearing the hold leaves the whole hold free.
		Manifest sloop = PortTests.Dock(101, 5, null, null);
		sloop.hold.Clear();
		MUI_data.SetFloat(eSlider.usage, 1);
		Host.Scenes.Click("Button_Market");
		var m = EngineHost.FindByPath("Market").GetComponent<Ship_UI_Market>();
		ClickIcon("Buy", eCargo.ball);
		EngineHost.Wait(0.5f);
		Host.Scenes.Click("Button_OK");
		// With usage at 1 the helper spends all 5 gold, buying 5 / price balls by integer
		// division.
		Assert.Equal(5 / Cargo.BuyPrice(eCargo.ball), sloop.hold.GetCount(eCargo.ball));
		Assert.Equal(0, Player.gold);
		// The ship label shows name, then load over hold size.
		Assert.Equal(sloop.myName + "\n5/" + sloop.hold.GetSize(), m.name1.text);

		ClickIcon("Buy", eCargo.ball);	// no gold
		// Without gold the buy helper does not open and a message says so.
		Assert.False(m.helper.gameObject.activeSelf);
		Assert.True(Shows("Message/Text", Trl.Get("tNotEnoughGold")));
		Player.gold = 1000;
		// Adding far more balls than fit fills the hold.
		sloop.hold.Add(eCargo.ball, 10000);
		int full = sloop.hold.GetCount(eCargo.ball);
		ClickIcon("Buy", eCargo.chainball);	// no space
		Assert.False(m.helper.gameObject.activeSelf);
		Assert.True(m.noSpaceWindow.activeSelf);
		// The refused buy changes neither the hold nor the gold.
		Assert.Equal(full, sloop.hold.GetCount(eCargo.ball));
		Assert.Equal(1000, Player.gold);
	}

	[Fact]
	public void RepairInPortGoesAsFarAsTheGoldPays() {
		Manifest sloop = PortTests.Dock(101, 7, null, null);
		// Full values are kept to check the final repair restores them.
		int hull = sloop.hullLeft, sail = sloop.sail, guns = sloop.GetTotalGunsCount();
		sloop.hullLeft -= 10;
		sloop.sail -= 5;
		// One cannon hit on battery 0, repaired only in the second round.
		sloop.ship.HitBatteryCannons(0);
		Host.Scenes.Click("Button_ShipInfo");
		Host.Scenes.Click("Button_Repair");	// 7 gold: 3 points of hull
		// Only hull is repaired with 7 gold: 3 of the 10 lost points, leaving 1 gold.
		Assert.Equal(hull - 7, sloop.hullLeft);
		Assert.Equal(sail - 5, sloop.sail);
		Assert.Equal(1, Player.gold);
		Player.gold = 100;
		Host.Scenes.Click("Button_Repair");
		// The second repair pays for the 7 hull points left, the 5 sail points and one cannon
		// mount.
		Assert.Equal(100 - 7 * Cargo.hullRepairPrice - 5 * Cargo.sailRepairPrice - Cargo.cannonMountPrice, Player.gold);
		Assert.Equal(hull, sloop.hullLeft);
		Assert.Equal(sail, sloop.sail);
		Assert.Equal(guns, sloop.GetTotalGunsCount());
		Assert.False(EngineHost.FindByPath("Button_Repair"));
	}

	[Fact]
	public void RepairKitMendsTheShipAtSeaAndIsUsedUp() {
		MapMissionTests.NewGame();
		Ship s = ShipControl.GetShip();
		s.manifest.hull -= 20;
		s.manifest.sailBack -= 5;
		// Hull, rear sail and a cannon on battery 1 are all damaged, so the kit must mend each
		// kind.
		s.HitBatteryCannons(1);
		Host.Scenes.Click("Button_RepairKit");	// no kit: nothing
		Assert.True(s.manifest.IsShipDamaged());
		Player.special.AddRepairKit(1);
		Host.Scenes.Click("Button_RepairKit");
		Assert.False(s.manifest.IsShipDamaged());
		// The one kit is used up.
		Assert.Equal(0, Player.special.GetRepairKitCount());
		// Gold is checked so a kit repair that also charges gold would fail.
		Assert.Equal(10, Player.gold);
	}
}

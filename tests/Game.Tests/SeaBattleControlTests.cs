// The sea battle's controls and scene parts (issue 16): double and chain shot through the fire controls, an intercept's chase,
// the port's missions.
using System.Linq;
using UnityEngine;
using Xunit;

public class SeaBattleControlTests {
	/// <summary>
	/// A new game (auto-aim off), a pirate abeam at the distance, ten of the shot in the hold; through the fire controls: guns,
	/// the ammo window's button, and one broadside when loaded. Returns the pirate.
	/// </summary>
	static Ship Broadside(eCargo shot, float distance, string ammoButton) {
		Ship me = BattleTests.NewGameAtSea("Button_Options", "Check_Aim", "Button_Back");
		Ship enemy = BattleTests.Spawn(ShipData.GetPirateShip(1), eParty.pirate1, eAI.stay, distance, 0);
		me.manifest.hold.Add(shot, 10);
		foreach (string b in new[] { "Button_Guns", "Button_Ammo", ammoButton }) Host.Scenes.Click(b);
		BattleTests.WaitFor(() => me.CanFire(batteryDirection.right), 20);	// double shot loads slower
		Host.Scenes.Click("Button_Fire");
		EngineHost.Wait(1);
		return enemy;
	}

	[Fact]
	public void ADoubleBroadsideDamagesAShipInRange() {
		Ship enemy = Broadside(eCargo.ball, 30, "Button_Double");
		Assert.True(enemy.manifest.hull + enemy.manifest.hullLeft < 2 * ShipData.GetHull(enemy.manifest));
	}

	[Fact]
	public void AChainVolleyLowersTheSails() {
		Ship enemy = Broadside(eCargo.chainball, 80, "Button_chainball");	// at the chain shot's range
		Assert.True(enemy.manifest.sail + enemy.manifest.sailBack < 2 * ShipData.GetSail(enemy.manifest));
	}

	/// <summary>
	/// In an intercept (the map locked), a brigantine 100 astern of a fleeing merchant, both running before the wind, closes in;
	/// sunk, the merchants leave the victory.
	/// </summary>
	[Fact]
	public void AnInterceptIsWonByAWarshipThatCatchesTheMerchants() {
		Mission m = new Mission();
		PortTests.Dock(202, 10, new[] { 551 }, () => {
			m.Generate(202, eMission.intercept);
			Player.AddMission(m);
			Player.manifest[0].area = 100;	// the sloop stays in port
		});
		Ship me = ShipControl.GetShip(), merchant = ShipsManager.GetAllShips().First(s => s.party == m.party);
		Assert.Equal(551, me.manifest.typeID);
		Host.Scenes.Click("Button_Map");	// the map lock lies over it
		Assert.False(EngineHost.FindByPath("Map_UI"));
		merchant.transform.eulerAngles = me.transform.eulerAngles = new Vector3(0, Weather.windAngle, 0);
		me.transform.position = merchant.transform.position - merchant.transform.forward * 100;
		Host.Scenes.Click("Button_SailOn");
		Host.Scenes.Click("Button_SailOnBack");
		EngineHost.Wait(6);	// both under way
		float gap = (merchant.transform.position - me.transform.position).magnitude;
		EngineHost.Wait(30);
		Assert.True((merchant.transform.position - me.transform.position).magnitude < gap - 10);

		foreach (Ship s in ShipsManager.GetAllShips().Where(s => s && s.party == m.party).ToArray()) s.Hit(1000, hpType.hull);
		BattleTests.WaitFor(() => Mission_UI.Instance().VictoryWindow.activeSelf, 5);
		Assert.True(Mission_UI.Instance().VictoryWindow.activeSelf);
	}

	[Fact]
	public void DockedFromTask17WithNoMissionThePortAddsOne() {
		PortTests.Dock(100, 10, null, () => Player.mis = new Mission[0]);	// task 19
		EngineHost.Step(2);
		Assert.True(Player.GetMissionsNum() > 0);
	}
}

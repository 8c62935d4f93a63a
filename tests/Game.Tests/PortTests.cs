// The port jobs through the start (host/): a new game docked in a town or a captured base, each screen opened and used by clicks.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PortTests {
	/// <summary>
	/// A new game through the start (main menu, shipyard, sea), then docked at area with the given gold, extra ships and, for
	/// a base, the player's buildings: the sea scene is loaded there again, as after a trip.
	/// </summary>
	static Manifest Dock(int area, int gold, int[] ships, params eBuilding[] buildings) {
		EngineHost.Reset();
		Player.ClearAllMembers();
		string p = Path.Combine(Path.GetTempPath(), "port-test-" + Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllText(p, "");
		EngineHost.PlayerPrefsPath = p;
		Host.Scenes.Start();
		Host.Scenes.Click("Button_Play");
		for (int i = 0; i < 600 && !Player.initialized; i++)
			{ File.AppendAllText("/tmp/port-diag.txt", "step " + i + " " + Application.loadedLevelName + "\n"); EngineHost.Step(); }
		File.AppendAllText("/tmp/port-diag.txt", "init\n");
		Player.area = area;
		Player.gold = gold;
		if (area < 100) Player.maxBaseArea = area;
		Player.manifest[0].area = area;
		foreach (int id in ships ?? new int[0]) Player.AddShip(id);
		foreach (eBuilding b in buildings) Player.AddManifest(BData.Construct(b));
		EngineHost.LoadScene("sea");
		File.AppendAllText("/tmp/port-diag.txt", "loaded\n");
		for (int i = 0; i < 5; i++) { EngineHost.Step(); File.AppendAllText("/tmp/port-diag.txt", "s" + i + "\n"); }
		return Player.manifest[0];
	}

	static T Screen<T>(string name) where T : Component {
		Host.Scenes.Click("Button_" + name);
		return EngineHost.FindByPath(name).GetComponent<T>();
	}

	[Fact]
	public void BuyShipTakesThePriceAndSpawnsTheShipAtAFreeBerth() {
		Dock(100, 100000, null);
		var s = Screen<Ship_UI_BuyShip>("Shipyard");
		int price = int.Parse(s.textPrice[0].text);
		Assert.True(s.buttonBuy[0].GetComponent<MUI_Button>().isEnabled);
		Host.Scenes.Click("Button_Buy0");
		Assert.Equal(100000 - price, Player.gold);
		Assert.Equal(2, Player.manifest.Length);
		Manifest m = Player.manifest[1];
		Assert.NotNull(m.ship);
		Assert.Same(m.ship, ShipControl.GetShip());
		Assert.True((m.ship.transform.position - Player.manifest[0].ship.transform.position).magnitude >= 10);
		Assert.False(s.gameObject.activeSelf);
	}
}

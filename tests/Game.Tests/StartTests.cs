// The start (host/): a new game from the main menu, and a docked game saved by one run and loaded by the next.
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests {
	/// <summary>Main menu → Play → shipyard → sea, then the frames the sea scene needs to spawn and choose the ship.</summary>
	static void Play() {
		Assert.Equal("mainmenu", Application.loadedLevelName);
		TestGame.PlayToSea();
		Assert.Equal("sea", Application.loadedLevelName);
		EngineHost.Wait(2);
	}

	[Fact]
	public void NewGameStartsAtSeaWithTheSloopAndTheFirstMission() {
		TestGame.Start();
		Play();

		Assert.True(Player.initialized);
		Assert.Equal(10, Player.gold);
		Assert.Equal(267, Player.area);
		Manifest sloop = Assert.Single(Player.manifest);
		Assert.Equal(101, sloop.typeID);
		Assert.Equal(Trl.Get("tFirstSloopName"), sloop.myName);
		Assert.NotNull(sloop.ship);
		Assert.Same(sloop.ship, ShipControl.GetShip());
		Mission first = Assert.Single(Player.mis, m => m != null);
		Assert.Equal(267, first.area);
		Assert.Equal(eMission.cargo, first.type);
	}

	[Fact]
	public void DockedGameSavedInOneRunIsLoadedByTheNext() {
		string prefs = TestGame.NewFile();
		TestGame.Start(prefs);
		Play();
		Assert.False(PlayerPrefs.HasKey(Player.saveGameName));
		Player.netName = "Anne;B";	// a multiplayer name (the lobby's) with the save's separator

		// Sail to the town: the map (its button comes back as at the end of the tutorial), the town's icon, and the set-sail
		// button, which saves on docking and loads the game scene.
		Mission_UI.ShowMap();
		Host.Scenes.Click("Button_Map");
		Host.Scenes.Click("Location_100");
		Host.Scenes.Click("Button_SetSail");
		EngineHost.Wait(3);
		Assert.Equal(100, Player.area);
		Assert.True(Player.IsInTown());
		Assert.True(PlayerPrefs.HasKey(Player.saveGameName));
		int gold = Player.gold, day = Player.day, hour = Player.hour;
		string fleet = string.Join(",", Player.manifest.Select(m => m.typeID + ":" + m.myName + ":" + m.area));
		string missions = string.Join(",", (Player.mis ?? new Mission[0]).Where(m => m != null).Select(m => m.area + ":" + m.type));
		PlayerPrefs.Save();

		TestGame.Start(prefs);
		Assert.False(Player.initialized);
		Play();
		Assert.Equal(100, Player.area);
		Assert.Equal(gold, Player.gold);
		Assert.Equal(day, Player.day);
		Assert.Equal(hour, Player.hour);
		Assert.Equal("Anne;B", Player.netName);
		Assert.Equal(fleet, string.Join(",", Player.manifest.Select(m => m.typeID + ":" + m.myName + ":" + m.area)));
		Assert.Equal(missions, string.Join(",", (Player.mis ?? new Mission[0]).Where(m => m != null).Select(m => m.area + ":" + m.type)));
		Assert.NotNull(ShipControl.GetShip());
	}

	[Fact]
	public void BackToTheMainMenuAndIntoTheGameAgainKeepsThePlayer() {
		TestGame.Start();
		Play();
		Manifest sloop = Player.manifest[0];

		Host.Scenes.Click("Button_ExitGame");
		EngineHost.Step(3);
		Assert.Equal(LoadingLevel.levelMainMenu, Application.loadedLevelName);
		Play();

		Assert.Same(sloop, Assert.Single(Player.manifest));
		Assert.Equal(267, Player.area);
		Assert.NotNull(sloop.ship);
		Assert.Same(sloop.ship, ShipControl.GetShip());
	}
}

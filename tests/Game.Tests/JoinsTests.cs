// Parts the start built but did not join (issue 17), through the start: the base's buildings button, upgrade prices by ship,
// a daily reward claimed after Play, the cloud conflict box's previews.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Drives the game through its scenes by clicks, messages and frame steps to check features the
/// start builds: the base's buildings button, per-ship upgrade prices, a dice daily reward that
/// survives a restart, and the cloud conflict box's previews. The tests share static game state
/// (Player, PlayerPrefs), so each one begins with a PortTests or MenuServicesTests setup.
/// UpgradeCost gets a price as the drop in Player.gold across one purchase.
/// </summary>
public class JoinsTests {
	static string Text(string path) { return EngineHost.FindByPath(path).GetComponent<TextMesh>().text; }

	[Fact]
	public void BuildingsButtonStaysInABaseAndPointsTheCameraAtTheTown() {
		PortTests.Dock(0, 10, null, null);
		Host.Scenes.Click("Button_Buildings");
		Assert.Same(GameObject.Find("TownCenter").transform, CameraMovement.town);
	}

	/// <summary>Upgrade 1 bought for the active ship through the upgrades window; returns what it took.</summary>
	static int UpgradeCost() {
		int gold = Player.gold;
		Host.Scenes.Click("Button_Upgrades");
		Host.Scenes.Click("Button_Upgrade1");
		Host.Scenes.Click("Button_UpgradeNow");
		Host.Scenes.Click("Button_CloseUpgrades");
		// The price is gold before minus gold after, so a purchase that does not go through
		// returns 0.
		return gold - Player.gold;
	}

	[Fact]
	public void ABiggerShipsUpgradeCostsMore() {
		PortTests.Dock(100, 10, new[] { 1251 }, null);
		// Enough gold that neither purchase can fail for lack of it, so each drop is the full
		// price.
		Player.gold = 100000;
		int sloop = UpgradeCost();
		// The N key switches the active ship, and the next line checks that the 1251 ship given to
		// Dock is now active.
		Host.Scenes.Run("key N", TextWriter.Null);
		Assert.Equal(1251, ShipControl.GetShip().manifest.typeID);
		Assert.True(UpgradeCost() > sloop);
	}

	[Fact]
	public void ADiceRewardClaimedAfterPlayIsStillThereAfterARestart() {
		string prefs = MenuServicesTests.OldPlayerPrefs();
		MenuServicesTests.Run(prefs);
		MenuServicesTests.Play();
		Player.area = 100;	// docked in town: leaving saves
		Host.Scenes.Click("Button_ExitGame");
		// These frames let the exit finish before the reward button is clicked.
		EngineHost.Step(3);
		int kits = Player.special.GetRepairKitCount();
		Host.Scenes.Click("Button_DailyReward");
		EngineHost.Step(3);
		Host.Scenes.Send("DiceGame", "Throw", null);
		// Each wait gives a throw time to settle.
		EngineHost.Wait(2.5f);
		Host.Scenes.Send("DiceGame", "Throw2", null);
		EngineHost.Wait(2.5f);
		Dice[] dice = Object.FindObjectOfType<DiceGame>().dice;
		// The private face field is set after both throws, so the claimed total is fixed instead
		// of random.
		FieldInfo face = typeof(Dice).GetField("face", BindingFlags.NonPublic | BindingFlags.Instance);
		face.SetValue(dice[0], 1);
		face.SetValue(dice[1], 2);	// 3: a repair kit
		Host.Scenes.Send("DiceGame", "Claim", null);

		MenuServicesTests.Run(prefs);
		MenuServicesTests.Play();
		// One more kit after the restart shows the claim was saved.
		Assert.Equal(kits + 1, Player.special.GetRepairKitCount());
	}

	[Fact]
	public void CloudConflictBoxShowsTheLocalAndTheCloudSave() {
		string account = TestGame.NewFile(), prefs = MenuServicesTests.OldPlayerPrefs();
		// The cloud file starts absent.
		File.Delete(account);
		Action signIn = () => CloudStorage.Path = account;
		MenuServicesTests.Run(prefs, signIn);
		MenuServicesTests.Play();
		Player.area = 100;
		Player.SaveOnExitToMainMenu();
		string local = PlayerPrefs.GetString(Player.saveGameName);
		// The same game played on, saved on another device.
		Player.gold = 777;
		Player.SaveAfterBoughtPaidSku();
		string cloud = PlayerPrefs.GetString(Player.saveGameName);
		CloudStorage.Save("ThePirate", "gameplay", cloud);
		// The older local save is put back, so the local and cloud saves differ at the next start.
		PlayerPrefs.SetString(Player.saveGameName, local);

		MenuServicesTests.Run(prefs, signIn);
		var game = new CloudSave_Game();
		// The expected texts come from the same CloudSave_Game methods the box uses.
		Assert.Equal(game.GetSavePreviewLabels(), Text("MUI_Camera/CloudConflictMessage/Labels"));
		Assert.Equal(game.GetSavePreview(local), Text("MUI_Camera/CloudConflictMessage/LocalSave"));
		Assert.Equal(game.GetSavePreview(cloud), Text("MUI_Camera/CloudConflictMessage/CloudSave"));
		Assert.Contains("777", Text("MUI_Camera/CloudConflictMessage/CloudSave"));
	}
}

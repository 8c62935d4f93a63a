// The menu and its services through the start: the daily dice reward, the shop with the unpaid store, ads pacing, the cloud save,
// settings and language across a restart, text input, time speed and pause.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the game with Run, reading player prefs from a temp file, then drives it with
/// clicks, Send calls and frame steps. It checks player state, prefs and visible texts. Several
/// tests pass one prefs file to two Runs to see what survives a restart.
/// </summary>
public class MenuServicesTests {
	/// <summary>Prefs of a player who first played days ago (daily reward and ads are on).</summary>
	internal static string OldPlayerPrefs() {
		// The date is five days back in the sortable "s" format. Each line holds a key, the letter
		// s and that date, separated by tabs.
		string past = DateTime.Now.AddDays(-5).ToString("s");
		return TestGame.NewFile("DailyReward_FirstTime\ts\t" + past + "\nAds_FirstTime\ts\t" + past + "\n");
	}

	/// <summary>A fresh run of the start: the world, the player and the language table as a new process has them.</summary>
	internal static void Run(string prefs, Action before = null) {
		// before runs inside the setup given to TestGame.Start, after the daily reward flags are
		// cleared and the English table is loaded, so a test can register resources or set the
		// cloud path there. Two frames then let the start-up run.
		TestGame.Start(prefs, () => {
			ResetDailyReward();
			Trl.Test("EN");
			if (before != null) before();
		});
		EngineHost.Step(2);
	}

	/// <summary>
	/// These private static flags keep their values across runs in one process, so they are set
	/// back to false by reflection.
	/// </summary>
	static void ResetDailyReward() {
		foreach (string f in new[] { "dailyRewardInitialized", "haveDailyReward", "firstCheckDateNotShow" })
			typeof(DailyReward).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
	}

	internal static void Play() {
		TestGame.PlayToSea();
		Assert.Equal("sea", Application.loadedLevelName);
		EngineHost.Wait(1);
	}

	const string Shop = "MUI_Camera/Mission_UI/IAPShop/";

	static void Send(string path, string method, string arg = null) { Host.Scenes.Send(path, method, arg); }

	/// <summary>
	/// True when FindByPath returns a live object, through the bool conversion of
	/// UnityEngine.Object.
	/// </summary>
	static bool Active(string path) { return EngineHost.FindByPath(path); }

	static TextMesh Text(string path) { return EngineHost.FindByPath(path).GetComponent<TextMesh>(); }

	[Fact]
	public void DiceRewardReachesAGameAlreadyLoadedAndASecondClaimIsRefused() {
		Run(OldPlayerPrefs());
		Play();
		Host.Scenes.Click("Button_ExitGame");
		EngineHost.Step(3);
		// Values before the claim, so the asserts below check only what this throw paid.
		int gold = Player.gold, points = Player.GetSkillPoints(), kits = Player.special.GetRepairKitCount();

		Host.Scenes.Click("Button_DailyReward");
		EngineHost.Step(3);
		Assert.Equal("DailyReward", Application.loadedLevelName);
		Send("DiceGame", "Throw");
		EngineHost.Wait(2.5f);
		Send("DiceGame", "Throw2");
		EngineHost.Wait(2.5f);
		Send("DiceGame", "Claim");
		int sum = UnityEngine.Object.FindObjectOfType<DiceGame>().dice.Sum(d => d.Result());
		Assert.Equal(gold + Gold(sum), Player.gold);
		// For example, a total of 12 pays no gold but one skill point, a total of 2 pays two
		// repair kits, and a total of 3 pays one kit.
		Assert.Equal(points + (sum == 12 ? 1 : 0), Player.GetSkillPoints());
		Assert.Equal(kits + (sum == 2 ? 2 : sum == 3 ? 1 : 0), Player.special.GetRepairKitCount());

		Host.Scenes.Click("Button_Close");
		EngineHost.Wait(3);
		Assert.Equal("mainmenu", Application.loadedLevelName);
		// After a claim the button shows a countdown, and a second click stays on the main menu
		// instead of loading the dice scene.
		Assert.StartsWith("Next reward in", Text("MUI_Camera/MainScreen/Button_DailyReward/Text").text);
		Send("Button_DailyReward", "OnClickDailyReward");
		EngineHost.Step(3);
		Assert.Equal("mainmenu", Application.loadedLevelName);
	}

	internal static int Gold(int sum) {
		// Gold by dice total: 4 or 5 gives 250, 6 or 7 gives 100, 8 or 9 gives 150, 10 gives 200,
		// 11 gives 300, and 2, 3 or 12 give 0.
		return sum == 4 || sum == 5 ? 250 : sum == 6 || sum == 7 ? 100 : sum == 8 || sum == 9 ? 150 : sum == 10 ? 200 : sum == 11 ? 300 : 0;
	}

	[Fact]
	public void EveryDiceTotalPaysByTheTableIntoTheSaveOrTheNextGame() {
		Run(TestGame.NewFile());
		// Writing the private face field of each Dice lets every total from 2 to 12 be claimed
		// without throwing.
		var f = typeof(Dice).GetField("face", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		EngineHost.LoadScene("DailyReward");
		EngineHost.Step(2);
		DiceGame game = UnityEngine.Object.FindObjectOfType<DiceGame>();
		// No save yet: the gold waits for the new game's start, the kits and points for Player.Init.
		for (int sum = 2; sum <= 12; sum++) {
			// Splits the total over the two dice: 7 gives 3 and 4, 12 gives 6 and 6, and 2 gives 1
			// and 1.
			f.SetValue(game.dice[0], sum / 2);
			f.SetValue(game.dice[1], sum - sum / 2);
			// Zeroed before each claim so the asserts see only this claim's reward.
			Player.addInitGold = 0;
			DailyReward.rewardRepairKit = DailyReward.rewardSkillPoint = 0;
			game.Claim();
			Assert.Equal(Gold(sum), Player.addInitGold);
			Assert.Equal(sum == 2 ? 2 : sum == 3 ? 1 : 0, DailyReward.rewardRepairKit);
			Assert.Equal(sum == 12 ? 1 : 0, DailyReward.rewardSkillPoint);
		}
		// With a save, the gold goes straight into it.
		PlayerPrefs.SetString(Player.saveGameName, "1;120;267;0");
		f.SetValue(game.dice[0], 5);
		f.SetValue(game.dice[1], 6);
		game.Claim();
		// Dice of 5 and 6 total 11, which pays 300, so the second field goes from 120 to 420 and
		// the rest of the save is kept.
		Assert.Equal("1;420;267;0", PlayerPrefs.GetString(Player.saveGameName));
	}

	[Fact]
	public void GoldPurchaseGrantsTheMapAndTakesTheGoldTooLittleGoldRefuses() {
		Run(OldPlayerPrefs());
		Play();
		// With 400 gold the first map is bought, leaving 100, which is less than the second map
		// costs.
		Player.gold = 400;
		Host.Scenes.Click("Button_Shop");
		EngineHost.Step(3);
		Assert.Equal("Map part 1", Text(Shop + "Items/Item(Clone)/Name").text);
		Assert.True(Active(Shop + "Items/Item(Clone)/Button_Buy"));

		Send("IAPShop", "OnClickBuy", "sku_pirates_map_1");
		Assert.Equal(1, Player.maxMap);
		Assert.Equal(100, Player.gold);
		// The next map is listed now, and 500 gold is too much.
		Assert.Equal("Map part 2", Text(Shop + "Items/Item(Clone)/Name").text);
		Assert.True(Active(Shop + "Items/Item(Clone)/Button_BuyDisabled"));
		Send("IAPShop", "OnClickBuy", "sku_pirates_map_2");
		Assert.Equal(1, Player.maxMap);
		Assert.Equal(100, Player.gold);
	}

	[Fact]
	public void MoneyPurchaseThroughTheUnpaidStoreGrantsNothingAndTheShopCloses() {
		Run(OldPlayerPrefs());
		Play();
		Host.Scenes.Click("Button_Shop");
		EngineHost.Step(3);
		int gold = Player.gold;
		// Nothing was restored: premium towns is still for sale.
		Assert.False(Player.special.HasPremiumTowns());
		Send("IAPShop", "OnClickBuy", "sku_pirates_premium_towns");
		// The store does not pay, so neither the premium towns nor the 500 gold is granted, and no
		// purchase date is stored.
		Send("IAPShop", "OnClickBuy", "sku_pirates_gold_500");
		Assert.Equal(gold, Player.gold);
		Assert.False(Player.special.HasPremiumTowns());
		Assert.False(PlayerPrefs.HasKey("IAP_LastPurchaseDate"));

		// The answer came, so closing doesn't wait for it: the HUD is back at once.
		Send("IAPShop", "OnClickClose");
		Assert.False(Active("IAPShop"));
		Assert.True(Active("MUI_Camera/IngameUI/Button_Shop"));

		// Paid (a test's own answer), the same row grants its gold.
		Host.Scenes.Click("Button_Shop");
		EngineHost.Step(2);
		// The static is reset in finally so later tests see the unpaid store again, even if the
		// call throws.
		Reign.InAppPurchaseManager.TestAnswerPaid = true;
		try { Send("IAPShop", "OnClickBuy", "sku_pirates_gold_500"); }
		finally { Reign.InAppPurchaseManager.TestAnswerPaid = false; }
		Assert.Equal(gold + 500, Player.gold);
	}

	[Fact]
	public void DescriptionShowsShipStatsForShipsAndTextForOthers() {
		Run(OldPlayerPrefs());
		Play();
		Host.Scenes.Click("Button_Shop");
		EngineHost.Step(3);
		// A ship SKU fills the ship panel with its name, a speed in knots and a Buy label. Other
		// SKUs use the text panel instead.
		Send("IAPShop", "OnShowDescription", "sku_pirates_ship_281");
		Assert.True(Active(Shop + "DescriptionShip"));
		Assert.False(Active(Shop + "Description"));
		Assert.Equal("Sloop", Text(Shop + "DescriptionShip/NameAnchor/Name").text);
		Assert.EndsWith(" kn", Text(Shop + "DescriptionShip/SpeedAnchor/Speed").text);
		Assert.Equal("Buy", Text(Shop + "DescriptionShip/Button_Buy/Text").text);

		Send("IAPShop", "OnShowDescription", "sku_pirates_map_1");
		Assert.False(Active(Shop + "DescriptionShip"));
		Assert.Equal(Trl.Get("tDescription_sku_pirates_map_1"), Text(Shop + "Description/DescrAnchor/Descr").text);
		// Too little gold: only the disabled buy button.
		Assert.False(Active(Shop + "Description/Button_Buy"));
		Send("IAPShop", "OnHideDescription");
		Assert.False(Active(Shop + "Description"));

	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void FreeGoldHintBlinksFiveSecondsInForFifteenWhileADailyRewardWaits(bool claimedToday) {
		TestGame.Fresh(OldPlayerPrefs());
		ResetDailyReward();
		// Storing today as the previous claim marks the reward as already taken for this case.
		if (claimedToday) PlayerPrefs.SetString("DailyReward_Prev", DateTime.Now.ToString("s"));
		GameObject shop = new GameObject("Shop");
		shop.SetActive(false);
		var tip = new GameObject("Tooltip").AddComponent<GameIAPShop_Tooltip>();
		tip.shopScript = shop.AddComponent<GameIAPShop>();
		GameObject hint = tip.freeGoldTooltipItem = new GameObject("FreeGold");
		tip.saleInfo = new GameObject("Sale");
		// Timeline: the hint is hidden at 4.8 s, shown at 5.4 s only when today's reward is
		// unclaimed, hidden again at 6.1 s and still hidden at 21.1 s.
		EngineHost.Wait(4.8f);
		Assert.False(hint.activeSelf);
		EngineHost.Wait(0.6f);
		Assert.Equal(!claimedToday, hint.activeSelf);
		EngineHost.Wait(0.7f);
		Assert.False(hint.activeSelf);
		EngineHost.Wait(15);
		Assert.False(hint.activeSelf);
		Assert.False(tip.saleInfo.activeSelf);
	}

	[Fact]
	public void AdsStayOffOnTheFirstDayAndRemovalSwitchesThemOff() {
		string prefs = TestGame.NewFile();
		Run(prefs);
		Assert.False(GameAdsController.AdsAreActive());

		// Days later ads are on, though none fills: the video offer stays hidden and removing ads is for sale.
		PlayerPrefs.SetString("Ads_FirstTime", DateTime.Now.AddDays(-3).ToString("s"));
		// Saving writes the first-play date, moved three days back, to the prefs file so the next
		// Run starts with ads active.
		PlayerPrefs.Save();
		Run(prefs);
		Assert.True(GameAdsController.AdsAreActive());
		// The options screen holds the banner off while it is shown.
		var counter = typeof(GameAdsController).GetField("bannerOffCounter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		GameAdsController ads = UnityEngine.Object.FindObjectOfType<GameAdsController>();
		// bannerOffCounter rises when the options screen opens and falls back when it closes.
		Assert.Equal(0, counter.GetValue(ads));
		Host.Scenes.Click("Button_Options");
		Assert.Equal(1, counter.GetValue(ads));
		Host.Scenes.Click("Button_Back");
		Assert.Equal(0, counter.GetValue(ads));
		Play();
		EngineHost.Wait(1);
		Assert.False(GameAdsController.IsAvailableRewardVideoAd());
		GameObject video = EngineHost.FindByPath("MUI_Camera/IngameUI/Button_RewardForViewAds");
		// The check passes if the video button is missing or its renderer is off, since no ad
		// fills here.
		Assert.True(!video || !video.GetComponent<Renderer>().enabled);
		Assert.False(GameAdsController.ShowTripFullScreen());

		Host.Scenes.Click("Button_Shop");
		EngineHost.Step(3);
		// Only a paid answer grants the removal, after which AdsAreActive turns false.
		Reign.InAppPurchaseManager.TestAnswerPaid = true;
		try { Send("IAPShop", "OnClickBuy", "sku_pirates_remove_ads"); }
		finally { Reign.InAppPurchaseManager.TestAnswerPaid = false; }
		Assert.True(Player.HasRemovedAds());
		Assert.False(GameAdsController.AdsAreActive());
	}

	[Fact]
	public void AnalyticsKeepTheirObjectUnlessOptedOut() {
		string prefs = TestGame.NewFile();
		Run(prefs);
		Assert.True(Active("GameAnalytics"));
		// Saving to the prefs file lets the second Run read the opt-out and start without the
		// GameAnalytics object.
		PlayerPrefs.SetInt("GoogleAnalyticsDisabled", 1);
		PlayerPrefs.Save();
		Run(prefs);
		Assert.False(Active("GameAnalytics"));
	}

	[Fact]
	public void ConnectionTestShowsTheFetchedPageAndNoAppIsInstalledHere() {
		EngineHost.Reset();
		var server = new System.Net.HttpListener();
		// Picks a port from 20000 to 39999, since Next excludes its upper bound.
		int port = new System.Random().Next(20000, 40000);
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		try {
			// The callback answers exactly one request, with the body pong.
			server.BeginGetContext(r => {
				var ctx = server.EndGetContext(r);
				byte[] body = System.Text.Encoding.UTF8.GetBytes("pong");
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}, null);
			GameObject go = new GameObject("ConnectionTest");
			TextMesh text = go.AddComponent<TextMesh>();
			go.AddComponent<ConnectionTest>().url = "http://127.0.0.1:" + port + "/";
			EngineHost.Step(1);
			Assert.StartsWith("Connecting to: ", text.text);
			// Polls for the fetched text up to 100 frames, 10 ms apart, about a second in all.
			for (int i = 0; i < 100 && text.text != "pong"; i++) { System.Threading.Thread.Sleep(10); EngineHost.Step(1); }
			Assert.Equal("pong", text.text);
		} finally { server.Stop(); }

		var check = new GameObject("Check").AddComponent<CheckAppInstalled>();
		check.bundleID = "com.example.app";
		Reply reply = new Reply();
		// The checker calls back with itself as the first argument, reports the app as not
		// installed and destroys its object, which makes gameObject compare as false.
		check.resultCallback = reply;
		EngineHost.Step(2);
		Assert.Same(check, reply.from);
		Assert.False(check.isInstalled);
		Assert.False(check.gameObject);
	}

	class Reply : Boo.Lang.ICallable {
		public CheckAppInstalled from;
		/// <summary>
		/// Keeps the first argument, the CheckAppInstalled that answered.
		/// </summary>
		public object Call(object[] args) { from = (CheckAppInstalled)args[0]; return null; }
	}

	[Fact]
	public void NewerCloudSaveIsTakenFromTheConflictBoxAndLoaded() {
		// Two devices signed in to one account.
		string account = TestGame.NewFile();
		// Deleting the file makes the first device start with no cloud data. signIn points
		// CloudStorage at this file in both Runs, so both devices share one account.
		File.Delete(account);
		Action signIn = () => CloudStorage.Path = account;
		Run(OldPlayerPrefs(), signIn);
		Play();
		Player.gold = 777;
		Player.area = 100;   // docked in town: the save is written
		// Area 100 counts as docked, so this call writes the save into PlayerPrefs. That string is
		// then put into the cloud.
		Player.SaveAfterBoughtPaidSku();
		string cloud = PlayerPrefs.GetString(Player.saveGameName);
		CloudStorage.Save("ThePirate", "gameplay", cloud);

		// The other device, with no save of its own.
		Run(OldPlayerPrefs(), signIn);
		// The second device finds a cloud save but none of its own, so the conflict box is shown
		// instead of the main screen.
		Assert.True(Active("MUI_Camera/CloudConflictMessage"));
		Assert.False(Active("MUI_Camera/MainScreen"));
		Host.Scenes.Click("Button_UseCloud");
		EngineHost.Step(3);
		Assert.Equal(cloud, PlayerPrefs.GetString(Player.saveGameName));
		Play();
		Assert.Equal(777, Player.gold);
		Assert.Equal(100, Player.area);
	}

	[Fact]
	public void CloudSavesCompareByVersionThenTimeAndPreviewTheirFields() {
		var g = new CloudSave_Game();
		string older = "1;100;0;2;5;3;-1;0;0;10", later = "1;50;0;2;6;0;1;0;0;20";
		// The first is the cloud save, the second the local one.
		Assert.Equal(CloudSave_GameInterface.CompareSaveResult.localOlderThanCloud, g.CompareSave(later, older));
		// CompareSave takes the cloud save first and the local one second, and reports the local
		// side's standing.
		Assert.Equal(CloudSave_GameInterface.CompareSaveResult.cloudOlderThanLocal, g.CompareSave(older, later));
		Assert.Equal(CloudSave_GameInterface.CompareSaveResult.localOlderThanCloud, g.CompareSave("1;0;0;2;5;4;0;0;0;0", older));
		// A first field of 2 wins against a version 1 save even when every other field of the
		// winner is 0.
		Assert.Equal(CloudSave_GameInterface.CompareSaveResult.localOlderThanCloud, g.CompareSave("2;0;0;0;0;0;0;0;0;0", later));
		// A blank local save is older than the cloud one, and a trailing space does not make two
		// saves differ.
		Assert.Equal(CloudSave_GameInterface.CompareSaveResult.localOlderThanCloud, g.CompareSave(older, " "));
		Assert.Equal(CloudSave_GameInterface.CompareSaveResult.equal, g.CompareSave(older, older + " "));
		Assert.Equal("2\n6\n50\n2\n20", g.GetSavePreview(later));
		Assert.Equal("Day\nHour\nGold\nBases\nExperience", g.GetSavePreviewLabels());
	}

	[Fact]
	public void SettingsAndLanguageChosenInOptionsSurviveARestart() {
		string prefs = OldPlayerPrefs();
		// The Spanish table is registered in each Run's setup, so it is present again after the
		// restart.
		Action spanish = () => EngineHost.RegisterResource("Localization/Language_ES", new TextAsset("tMMDailyReward=Premio diario\n"));
		Run(prefs, spanish);
		Assert.Equal("Daily reward", Text("MUI_Camera/MainScreen/Button_DailyReward/Text").text);
		Host.Scenes.Click("Button_Options");
		Assert.True(Active("MUI_Camera/OptionsScreen/Check_Sound/Mark"));
		Host.Scenes.Click("Check_Sound");
		// Clicking the slider sets music to 0.5. After the restart this is checked together with
		// sound off, music on and Spanish selected.
		Host.Scenes.Click("Slider_Music");
		Host.Scenes.Click("Button_Lang_ES");
		Assert.False(Active("MUI_Camera/OptionsScreen/Check_Sound/Mark"));

		Run(prefs, spanish);
		Assert.False(MUI_data.Get(eCheck.sound));
		Assert.True(MUI_data.Get(eCheck.music));
		Assert.Equal(0.5f, MUI_data.GetFloat(eSlider.music), 3);
		Assert.Equal("ES", Trl.GetLanguage());
		Assert.Equal("Premio diario", Text("MUI_Camera/MainScreen/Button_DailyReward/Text").text);
	}

	[Fact]
	public void NameIsTypedOnTheScreenKeyboardOrTheKeysAndAccepted() {
		Run(OldPlayerPrefs());
		EngineHost.LoadScene("multiplayer");
		EngineHost.Wait(1);
		var field = UnityEngine.Object.FindObjectOfType<MultiplayerQuickStartScreen>().playerNameInput;
		string before = field.text;
		Host.Scenes.Click("Button_Keyboard");
		Assert.False(Active("QuickStartScreen"));
		// Typing b, o, x, then backspace removes x, and shift makes the last b a capital, so ENTER
		// appends boB to the stored name.
		foreach (string k in new[] { "b", "o", "x", "BACKSPACE", "SHIFT", "b" }) Send("ScreenKeyboard", "OnKeyPressed", k);
		Send("ScreenKeyboard", "OnKeyPressed", "ENTER");
		Assert.Equal(before + "boB", field.text);
		Assert.True(Active("QuickStartScreen"));

		// Cancel drops what was typed (the screen shows its stored name again).
		Host.Scenes.Click("Button_Keyboard");
		Send("ScreenKeyboard", "OnKeyPressed", "q");
		Send("ScreenKeyboard", "CancelKeyboard");
		Assert.DoesNotContain("q", field.text);

		// A tap on the field reads the keys.
		string shown = field.text;
		Host.Scenes.Click("MUI_Camera/MultiplayerSession/QuickStartScreen/PlayerName");
		EngineHost.TypeText("1");
		EngineHost.Step(2);
		Assert.Equal(shown + "1", field.text);
	}

	[Fact]
	public void TimeSpeedStepsAndPausesAtSea() {
		Run(OldPlayerPrefs());
		Play();
		// Each ChangeTime call steps the speed through 1, 2.5, 0 and back to 1. The P key toggles
		// between pause and normal speed.
		Send("Button_Time", "ChangeTime");
		Assert.Equal(2.5f, Time.timeScale);
		Send("Button_Time", "ChangeTime");
		Assert.Equal(0f, Time.timeScale);
		Send("Button_Time", "ChangeTime");
		Assert.Equal(1f, Time.timeScale);
		Host.Scenes.Run("key P", TextWriter.Null);
		Assert.Equal(0f, Time.timeScale);
		Host.Scenes.Run("key P", TextWriter.Null);
		Assert.Equal(1f, Time.timeScale);

		// The pause button stops time and opens PauseWindow. Resume restores speed 1 and hides the
		// window.
		Host.Scenes.Click("Button_Pause");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Active("PauseWindow"));
		Host.Scenes.Click("Button_Resume");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Active("PauseWindow"));
	}
}

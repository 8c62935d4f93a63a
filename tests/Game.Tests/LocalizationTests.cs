// Localization, scene fade, cloud save and dice: Trl with the shipped English file, TranslatedText labels on a language switch,
// the cloud-save module sending the local save, a die settling on a face.
using System.IO;
using UnityEngine;
using Xunit;

public class LocalizationTests {
	/// <summary>A fresh world with its own PlayerPrefs; Trl's table is dropped (Test ends that way), so the next lookup loads it as at a start.</summary>
	static void Fresh() {
		TestGame.Fresh();
		Trl.Test("EN");
	}

	[Fact]
	public void EnglishTextsAndFormattedTextsComeBackThroughTrl() {
		Fresh();
		Assert.Equal("EN", Trl.GetLanguage());
		Assert.Equal("Gold", Trl.Get("tGold"));
		Assert.True(Trl.Has("tNotEnoughGold"));
		Assert.Equal("3 vs 2", Trl.GetFormat("tNetPlayerCountFormat", "3", "2"));
		Assert.Equal("You received 100 gold.", Trl.GetFormat("tMessageRewardForViewAdsReceived", GameIAPShop.GetWatchRewardVideoAdGold().ToString()));
		// A key the table lacks shows as itself.
		Assert.Equal("tNoSuchKey", Trl.Get("tNoSuchKey"));
		Assert.Equal("EN", PlayerPrefs.GetString(GameConfig.languagePlayerProfileKey));
	}

	[Fact]
	public void LanguageTextReadsLinesContinuationsAndLaysOverEnglish() {
		Fresh();
		Assert.Equal("Gold", Trl.Get("tGold"));
		Trl.SetLanguageFromText("// comment\ntGold=Oro\r\ntMultiline=one\n two\n\ntSpeed=Velocidad\n", true);
		Assert.Equal("Oro", Trl.Get("tGold"));
		Assert.Equal("one\ntwo", Trl.Get("tMultiline"));
		Assert.Equal("Velocidad", Trl.Get("tSpeed"));
		// English stays under the keys the new text lacks.
		Assert.Equal("Hull", Trl.Get("tHull"));
	}

	[Fact]
	public void LanguageSwitchRetranslatesTheLabels() {
		Fresh();
		EngineHost.RegisterResource(GameConfig.languageFolder + GameConfig.languageFilePrefix + "ES", new TextAsset("tGold=Oro\ntHull=Casco\n"));
		GameObject label = new GameObject("Label");
		TextMesh text = label.AddComponent<TextMesh>();
		text.text = "tGold";
		label.AddComponent<TranslatedText>();
		GameObject hidden = new GameObject("Hidden");
		TextMesh hiddenText = hidden.AddComponent<TextMesh>();
		hiddenText.text = "tHull";
		hidden.AddComponent<TranslatedText>();
		EngineHost.Step(2);
		hidden.SetActive(false);
		Assert.Equal("Gold", text.text);
		Assert.Equal("Hull", hiddenText.text);

		Trl.SetDownloadedLanguage("ES", true);
		Assert.Equal("Oro", text.text);
		Assert.Equal("Casco", hiddenText.text);
		// A key the new language lacks keeps its English text.
		Assert.Equal("Crew", Trl.Get("tCrew"));

		// The choice is kept in PlayerPrefs: the table loaded again as at a start reads it.
		Trl.Test("EN");
		Assert.Equal("ES", Trl.GetLanguage());
		Assert.Equal("Oro", Trl.Get("tGold"));
	}

	[Fact]
	public void ShipNamesComeFromTheShippedList() {
		Fresh();
		NameGenerator.Init();
		string name = NameGenerator.Get();
		Assert.False(string.IsNullOrEmpty(name));
	}

	[Fact]
	public void CloudSaveSendsTheChangedLocalSaveAtOnceAfterReset() {
		Fresh();
		CloudStorage.Path = TestGame.NewFile();
		File.Delete(CloudStorage.Path);
		PlayerPrefs.SetString("SaveGame", "1;100;0;2;5;0;-1;0;0;10;0");
		new GameObject("Cloud").AddComponent<CloudSave_Controller>();
		EngineHost.Step(3);
		Assert.Equal("1;100;0;2;5;0;-1;0;0;10;0", CloudStorage.Load("ThePirate", "gameplay"));

		// A later change waits for the send interval, unless the player's save asks for it at once.
		PlayerPrefs.SetString("SaveGame", "1;200;0;2;6;0;-1;0;0;10;0");
		EngineHost.Step(3);
		Assert.Equal("1;100;0;2;5;0;-1;0;0;10;0", CloudStorage.Load("ThePirate", "gameplay"));
		CloudSave_Controller.ResetLastSendTime();
		EngineHost.Step(1);
		Assert.Equal("1;200;0;2;6;0;-1;0;0;10;0", CloudStorage.Load("ThePirate", "gameplay"));
	}

	[Fact]
	public void NewerCloudSaveIsOfferedInTheMainMenuAndImportedWhenTaken() {
		Fresh();
		CloudStorage.Path = TestGame.NewFile();
		string local = "1;100;0;2;5;0;-1;0;0;10;0|0|0|0|0|0|";
		string cloud = "1;900;0;5;7;0;2;0;0;40;0|0|0|0|0|0|";
		CloudStorage.Save("ThePirate", "gameplay", cloud);
		PlayerPrefs.SetString("SaveGame", local);
		EngineHost.RegisterScene("mainmenu", () => {
			GameObject cam = new GameObject("MUI_Camera");
			GameObject box = new GameObject("CloudConflictMessage");
			box.transform.parent = cam.transform;
			box.SetActive(false);
			new GameObject("Cloud").AddComponent<CloudSave_Controller>();
		});
		EngineHost.LoadScene("mainmenu");
		EngineHost.Step(3);
		Assert.True(GameObject.Find("MUI_Camera").transform.Find("CloudConflictMessage").gameObject.activeSelf);
		// While the player chooses, the older local save does not go over the cloud one.
		Assert.Equal(cloud, CloudStorage.Load("ThePirate", "gameplay"));

		GameObject.Find("Cloud").SendMessage("UseCloudSave");
		Assert.Equal(cloud, PlayerPrefs.GetString("SaveGame"));
		EngineHost.Step(3);
		Assert.Equal("mainmenu", Application.loadedLevelName);
		Assert.False(GameObject.Find("MUI_Camera").transform.Find("CloudConflictMessage").gameObject.activeSelf);
	}

	[Fact]
	public void ThrownDieSettlesOnAFace() {
		Fresh();
		Dice die = new GameObject("Die").AddComponent<Dice>();
		die.Throw();
		EngineHost.Step(1);
		Assert.False(die.IsReady());
		EngineHost.Wait(3);
		Assert.True(die.IsReady());
		Assert.InRange(die.Result(), 1, 6);
	}
}

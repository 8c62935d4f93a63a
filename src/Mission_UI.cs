/*
 * Drives the mission's on-screen windows through one scene instance that Awake stores in a static
 * field, so every static method here needs Awake to have run first. Victory, Defeat, lost ships
 * and message boxes all hide the windowsToHide set before showing their own window, and all of
 * them do nothing once BackFromMissionToBase has set closingGame. A yes/no or close box keeps one
 * pending ICallable that the button handlers invoke once and then clear. Timed in-game messages
 * are hidden by Update when their deadline passes, and a one-second coroutine keeps the map button
 * in step with whether the player has an active ship.
 */
using System.Collections;
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class Mission_UI : MonoBehaviour {
	public GameObject mapButton;
	public GameObject noMapButton;
	public GameObject VictoryWindow;
	public TextMesh victoryText;

	public GameObject DefeatWindow;
	public GameObject MultiplayerVictoryWindow;
	public GameObject MultiplayerDefeatWindow;
	public GameObject MultiplayerLostShipsWindow;
	public GameObject MessageBoxWindow;
	public GameObject IngameMessageWindow;
	public GameObject[] windowsToHide;
	public GameIAPShop iapShopScript;
	/// <summary>
	/// Only one callback is held, so opening a new box replaces a pending one without calling it.
	/// </summary>
	private ICallable messageBoxCallback;
	/// <summary>
	/// Time.time at which the in-game message auto-hides; 0 means no timer is running.
	/// </summary>
	private float messageInfoHideTime;
	private bool ingameMessageCanBeSkipped;
	/// <summary>
	/// Once true, it is never cleared here, and it blocks further result windows and message boxes.
	/// </summary>
	private bool closingGame;
	static Mission_UI inst;

	/// <summary>
	/// Adapts a bool (or string) delegate to ICallable so C# methods can be passed as message box
	/// (or reward video) callbacks; args[0] must be of the delegate's type.
	/// </summary>
	public class BoolCallable : ICallable {
		private System.Action<bool> action;
		private System.Action<string> stringAction;

		public BoolCallable(System.Action<bool> action) {
			this.action = action;
		}

		public BoolCallable(System.Action<string> action) { stringAction = action; }

		public object Call(object[] args) {
			// The string delegate wins when both could apply; args[0] is cast directly, so a wrong
			// type throws.
			if (stringAction != null) { stringAction((string)args[0]); return null; }
			action((bool)args[0]);
			return null;
		}
	}

	/// <summary>
	/// Hides every result window so the scene starts clean, then registers this as the shared
	/// instance.
	/// </summary>
	public virtual void Awake() {
		mapButton.SetActive(true);
		VictoryWindow.SetActive(false);
		DefeatWindow.SetActive(false);
		MultiplayerVictoryWindow.SetActive(false);
		MultiplayerDefeatWindow.SetActive(false);
		MultiplayerLostShipsWindow.SetActive(false);
		inst = this;
	}

	public static Mission_UI Instance() {
		return inst;
	}

	public virtual void Start() {
		StartCoroutine(Idle());
	}

	public virtual void Update() {
		if ((messageInfoHideTime > 0) && (Time.time > messageInfoHideTime)) {
			IngameMessageWindow.SetActive(false);
			messageInfoHideTime = 0;
			ingameMessageCanBeSkipped = false;
		}
	}

	/// <summary>
	/// Polls once a second, and only in base or town, so the map button appears only while the
	/// player has an active ship.
	/// </summary>
	public virtual IEnumerator Idle() {
		while (true) {
			yield return new WaitForSeconds(1F);
			if (Player.IsInBaseOrTown()) {
				mapButton.SetActive(Player.HasActiveShip());
			}
		}
	}

	public virtual void OnStartMultiplayer() {
		Player.attackTown = false;
		Player.StartMulti();
	}

	public virtual void RestartMission() {
		Player.Load();
	}

	public virtual IEnumerator BackFromMissionToBase() {
		// The guard makes repeated clicks run the return sequence only once.
		if (closingGame) { yield break; }
		closingGame = true;
		if (MultiplayerGame.instance) {
			// In multiplayer the player's win or loss result is passed back; otherwise the saved
			// game is reloaded.
			Player.BackFromMulti(MultiplayerGame.instance.IsLocalPlayerVictoryOrDefeat());
		} else {
			Player.Load();
		}
		Fade.Out(1F);
		// The one-second wait matches the fade length, so the network is shut down and the level
		// swapped only after the screen is dark.
		yield return new WaitForSeconds(1F);
		MultiplayerGame.ShutdownNetwork();
		Application.LoadLevel(LoadingLevel.levelGame);
	}

	public static bool IsClosingGame() {
		return inst.closingGame;
	}

	public virtual void OnClickMultiplayerVictory() {
		DevConsole.Log("OnClickMultiplayerVictory");
		StartCoroutine(BackFromMissionToBase());
	}

	public virtual void OnClickMultiplayerDefeat() {
		DevConsole.Log("OnClickMultiplayerDefeat");
		StartCoroutine(BackFromMissionToBase());
	}

	public virtual void OnClickMultiplayerLostShips() {
		// Only logs; this handler does not close anything or leave the mission.
		DevConsole.Log("OnClickMultiplayerLostShips");
	}

	/// <summary>
	/// Only ever sets the result to true, when both an ad reward is allowed and a reward video is
	/// ready; otherwise it leaves the value as it was.
	/// </summary>
	public virtual void GameCondition_CanShowRewardForViewAds(GameConditionResult result) {
		if (GameIAPShop.IsWatchAdvertisementRewardPossible() && GameAdsController.IsAvailableRewardVideoAd()) {
			result.result = true;
		}
	}

	public virtual void OnClickRewardForViewAds() {
		string s = Trl.GetFormat("tMessageRewardForViewAds_video", GameIAPShop.GetWatchRewardVideoAdGold().ToString());
		// The reward amount is formatted into an already translated string, so the untranslated
		// variant is used.
		MessageBoxNoTranslate(s, true, new BoolCallable(OnResultRewardForViewAds));
	}

	public virtual void OnResultRewardForViewAds(bool yes) {
		if (!yes) { return; }

		// The string-typed BoolCallable is used because the ad controller reports back with a sku
		// string.
		GameAdsController.ShowRewardVideoAd(new BoolCallable(RewardVideoAdWatchedCallback), "sku_fake_from_buttonclick");
	}

	/// <summary>
	/// Passes the sku to the shop script to grant the reward, then shows a plain info box with no
	/// callback.
	/// </summary>
	public virtual void RewardVideoAdWatchedCallback(string sku) {
		iapShopScript.RewardVideoAdWatchedCallback(sku);
		string s = Trl.GetFormat("tMessageRewardForViewAdsReceived", GameIAPShop.GetWatchRewardVideoAdGold().ToString());
		MessageBoxNoTranslate(s, false, null);
	}

	public static void SetVictoryText(string t) {
		inst.victoryText.text = t;
	}

	public static void Victory() {
		if (IsClosingGame()) { return; }
		// Any shown result or message window first hides the listed windows and the lost-ships
		// window.
		foreach (GameObject go in inst.windowsToHide) {
			go.SetActive(false);
		}
		inst.MultiplayerLostShipsWindow.SetActive(false);
		if (MultiplayerGame.instance) {
			inst.MultiplayerVictoryWindow.SetActive(true);
		} else {
			inst.VictoryWindow.SetActive(true);
			// Only single player gets the map button back after a win.
			inst.mapButton.SetActive(true);
		}
	}

	public static void ShowMap() {
		inst.mapButton.SetActive(true);
	}

	public static void HideMap() {
		inst.mapButton.SetActive(false);
	}

	public static void DisableMap() {
		inst.noMapButton.SetActive(true);
	}

	public static void EnableMap() {
		inst.noMapButton.SetActive(false);
	}

	public static void Defeat() {
		if (IsClosingGame()) { return; }
		foreach (GameObject go in inst.windowsToHide) {
			go.SetActive(false);
		}
		inst.MultiplayerLostShipsWindow.SetActive(false);
		if (MultiplayerGame.instance) {
			inst.MultiplayerDefeatWindow.SetActive(true);
		} else {
			// A single-player defeat also ends any attack on the enemy base.
			Player.attackingEnemyBase = false;
			inst.DefeatWindow.SetActive(true);
		}
	}

	public static bool IsVictoryOrDefeatWindowVisible() {
		if (inst.VictoryWindow.activeSelf || inst.MultiplayerVictoryWindow.activeSelf
			|| inst.DefeatWindow.activeSelf || inst.MultiplayerDefeatWindow.activeSelf) {
			return true;
		}

		return false;
	}

	public static void MultiplayerLostShips() {
		if (IsClosingGame()) { return; }
		foreach (GameObject go in inst.windowsToHide) {
			go.SetActive(false);
		}
		inst.MultiplayerLostShipsWindow.SetActive(true);
	}

	public static void MessageBox(string text, bool yesno, ICallable callback) {
		MessageBoxNoTranslate(Trl.Get(text), yesno, callback);
	}

	public static void MessageBoxNoTranslate(string text, bool yesno, ICallable callback) {
		if (IsClosingGame()) { return; }
		foreach (GameObject go in inst.windowsToHide) {
			go.SetActive(false);
		}
		inst.MessageBoxWindow.SetActive(true);
		inst.messageBoxCallback = callback;
		// Children are looked up by name under the box: ButtonClose, ButtonYes, ButtonNo and Text.
		GameObject buttonClose = inst.MessageBoxWindow.transform.Find("ButtonClose").gameObject;
		GameObject buttonYes = inst.MessageBoxWindow.transform.Find("ButtonYes").gameObject;
		GameObject buttonNo = inst.MessageBoxWindow.transform.Find("ButtonNo").gameObject;
		if (yesno) {
			buttonClose.SetActive(false);
			buttonYes.SetActive(true);
			buttonNo.SetActive(true);
		} else {
			buttonClose.SetActive(true);
			buttonYes.SetActive(false);
			buttonNo.SetActive(false);
		}
		GameObject message = inst.MessageBoxWindow.transform.Find("Text").gameObject;
		message.GetComponent<TextMesh>().text = text;
		// DontRequireReceiver keeps this from logging an error when no component handles
		// TextChanged.
		message.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void OnClickMessageBoxClose() {
		if (messageBoxCallback != null) {
			// Close reports true like Yes, and clearing the field afterwards makes each callback
			// fire at most once.
			messageBoxCallback.Call(new object[] { true });
			messageBoxCallback = null;
		}
	}

	public virtual void OnClickMessageBoxYes() {
		if (messageBoxCallback != null) {
			messageBoxCallback.Call(new object[] { true });
			messageBoxCallback = null;
		}
	}

	public virtual void OnClickMessageBoxNo() {
		if (messageBoxCallback != null) {
			messageBoxCallback.Call(new object[] { false });
			messageBoxCallback = null;
		}
	}

	public static void MessageInfo(string text, float showtime, bool canBeSkipped) {
		// Empty text always hides the message, even while closing; non-empty text is ignored while
		// closing.
		if ((text.Length > 0) && IsClosingGame()) { return; }
		if (text.Length == 0) {
			inst.IngameMessageWindow.SetActive(false);
			inst.messageInfoHideTime = 0;
			inst.ingameMessageCanBeSkipped = false;
		} else {
			inst.IngameMessageWindow.SetActive(true);
			GameObject message = inst.IngameMessageWindow.transform.Find("Anchor Upper_Center/Text").gameObject;
			message.GetComponent<TextMesh>().text = text;
			message.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
			// A showtime of 0 or less keeps the message up until hidden; for example Time.time 10
			// and showtime 3 give a hide time of 13, and Update hides it after that.
			inst.messageInfoHideTime = showtime <= 0 ? 0 : Time.time + showtime;
			inst.ingameMessageCanBeSkipped = canBeSkipped;
		}
	}

	public virtual void OnClickInfoMessage() {
		// Taps close the message only when it was shown as skippable.
		if (ingameMessageCanBeSkipped) {
			inst.IngameMessageWindow.SetActive(false);
		}
	}
}

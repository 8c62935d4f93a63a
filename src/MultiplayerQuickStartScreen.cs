/*
 * Builds and edits the configuration for a quick-start multiplayer game. InitGameConfig creates it
 * once, restoring the player count, game type, LAN flag and ship from PlayerPrefs and falling back
 * to defaults when a saved value is absent or unlisted. The scroll, switch and ship handlers
 * change gameConfig and then call UpdateItemsFromGameConfig to refresh the labels. OnEnable
 * depends on InitGameConfig running first, because the refresh dereferences gameConfig.
 * OnStartGame reads the name, saves the choices and passes the config to the session.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;

[Serializable]
public class MultiplayerQuickStartScreen : MonoBehaviour {
	public MultiplayerSession session;
	public GameObject selectedShipButton;
	public TextMesh selectedShipName;
	public GameObject playersCntPrev;
	public GameObject playersCntNext;
	public TextMesh playersCntValue;
	public GameObject gameTypePrev;
	public GameObject gameTypeNext;
	public TextMesh gameTypeValue;
	public CloudSave_Checkbox lanOnlyCheckbox;
	public MUI_InputText playerNameInput;
	/// <summary>
	/// Created lazily by InitGameConfig and null until Start or OnEnable runs. The handlers below
	/// assume it already exists.
	/// </summary>
	protected MultiplayerGameConfig gameConfig;
	/// <summary>
	/// Kept apart from the config because the label joins it with the translated ship type.
	/// </summary>
	protected string shipName = string.Empty;
	
	public MultiplayerQuickStartScreen(): base() {
	}
	
	public void Start() {
		InitGameConfig();
	}
	
	public void OnEnable() {
		InitGameConfig();
		UpdateItemsFromGameConfig();
		// Refills the name field from the config each time the screen is shown.
		playerNameInput.text = gameConfig.localPlayerName;
	}
	
	public void Update() {
	}
	
	public virtual void InitGameConfig() {
		int index;
		// Returns early so that re-enabling the screen keeps the current edits, such as a ship
		// picked while the screen was hidden, instead of reloading the saved prefs.
		if (gameConfig != null) {
			return;
		}
		gameConfig = new MultiplayerGameConfig();
		// Unity's integer Random.Range excludes its maximum, so maxMap itself is never chosen.
		gameConfig.map = UnityEngine.Random.Range(MultiplayerConfig.minMap, MultiplayerConfig.maxMap);
		if (PlayerPrefs.HasKey("NetConfig_PlayersCount")) {
			gameConfig.playersCount = PlayerPrefs.GetInt("NetConfig_PlayersCount");
			// A saved count is kept only if it appears in MultiplayerConfig.playersCount. When it
			// is not found, the loop ends with index equal to Length and the default is used.
			index = 0;
			while (index < MultiplayerConfig.playersCount.Length) {
				if (gameConfig.playersCount == MultiplayerConfig.playersCount[index]) {
					break;
				}
				index++;
			}
			if (index >= MultiplayerConfig.playersCount.Length) {
				gameConfig.playersCount = MultiplayerConfig.defaultPlayersCount;
			}
		} else {
			gameConfig.playersCount = MultiplayerConfig.defaultPlayersCount;
		}
		if (PlayerPrefs.HasKey("NetConfig_GameType")) {
			// Same check as for the player count: a stored value outside
			// MultiplayerConfig.gameTypes falls back to the default.
			gameConfig.gameType = (eMultiGameType)PlayerPrefs.GetInt("NetConfig_GameType");
			index = 0;
			while (index < MultiplayerConfig.gameTypes.Length) {
				if (gameConfig.gameType == MultiplayerConfig.gameTypes[index]) {
					break;
				}
				index++;
			}
			if (index >= MultiplayerConfig.gameTypes.Length) {
				gameConfig.gameType = MultiplayerConfig.defaultGameType;
			}
		} else {
			gameConfig.gameType = MultiplayerConfig.defaultGameType;
		}
		if (PlayerPrefs.HasKey("NetConfig_OnlyLANSession")) {
			gameConfig.onlyLANSession = (PlayerPrefs.GetInt("NetConfig_OnlyLANSession") != 0);
		} else {
			gameConfig.onlyLANSession = false;
		}
		if (Player.netName.Length > 0) {
			gameConfig.localPlayerName = Player.netName;
		} else {
			gameConfig.localPlayerName = Trl.Get("tNetDefaultPlayerName");
		}
		gameConfig.localPlayerShip = new MultiplayerShipInfo();
		Manifest[] shipsManifestsAvailableForMultiplayer = Player.GetShipsManifestsAvailableForMultiplayer();
		// The saved uid is matched first. Failing that, the first ship flagged activeShip is used,
		// or else the first ship in the list.
		int savedShipUid = -1;
		int shipIndex = -1;
		if (PlayerPrefs.HasKey("NetConfig_SelectedShip")) {
			savedShipUid = PlayerPrefs.GetInt("NetConfig_SelectedShip");
			for (index = 0; index < shipsManifestsAvailableForMultiplayer.Length; index++) {
				if (shipsManifestsAvailableForMultiplayer[index].uid == savedShipUid) {
					shipIndex = index;
					break;
				}
			}
		}
		if (shipIndex < 0) {
			// For example, with ships [A, B(active)], shipIndex becomes 0 at A, then 1 at B, and
			// the loop breaks. With an empty list it stays -1.
			for (index = 0; index < shipsManifestsAvailableForMultiplayer.Length; index++) {
				if (shipIndex < 0) {
					shipIndex = index;
				}
				if (shipsManifestsAvailableForMultiplayer[index].activeShip) {
					shipIndex = index;
					break;
				}
			}
		}
		if (shipIndex >= 0) {
			Manifest manifest = shipsManifestsAvailableForMultiplayer[shipIndex];
			gameConfig.localPlayerShip.type = ShipData.Get(manifest.typeID).type;
			gameConfig.localPlayerShip.localIndex = shipIndex;
			gameConfig.localPlayerShip.uid = manifest.uid;
			gameConfig.localPlayerShip.save = manifest.GetSaveString();
			shipName = manifest.myName;
		} else {
			// A uid of -1 marks that no ship is chosen. The label shows an empty name, and
			// StoreSelectedShip writes no ship.
			gameConfig.localPlayerShip.uid = -1;
			shipName = string.Empty;
		}
	}
	
	public virtual void StoreSelectedShip() {
		if (gameConfig == null) {
			return;
		}
		PlayerPrefs.SetInt("NetConfig_PlayersCount", gameConfig.playersCount);
		PlayerPrefs.SetInt("NetConfig_GameType", (int)gameConfig.gameType);
		PlayerPrefs.SetInt("NetConfig_OnlyLANSession", gameConfig.onlyLANSession ? 1 : 0);
		// Only a positive uid is written, so with no ship the previously saved selection is left
		// in PlayerPrefs.
		if (gameConfig.localPlayerShip != null && gameConfig.localPlayerShip.uid > 0) {
			PlayerPrefs.SetInt("NetConfig_SelectedShip", gameConfig.localPlayerShip.uid);
		}
	}
	
	public virtual void UpdateItemsFromGameConfig() {
		if (gameConfig.localPlayerShip.uid < 0) {
			selectedShipName.text = string.Empty;
		} else {
			selectedShipName.text = shipName + " - " + Trl.Get("tShipType_" + Enum.GetName(typeof(eShipType), gameConfig.localPlayerShip.type));
		}
		// Notifies the label only while this screen is active. SetSelectedShip can run while
		// OnSelectShip has hidden the screen.
		if (gameObject.activeSelf) {
			selectedShipName.gameObject.SendMessage("TextChanged");
		}
		// PvE shows playersCount in both slots of the format. Other types show half of it in each,
		// so a count of 4 shows 2 and 2.
		if (gameConfig.gameType == eMultiGameType.eMultiGameTypePvE) {
			playersCntValue.text = Trl.GetFormat("tNetPlayerCountFormat", gameConfig.playersCount.ToString(), gameConfig.playersCount.ToString());
		} else {
			playersCntValue.text = Trl.GetFormat("tNetPlayerCountFormat", (gameConfig.playersCount / 2).ToString(), (gameConfig.playersCount / 2).ToString());
		}
		gameTypeValue.text = Trl.Get("tNetGameType_" + Enum.GetName(typeof(eMultiGameType), gameConfig.gameType));
		lanOnlyCheckbox.isChecked = gameConfig.onlyLANSession;
	}
	
	public virtual void OnSelectShip() {
		gameObject.SetActive(false);
		session.selectShipsScreen.gameObject.SetActive(true);
	}
	
	public virtual bool IsShipSelected(eShipType type, int localIndex) {
		return (type == gameConfig.localPlayerShip.type && localIndex == gameConfig.localPlayerShip.localIndex);
	}
	
	/// <summary>
	/// A deselect call is ignored, so a ship always stays selected. idx becomes the localIndex that
	/// IsShipSelected compares against.
	/// </summary>
	public virtual void SetSelectedShip(bool selected, Manifest m, int idx) {
		if (!selected) {
			return;
		}
		gameConfig.localPlayerShip.type = ShipData.Get(m.typeID).type;
		gameConfig.localPlayerShip.localIndex = idx;
		gameConfig.localPlayerShip.uid = m.uid;
		gameConfig.localPlayerShip.save = m.GetSaveString();
		shipName = m.myName;
		UpdateItemsFromGameConfig();
	}
	
	/// <summary>
	/// Finds the current position, steps by dir and wraps around. With three entries, index 2 plus
	/// 1 gives 3, which wraps to 0, and index 0 minus 1 gives -1, which wraps to 2.
	/// </summary>
	public virtual void OnScrollPlayersCount(int dir) {
		int index = 0;
		while (index < MultiplayerConfig.playersCount.Length) {
			if (gameConfig.playersCount == MultiplayerConfig.playersCount[index]) {
				break;
			}
			index++;
		}
		index += dir;
		if (index < 0) {
			index = MultiplayerConfig.playersCount.Length - 1;
		}
		if (index >= MultiplayerConfig.playersCount.Length) {
			index = 0;
		}
		gameConfig.playersCount = MultiplayerConfig.playersCount[index];
		UpdateItemsFromGameConfig();
	}
	
	/// <summary>
	/// Uses the same find, step and wrap as OnScrollPlayersCount, applied to the game type list.
	/// </summary>
	public virtual void OnScrollGameType(int dir) {
		int index = 0;
		while (index < MultiplayerConfig.gameTypes.Length) {
			if (gameConfig.gameType == MultiplayerConfig.gameTypes[index]) {
				break;
			}
			index++;
		}
		index += dir;
		if (index < 0) {
			index = MultiplayerConfig.gameTypes.Length - 1;
		}
		if (index >= MultiplayerConfig.gameTypes.Length) {
			index = 0;
		}
		gameConfig.gameType = MultiplayerConfig.gameTypes[index];
		UpdateItemsFromGameConfig();
	}
	
	public virtual void OnSwitchLanOnlyGame(bool on) {
		gameConfig.onlyLANSession = on;
		UpdateItemsFromGameConfig();
	}
	
	/// <summary>
	/// Truncates the name to 16 characters and stores it in Player.netName only when it is
	/// non-empty. An empty entry uses the translated default for this game only.
	/// </summary>
	public virtual void ReadPlayerName() {
		string str = playerNameInput.text;
		if (str.Length > 16) {
			str = str.Substring(0, 16);
		}
		if (str.Length > 0) {
			Player.netName = str;
		}
		if (str.Length == 0) {
			str = Trl.Get("tNetDefaultPlayerName");
		}
		gameConfig.localPlayerName = str;
	}
	
	/// <summary>
	/// The name is read and the choices are saved before the config is passed to the session.
	/// </summary>
	public virtual void OnStartGame() {
		ReadPlayerName();
		StoreSelectedShip();
		session.QuickStartGame(gameConfig);
	}
	
	public virtual void OnBack() {
		session.OnBackFromQuickStartScreen();
	}
}

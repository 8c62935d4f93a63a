// Multiplayer: the lobby scene "multiplayer" (MultiplayerSession with its quick start, wait, info and ship screens), the MultiplayerGame
// prefab, the match areas (Area/Area_Multiplayer_<map>), and the sea scene's parts for it (HUD button, result windows, location 500).
using UnityEngine;

namespace Host {
	static class MultiplayerScreens {
		public const string scene = "multiplayer";

		public static void Register() {
			EngineHost.RegisterScene(scene, Build);
			EngineHost.Prefab("MultiplayerGame", go => go.AddComponent<MultiplayerGame>());
			// Start points per net party: team A (parties 16, 17) and team B (19, 18) face each other abeam at 35 m (ships spawn heading 30).
			Vector3 abeam = Quaternion.Euler(0, 120, 0) * Vector3.forward * 35;
			for (int map = MultiplayerConfig.minMap; map < MultiplayerConfig.maxMap; map++)
				EngineHost.Prefab("Area/Area_Multiplayer_" + map, go => {
					for (int i = 0; i < 4; i++) {
						string tag = "Start_" + (eParty)(16 + i);
						B.Tagged(tag, go, tag, (i < 2 ? Vector3.zero : abeam) + new Vector3(0, 0, i == 1 || i == 2 ? 150 : 0));
					}
				});
		}

		/// <summary>The lobby: every screen starts hidden; MultiplayerSession.Start shows the quick start screen.</summary>
		public static void Build() {
			GameObject ui = Scenes.UICamera();
			GameObject go = B.Go("MultiplayerSession", ui);
			var s = go.AddComponent<MultiplayerSession>();
			s.multiplayerGamePrefab = (GameObject)Resources.Load("MultiplayerGame");

			GameObject qs = Screen("QuickStartScreen", go);
			var q = qs.AddComponent<MultiplayerQuickStartScreen>();
			q.session = s;
			B.Text("Title", qs, "MULTIPLAYER");
			q.selectedShipButton = B.Target(At(B.Button("Button_SelectShip", qs), 0, 4), qs, "OnSelectShip");
			q.selectedShipName = B.Text("Text", q.selectedShipButton);
			q.playersCntPrev = B.Label(B.Target(At(B.Button("Button_PlayersPrev", qs), -4, 2), qs, "OnScrollPlayersCount", -1), "<");
			q.playersCntNext = B.Label(B.Target(At(B.Button("Button_PlayersNext", qs), 4, 2), qs, "OnScrollPlayersCount", 1), ">");
			q.playersCntValue = B.Text("PlayersCount", At(B.Go("Players", qs), 0, 2));
			q.gameTypePrev = B.Label(B.Target(At(B.Button("Button_GameTypePrev", qs), -4, 0), qs, "OnScrollGameType", -1), "<");
			q.gameTypeNext = B.Label(B.Target(At(B.Button("Button_GameTypeNext", qs), 4, 0), qs, "OnScrollGameType", 1), ">");
			q.gameTypeValue = B.Text("GameType", At(B.Go("GameType", qs), 0, 0));
			GameObject lan = B.Label(At(B.Button("Checkbox_LanOnly", qs), 0, -2), "LAN ONLY");
			q.lanOnlyCheckbox = lan.AddComponent<CloudSave_Checkbox>();
			q.lanOnlyCheckbox.target = qs;
			q.lanOnlyCheckbox.function = "OnSwitchLanOnlyGame";
			q.lanOnlyCheckbox.checkMark = B.Text("CheckMark", lan, "X").gameObject;
			GameObject name = At(B.Go("PlayerName", qs), 0, -4);
			q.playerNameInput = name.AddComponent<MUI_InputText>();
			q.playerNameInput.textMesh = B.Text("Text", name);
			MenuScreens.Keyboard(ui, q.playerNameInput, qs);
			B.Label(B.Target(At(B.Button("Button_Start", qs), 4, -6), qs, "OnStartGame"), "START");
			Back(qs, "OnBack");

			GameObject ws = Screen("WaitForStartScreen", go);
			var w = ws.AddComponent<MultiplayerWaitForStartScreen>();
			w.session = s;
			w.textSession = B.Text("Text", At(B.Go("Session", ws), 0, 2));
			w.textTips = B.Text("Tips", At(B.Go("Tips", ws), 0, -2));
			Back(ws, "OnBack");

			GameObject inf = Screen("InfoScreen", go);
			var info = inf.AddComponent<MultiplayerInfoScreen>();
			info.session = s;
			info.infoText = B.Text("Text", At(B.Go("Info", inf), 0, 2));
			Back(inf, "OnBack");

			// The ship picker: one line per ship, cloned from the inactive line.
			GameObject ss = Screen("SelectShipsScreen", go);
			var ships = ss.AddComponent<Ship_UI_Ships>();
			ships.session = s;
			ships.linePrefab = At(B.Button("Line", ss, typeof(MUI_Button)), 0, 4);
			B.Text("Text", ships.linePrefab);
			ships.lineHeight = 1.5f;
			Back(ss, "Back");

			s.quickStartScreen = q;
			s.waitForStartScreen = w;
			s.infoScreen = info;
			s.selectShipsScreen = ships;
		}

		static GameObject Screen(string name, GameObject parent) {
			GameObject go = B.Go(name, parent);
			go.SetActive(false);
			return go;
		}

		static void Back(GameObject screen, string function) {
			B.Label(B.Target(At(B.Button("Button_Back", screen), -4, -6), screen, function), "BACK");
		}

		static GameObject At(GameObject go, float x, float y) {
			go.transform.localPosition = new Vector3(x * 1.2f, y, 5);
			return go;
		}

		/// <summary>
		/// The sea scene's parts (before Mission_UI's fields are filled): the HUD button into the lobby, the match's result windows
		/// and the multiplayer location 500 on the map.
		/// </summary>
		public static void Sea(GameObject missionUI) {
			var mu = missionUI.GetComponent<Mission_UI>();
			GameObject hud = missionUI.transform.parent.Find("IngameUI").gameObject;
			GameObject multi = B.Label(B.Target(At(B.Button("Button_Multiplayer", hud), -9, 7), missionUI, "OnStartMultiplayer"), "MULTIPLAYER");
			multi.AddComponent<MUI_click_LoadScene_Fade>().sceneName = scene;
			mu.MultiplayerVictoryWindow = Window(missionUI, "Victory", "VICTORY");
			mu.MultiplayerDefeatWindow = Window(missionUI, "Defeat", "DEFEAT");
			mu.MultiplayerLostShipsWindow = Window(missionUI, "LostShips", "YOUR FLEET IS LOST");
			GameObject loc = B.Button("Location_500", missionUI.transform.parent.Find("Map_UI/Scroll/MapPart0").gameObject, typeof(Location));
			loc.tag = "Location";
			loc.transform.localPosition = new Vector3(-2.5f, 2, 0);
			var l = loc.GetComponent<Location>();
			l.lName = "Multiplayer";
			l.type = eLoc.multiplayer;
			l.area = 500;
		}

		/// <summary>A result window, Multiplayer(name)Window, and its button Button_Multiplayer(name) sending OnClickMultiplayer(name).</summary>
		static GameObject Window(GameObject missionUI, string name, string title) {
			GameObject go = At(B.Quad("Multiplayer" + name + "Window", missionUI), 0, 0);
			B.Text("Title", go, title);
			B.Label(B.Target(At(B.Button("Button_Multiplayer" + name, go), 0, -3), missionUI, "OnClickMultiplayer" + name), "OK");
			return go;
		}
	}
}

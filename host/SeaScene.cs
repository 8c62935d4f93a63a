// Scene "sea": the game scene (open sea, mission areas, towns and bases are built in it from Player.area).
using UnityEngine;

namespace Host {
	static class SeaScene {
		public static void Build() {
			// Party first: its Awake fills the party table that Player.Init writes to.
			B.Fill(B.Go("Party", (Transform)null, typeof(Party)).GetComponent<Party>(), 22);	// a flag for each party

			// The camera: CameraMovement.t is read by many scripts from their first Update.
			GameObject cam = B.Go("Main Camera", (Transform)null, typeof(Camera), typeof(CameraMovement));
			cam.tag = "MainCamera";
			var cm = cam.GetComponent<CameraMovement>();
			cm.pointsGO = B.Go("CameraPoints", cam);
			cm.point = new[] { B.Quad("Point0", cm.pointsGO).transform, B.Quad("Point1", cm.pointsGO).transform };
			cm.freeCameraRotator = B.Quad("FreeCameraRotator", cm.pointsGO).transform;
			cm.freeCameraPos = B.Quad("FreeCameraPos", cm.freeCameraRotator.gameObject).transform;
			B.Fill(cm);

			B.Go("ShipsManager", (Transform)null, typeof(ShipsManager));

			// Before the HUD, so that its Start (Player.Init, the map's locations) comes before theirs; its fields are set below.
			GameObject sb = B.Go("SceneBuilder", (Transform)null, typeof(SceneBuilder));

			// The 3D UI under its camera.
			GameObject ui = Scenes.UICamera();
			GameObject hud = B.Go("IngameUI", ui, typeof(IngameUI));
			B.Text("Gold", hud).gameObject.AddComponent<Gold>();

			// The ship's controls: sails (front and back) and the batteries' and ammo's displays.
			GameObject sc = B.Go("ShipControl", ui, typeof(ShipControl));
			var ctl = sc.GetComponent<ShipControl>();
			ctl.rangeIcon = B.Quad("RangeIcon", sc).transform;
			B.Go("Follow", ctl.rangeIcon);
			ctl.zoomOnOffScreen = new[] { B.Go("ZoomOn", sc), B.Go("ZoomOff", sc) };
			ctl.sailOnButton = B.Label(B.Target(At(B.Button("Button_SailOn", hud), -13, -4), sc, "SetSail", 1f), "FORE +");
			ctl.sailOffButton = B.Label(B.Target(At(B.Button("Button_SailOff", hud), -13, -6), sc, "SetSail", -1f), "FORE -");
			ctl.sailOnBackButton = B.Label(B.Target(At(B.Button("Button_SailOnBack", hud), -11, -4), sc, "SetSailBack", 1f), "AFT +");
			ctl.sailOffBackButton = B.Label(B.Target(At(B.Button("Button_SailOffBack", hud), -11, -6), sc, "SetSailBack", -1f), "AFT -");
			BattleParts.FireControls(ctl, hud);
			B.Fill(ctl);
			// The repair kit, at sea only (a port removes it).
			B.Label(B.Target(At(B.Button("Button_RepairKit", hud, typeof(HideWhenNoRepairKit)), -9, -4), sc, "UseRepairKit"), "REPAIR KIT");
			B.Label(At(B.Button("Button_Wheel", hud, typeof(SteeringWheel)), -3, -7.2f), "WHEEL").transform.localScale = new Vector3(4, 1, 1);
			B.Label(B.Target(At(B.Button("Button_ExitGame", hud), -13, 7), sc, "ExitGame"), "MENU");
			BuildAbordage(ui, hud);
			BattleParts.Sea(ui, hud);
			DisplayParts.Sea(hud);
			PortScreens.Build(ui, hud);

			GameObject msg = At(B.Quad("Message", ui), 0, 5);
			var m = msg.AddComponent<Message>();
			m.text = B.Text("Text", msg);
			m.bkg = B.Quad("Bkg", msg);
			m.bkg.AddComponent<MUI_setup_Background>();

			GameObject map = BuildMap(ui);
			BuildMissionUI(ui, map);
			MapScreens.Tasks(ui, hud);

			B.Go("Weather", (Transform)null, typeof(AudioSource), typeof(Weather));
			var q = B.Go("Quality", (Transform)null, typeof(Quality)).GetComponent<Quality>();
			q.sea = B.Quad("Sea", q.gameObject);
			B.Fill(q);
			GameObject time = B.Label(B.Target(At(B.Button("Button_Time", hud), 13, 5.5f), null, "ChangeTime"), "TIME");
			B.Fill(time.AddComponent<TimeManager>());
			Scenes.Music();

			GameObject cube = B.Go("Cubemap", (Transform)null, typeof(SkyCubemapRenderer));
			cube.GetComponent<SkyCubemapRenderer>().cubeCamera = B.Go("CubeCamera", cube).transform;
			B.Fill(cube.GetComponent<SkyCubemapRenderer>(), 1);
			cm.cubemap = cube.transform;

			B.Go("MissionManagerNew", (Transform)null, typeof(MissionManagerNew));	// the port's missions
			B.Quad("SeaBottom", null).AddComponent<SeaBottom>();
			B.Go("SceneFog", (Transform)null, typeof(SceneFogMove));
			B.Quad("WaterSpecular", null).AddComponent<WaterSpecularMove>();

			var s = sb.GetComponent<SceneBuilder>();
			s.cubemap = cube;
			s.Map_UI = ui.transform.Find("Map_UI").gameObject;
			s.sunLight = B.Go("Sun", sb, typeof(Light)).transform;
			B.Fill(s, 5);

			// The place's name on the HUD; its Start reads the map, so it comes after SceneBuilder.
			var port = B.Go("PortName", hud, typeof(PortName)).GetComponent<PortName>();
			port.text = B.Text("Text", port.gameObject);
			port.bkg = B.Quad("Bkg", port.gameObject).transform;
			hud.AddComponent<ReadyToSailCheck>();	// its Start asks whether the ship is in port
		}

		/// <summary>A HUD button's place on the MUI camera's screen plane.</summary>
		static GameObject At(GameObject go, float x, float y) {
			go.transform.localPosition = new Vector3(x, y, 5);
			return go;
		}

		/// <summary>Boarding: the board button, and the screen with both holds and the amount helper; the HUD goes meanwhile.</summary>
		static void BuildAbordage(GameObject ui, GameObject hud) {
			GameObject go = B.Go("Ship_UI_Abordage", ui, typeof(Ship_UI_Abordage));
			var a = go.GetComponent<Ship_UI_Abordage>();
			a.mainScreen = hud;
			a.abordageButton = B.Target(At(B.Button("Button_Board", go), 0, -6), go, "StartAbordage");
			B.Label(a.abordageButton, "BOARD");
			a.abordageScreen = B.Go("AbordageScreen", go, typeof(LockGameInput));
			a.cargo1 = At(B.Go("Cargo1", a.abordageScreen), -12, 3).transform;
			a.cargo2 = At(B.Go("Cargo2", a.abordageScreen), 2, 3).transform;
			a.name1 = B.Text("Name1", a.cargo1.gameObject);
			a.name2 = B.Text("Name2", a.cargo2.gameObject);
			B.Label(B.Target(At(B.Button("Button_EndAbordage", a.abordageScreen), 13, -7), go, "EndAbordage"), "CLOSE");
			a.noSpaceWindow = B.Go("NoSpaceWindow", a.abordageScreen);
			B.Text("Text", a.noSpaceWindow, "tNoSpaceForMoreCargo").gameObject.AddComponent<TranslatedText>();
			B.Target(At(B.Button("Button_CloseNoSpace", a.noSpaceWindow), 0, -4), null, null).GetComponent<MUI_Button>().hide = a.noSpaceWindow;
			a.noSpaceWindow.SetActive(false);
			GameObject h = B.Go("CargoHelper", a.abordageScreen, typeof(CargoHelper));
			var helper = h.GetComponent<CargoHelper>();
			helper.sliderText = B.Text("SliderText", h);
			helper.weightText = B.Text("Text", B.Go("Weight", h));
			helper.icon = B.Quad("Icon", h).GetComponent<MeshRenderer>();
			B.Label(B.Target(At(B.Button("Button_OK", h), 0, -3), h, "End"), "OK");
			a.helper = helper;
		}

		static void BuildMissionUI(GameObject ui, GameObject map) {
			GameObject go = B.Go("Mission_UI", ui, typeof(Mission_UI));
			var mu = go.GetComponent<Mission_UI>();
			mu.mapButton = B.Button("Button_Map", go, typeof(MUI_Button));
			At(mu.mapButton, 13, 7);
			mu.mapButton.GetComponent<MUI_Button>().show = map;
			B.Label(mu.mapButton, "MAP");
			// The map lock (DisableMap) lies over the map button and takes its taps.
			mu.noMapButton = B.Label(B.Button("Button_NoMap", go), "NO MAP");
			mu.noMapButton.transform.localPosition = new Vector3(13, 7, 4.9f);
			GameObject box = At(B.Quad("MessageBoxWindow", go), 0, 0);
			box.AddComponent<LockGameInput>();
			string[] buttons = { "ButtonNo", "ButtonClose", "ButtonYes" };
			for (int i = 0; i < buttons.Length; i++) {
				GameObject b = B.Label(B.Target(B.Button(buttons[i], box), go, "OnClickMessageBox" + buttons[i].Substring(6)), buttons[i].Substring(6).ToUpper());
				b.transform.localPosition = new Vector3(3 * i - 3, -3, 0);
				b.GetComponent<MUI_Button>().hide = box;
			}
			B.Text("Text", box);
			box.SetActive(false);
			mu.MessageBoxWindow = box;
			GameObject info = B.Target(At(B.Button("IngameMessageWindow", go), 0, 4), go, "OnClickInfoMessage");
			B.Text("Text", B.Go("Anchor Upper_Center", info));
			info.SetActive(false);
			mu.IngameMessageWindow = info;
			mu.windowsToHide = new[] { box, info };
			MultiplayerScreens.Sea(go);
			MenuScreens.Sea(go);
			MapScreens.MissionWindows(mu, go);
			B.Fill(mu);
			mu.noMapButton.SetActive(false);
		}

		/// <summary>The map window: Map, its scroll, map parts holding the Location icons, and the trip controls Location.Click finds.</summary>
		static GameObject BuildMap(GameObject ui) {
			GameObject go = B.Go("Map_UI", ui, typeof(Map), typeof(LockGameInput));
			go.transform.localPosition = new Vector3(0, 0, 6);
			var map = go.GetComponent<Map>();
			GameObject scroll = B.Go("Scroll", go, typeof(MUI_Scroll));
			map.scroll = scroll.GetComponent<MUI_Scroll>();
			map.scroll.startOffset = Vector2.zero;
			map.scroll.size = new Vector2(20, 20);
			map.textLocation = B.Text("TextLocation", go).gameObject;
			map.mapPart = Catalogue.Locations(scroll);
			B.Text("LocationName", go);
			B.Text("LocationDescription", go);
			string[] buttons = { "Checkbox_SailOptimal", "Button_AttackTown", "Button_NoAttackTown" };
			for (int i = 0; i < buttons.Length; i++) B.Button(buttons[i], go).transform.localPosition = new Vector3(i - 3, -6.5f, 0);
			GameObject close = B.Button("Button_CloseMap", go, typeof(MUI_Button));
			close.transform.localPosition = new Vector3(-3.5f, 7, 0);	// above the icons, as the trip controls lie below them
			close.GetComponent<MUI_Button>().hide = go;
			B.Label(close, "CLOSE");
			GameObject pivot = B.Go("Button_SetSailPivot", go);
			pivot.transform.localPosition = new Vector3(3, -6.5f, 0);
			GameObject sail = B.Button("Button_SetSail", pivot);
			B.Target(sail, go, "SetSail");
			B.Label(sail, "SET SAIL");
			var load = sail.AddComponent<MUI_click_LoadScene_Progress_Fade>();
			load.sceneName = "sea";
			MapScreens.MapButtons(go);
			B.Fill(map, 3);
			go.SetActive(false);
			return go;
		}
	}
}

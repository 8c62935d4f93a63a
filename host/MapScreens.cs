// The map and mission parts of the sea scene: the area prefabs Location.StartMission loads (island, start points, fort,
// town), the mission result windows of Mission_UI and the tutorial's task window.
using UnityEngine;

namespace Host {
	static class MapScreens {
		/// <summary>
		/// The areas: a mission island with its shore (crates and the cargo ship's start), a town with its fort and town
		/// generator, a base. The island's collider stands for its terrain; the start points are tagged as Player.StartMission
		/// looks for them.
		/// </summary>
		public static void Areas() {
			EngineHost.Prefab("Area/Area_Mission", go => {
				var g = go.AddComponent<Location_GenerateIsland>();
				g.island = Island(go, Vector3.zero, 100);
				g.startPlayer = B.Tagged("StartPlayer", go, "Start_Player", Vector3.zero).transform;
				g.startEnemy = B.Go("StartEnemy", go).transform;
				g.startCargo = B.Go("StartCargo", go).transform;
			});
			EngineHost.Prefab("Area/Area_Town", go => {
				var g = go.AddComponent<Location_GenerateTownIsland>();
				g.island = Island(go, new Vector3(0, 0, -300), 250);
				g.hmap = new Texture[] { new Texture() };
				g.startPlayer = B.Tagged("StartPlayer", go, "Start_Player", new Vector3(0, 0, 40)).transform;
				g.startPlayerAttack = B.Tagged("StartPlayerAttack", go, "Start_Player_AttackBase", Vector3.zero).transform;
				g.startEnemy = B.Go("StartEnemy", go).transform;
				g.fort = Fort(go);
				Town(go);
				B.Quad("Fort_Info", go).AddComponent<Fort_Info>();	// the fort's HP bar during an attack
			});
			EngineHost.Prefab("Area/Area_base", go => {
				var g = go.AddComponent<Location_GenerateBase>();
				g.island = Island(go, new Vector3(0, 0, -300), 250);
				g.hmap = new Texture[] { new Texture() };
				g.startPlayer = B.Tagged("StartPlayer", go, "Start_Player", new Vector3(0, 0, 40)).transform;
				g.startPlayerAttack = B.Tagged("StartPlayerAttack", go, "Start_Player_AttackBase", Vector3.zero).transform;
				g.startEnemy = B.Go("StartEnemy", go).transform;
				B.Quad("Flag", go).AddComponent<Flag>().@base = true;
				B.Quad("FlagHomeParty", go).AddComponent<FlagHomeParty>();
			});
			foreach (string part in new[] { "base", "floor", "roof", "balcony_short", "balcony_long", "chimney", "door", "window", "wall_long", "wall_short" })
				for (int i = 0; i < 3; i++)
					EngineHost.RegisterResource("House/p_house_" + part + "_" + i, new Mesh());
		}

		static GameObject Island(GameObject area, Vector3 pos, float radius) {
			GameObject go = B.Quad("Island", area);
			go.AddComponent<IslandGenerator>();
			go.tag = "Island";
			go.transform.localPosition = pos;
			// A low dome: the shore (its radius at sea level) as given, the top 50 up, flat enough there for palms and bushes.
			var dome = go.AddComponent<SphereCollider>();
			dome.radius = (radius * radius + 50 * 50) / 100f;
			dome.center = new Vector3(0, 50 - dome.radius, 0);
			go.GetComponent<MeshFilter>().mesh.bounds = new Bounds(Vector3.up * 25, new Vector3(2 * radius, 50, 2 * radius));
			B.Quad("Palms", go).AddComponent<Tangent>().gameObject.AddComponent<PalmGenerator>();
			B.Quad("Bushes", go).AddComponent<Tangent>().gameObject.AddComponent<BushGenerator>();
			return go;
		}

		/// <summary>The fort generator: its pivot and two fort models (Fort with two cannons), switched off until Init picks one.</summary>
		static FortGenerator Fort(GameObject area) {
			var f = B.Go("FortGenerator", area, typeof(FortGenerator)).GetComponent<FortGenerator>();
			f.pivot = B.Go("Pivot", f.gameObject).transform;
			f.fort = new GameObject[2];
			for (int i = 0; i < f.fort.Length; i++) {
				GameObject m = B.Go("FortModel" + i, f.gameObject);
				var fort = m.AddComponent<Fort>();
				fort.explPivot = B.Quad("ExplPivot", m).transform;
				fort.expl = B.Go("Expl", m);
				fort.smoke = B.Go("Smoke", m);
				fort.expl.SetActive(false);
				fort.smoke.SetActive(false);
				fort.removeGO = new GameObject[0];
				for (int c = 0; c < 2; c++) {
					GameObject cannon = B.Quad("CannonFort" + c, m);
					cannon.transform.localPosition = new Vector3(20 * c - 10, 10, 10);
					var cf = cannon.AddComponent<CannonFort>();
					cf.pos = B.Go("Pos", cannon).transform;
					cf.shootDistant = B.Go("ShootDistant", cannon);
					cf.shootDistant.SetActive(false);
				}
				m.SetActive(false);
				f.fort[i] = m;
			}
			return f;
		}

		/// <summary>The town generator with its templates: a house block (HouseGenerator and its part templates), quay, walls, church.</summary>
		static void Town(GameObject area) {
			var t = B.Go("Town", area, typeof(TownGenerator)).GetComponent<TownGenerator>();
			GameObject go = t.gameObject;
			t.block = B.Go("HouseBlock", go);
			var h = t.block.AddComponent<HouseGenerator>();
			h.block = B.Quad("Part", t.block);
			h.blockBase = B.Quad("PartBase", t.block);
			h.blockWall = B.Quad("PartWall", t.block);
			t.root = B.Go("Root", go, typeof(MeshMerger));
			t.flag = B.Quad("Flag", go);
			t.flag.AddComponent<Flag>().town = true;
			t.bank = new[] { B.Quad("Bank0", go), B.Quad("Bank1", go), B.Quad("Bank2", go) };
			t.wall = new[] { B.Quad("Wall0", go) };
			t.church = new[] { B.Quad("Church0", go) };
			t.church[0].SetActive(false);	// a template: TownGenerator switches the others off itself
			t.side = new[] { B.Quad("SideL", go), B.Quad("SideR", go) };
		}

		/// <summary>
		/// The map's attack button (Location.Click shows it at towns the fleet can attack): Map.AttackTown, then the game scene; and
		/// its multiplayer button: Map.StartMulti, then the lobby.
		/// </summary>
		public static void MapButtons(GameObject map) {
			GameObject b = B.Label(B.Target(map.transform.Find("Button_AttackTown").gameObject, map, "AttackTown"), "ATTACK");
			b.AddComponent<MUI_click_LoadScene_Progress_Fade>().sceneName = LoadingLevel.levelGame;
			b = B.Label(B.Target(B.Button("Button_StartMulti", map), map, "StartMulti"), "MULTIPLAYER");
			b.transform.localPosition = new Vector3(0.5f, -6.5f, 0);
			b.AddComponent<MUI_click_LoadScene_Fade>().sceneName = MultiplayerScreens.scene;
		}

		/// <summary>Mission_UI's result windows: victory (its text, OK) and defeat (restart or back to base, each loading the game scene).</summary>
		public static void MissionWindows(Mission_UI mu, GameObject go) {
			mu.VictoryWindow = B.Go("VictoryWindow", go);
			mu.VictoryWindow.transform.localPosition = new Vector3(0, 0, 4);
			mu.victoryText = B.Text("VictoryText", mu.VictoryWindow);
			B.Label(B.Button("Button_VictoryOK", mu.VictoryWindow, typeof(MUI_Button)), "OK").GetComponent<MUI_Button>().hide = mu.VictoryWindow;
			mu.DefeatWindow = B.Go("DefeatWindow", go);
			mu.DefeatWindow.transform.localPosition = new Vector3(0, 0, 4);
			GameObject restart = B.Label(B.Target(B.Button("Button_RestartMission", mu.DefeatWindow), go, "RestartMission"), "RESTART");
			restart.transform.localPosition = new Vector3(-3, -3, 0);
			restart.AddComponent<MUI_click_LoadScene_Progress_Fade>().sceneName = LoadingLevel.levelGame;
			GameObject back = B.Label(B.Target(B.Button("Button_BackToBase", mu.DefeatWindow), go, "BackFromMissionToBase"), "BACK TO PORT");
			back.transform.localPosition = new Vector3(3, -3, 0);
		}

		/// <summary>TaskManager with the task window it opens, and the HUD's task button with its new-task badge.</summary>
		public static void Tasks(GameObject ui, GameObject hud) {
			var tm = B.Go("TaskManager", ui, typeof(TaskManager)).GetComponent<TaskManager>();
			GameObject window = B.Go("TaskWindow", ui, typeof(LockGameInput));
			window.transform.localPosition = new Vector3(0, 0, 4);
			GameObject close = B.Label(B.Button("Button_CloseTask", window, typeof(MUI_Button)), "CLOSE");
			close.GetComponent<MUI_Button>().hide = window;
			close.transform.localPosition = new Vector3(11, -6, 0);
			window.SetActive(false);
			tm.windowToOpen = new[] { window };
			tm.objectToHide = new GameObject[0];
			GameObject button = B.Label(B.Target(B.Button("Button_Task", hud), tm.gameObject, "OpenWindow"), "TASK");
			button.transform.localPosition = new Vector3(-13, 5.5f, 5);
			B.Quad("NewTask", button).AddComponent<New_Task>();
		}
	}
}

// The start's part of Unity: registers the scene setups and prefabs, loads the first scene, and runs the typed commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Host {
	public static class Scenes {
		/// <summary>Registers every scene setup and the prefabs (again after EngineHost.Reset).</summary>
		public static void Register() {
			EngineHost.RegisterScene("mainmenu", MainMenuScene.Build);
			EngineHost.RegisterScene("shipyard", ShipyardScene.Build);
			EngineHost.RegisterScene("sea", SeaScene.Build);
			EngineHost.RegisterScene("DailyReward", DailyRewardScene.Build);
			Prefabs.Register();
			MultiplayerScreens.Register();
		}

		/// <summary>Registers everything and loads the main menu (the game has no boot scene of its own).</summary>
		public static void Start() {
			Register();
			EngineHost.LoadScene(LoadingLevel.levelMainMenu);
		}

		/// <summary>The MUI camera, far below the sea so that its rays meet only the UI; MUI_Input turns taps on it into Click.</summary>
		public static GameObject UICamera() {
			GameObject ui = B.Go("MUI_Camera", (Transform)null, typeof(Camera), typeof(MUI_Input), typeof(AudioSource));
			ui.transform.position = new Vector3(0, -1000, 0);
			ui.AddComponent<MUI_Sound>().clips = new[] { new AudioClip() };	// the click (a blank clip)
			// Orthographic: the screen shows 16 units from bottom to top and about 28 across; screens lie at z 5.
			Camera cam = ui.GetComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = 8;
			return ui;
		}

		/// <summary>The music (it keeps itself across loads): a blank clip for the menu, exploration and battle each.</summary>
		public static void Music() {
			var m = B.Go("MusicManager", (Transform)null, typeof(AudioSource), typeof(MusicManager)).GetComponent<MusicManager>();
			m.clipMenu = new[] { new AudioClip() };
			m.clipExploration = new[] { new AudioClip() };
			m.clipBattle = new[] { new AudioClip() };
		}

		/// <summary>Runs one typed command; false on quit.</summary>
		public static bool Run(string line, TextWriter o) {
			string[] w = line.Trim().Split((char[])null, 4, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return true;
			o.WriteLine("> " + line.Trim());
			try {
				switch (w[0]) {
				case "quit": return false;
				case "frames": EngineHost.Step(int.Parse(w[1])); break;
				case "wait": EngineHost.Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
				case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); EngineHost.Step(); break;
				case "tilt": EngineHost.Acceleration = new Vector3(Num(w[1]), Num(w[2]), Num(w[3])); break;
				case "send": Send(w[1], w[2], w.Length > 3 ? w[3] : null); break;
				case "click": Click(line.Trim().Substring(5).Trim()); break;   // the rest of the line: paths may hold spaces
				case "hold": Hold(w[1], Num(w[2])); break;
				case "release": EngineHost.SetMouse(Input.mousePosition, false); EngineHost.Step(); break;
				case "show": Show(o); break;
				default: o.WriteLine("unknown command: " + w[0]); break;
				}
			} catch (Exception e) {
				o.WriteLine("error: " + e.Message);
			}
			return true;
		}

		static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		/// <summary>An active object by name or path; "PATH#N" is the N-th of the texts that share a path (as show lists them).</summary>
		static GameObject Find(string path) {
			int hash = path.LastIndexOf('#');
			GameObject go = null;
			if (hash > 0 && int.TryParse(path.Substring(hash + 1), out int n)) {
				foreach (TextMesh t in EngineHost.ActiveTextMeshes())
					if (EngineHost.PathOf(t.transform) == path.Substring(0, hash) && --n == 0) { go = t.gameObject; break; }
			} else
				go = EngineHost.FindByPath(path);
			if (!go) throw new ArgumentException("no active object " + path);
			return go;
		}

		/// <summary>What a MUI button does when clicked: SendMessage(method, arg) to the object.</summary>
		public static void Send(string path, string method, string arg) {
			GameObject go = Find(path);
			if (arg == null) { go.SendMessage(method); EngineHost.Step(); return; }
			object a = arg;
			if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) a = i;
			else if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) a = f;
			else if (bool.TryParse(arg, out bool b)) a = b;
			go.SendMessage(method, a);
			EngineHost.Step();
		}

		/// <summary>A tap on the object: the pointer at its screen point through the camera above it, down one frame, up the next.</summary>
		public static void Click(string path) {
			GameObject go = Find(path);
			Vector3 p = CameraOf(go).WorldToScreenPoint(go.transform.position);
			EngineHost.SetMouse(p, true);
			EngineHost.Step();
			EngineHost.SetMouse(p, false);
			EngineHost.Step();
		}

		/// <summary>The pointer down at the object's point x (-1..1 of its half-width) right of its centre, kept down until release.</summary>
		public static void Hold(string path, float x) {
			GameObject go = Find(path);
			EngineHost.SetMouse(CameraOf(go).WorldToScreenPoint(go.transform.TransformPoint(new Vector3(x / 2, 0, 0))), true);
			EngineHost.Step();
		}

		/// <summary>The camera above the object, else the MUI camera if the object is in its view (UI built at its place), else the main one.</summary>
		static Camera CameraOf(GameObject go) {
			Camera cam = go.GetComponentInParent<Camera>();
			if (cam) return cam;
			var mui = (MUI_Input)UnityEngine.Object.FindObjectOfType(typeof(MUI_Input));
			cam = mui ? mui.GetComponent<Camera>() : null;
			Vector3 v = cam ? cam.WorldToViewportPoint(go.transform.position) : Vector3.zero;
			return cam && v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1 ? cam : Camera.main;
		}

		/// <summary>The screen: the scene's name, then each active TextMesh that shows some text, its renderer on (#N after a path that several share).</summary>
		public static void Show(TextWriter o) {
			o.WriteLine("scene: " + Application.loadedLevelName);
			var seen = new System.Collections.Generic.Dictionary<string, int>();
			foreach (TextMesh t in EngineHost.ActiveTextMeshes()) {
				string path = EngineHost.PathOf(t.transform);
				seen[path] = seen.TryGetValue(path, out int n) ? n + 1 : 1;
				Renderer r = t.GetComponent<Renderer>();
				if (!string.IsNullOrEmpty(t.text) && (!r || r.enabled))
					o.WriteLine(path + (seen[path] > 1 ? "#" + seen[path] : "") + ": " + t.text.Replace("\n", " | "));
			}
		}
	}
}

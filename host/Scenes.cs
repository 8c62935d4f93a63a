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
		}

		/// <summary>Registers everything and loads the main menu (the game has no boot scene of its own).</summary>
		public static void Start() {
			// The language texts and name lists: beside the program in Resources, or where the build put 001_part/Resources.
			string res = Path.Combine(AppContext.BaseDirectory, "001_part", "Resources");
			if (Environment.GetEnvironmentVariable("UNITY_RESOURCES") == null && !Directory.Exists(EngineHost.ResourcesPath) && Directory.Exists(res))
				EngineHost.ResourcesPath = res;
			Register();
			EngineHost.LoadScene(LoadingLevel.levelMainMenu);
		}

		/// <summary>The MUI camera, far below the sea so that its rays meet only the UI; MUI_Input turns taps on it into Click.</summary>
		public static GameObject UICamera() {
			GameObject ui = B.Go("MUI_Camera", (Transform)null, typeof(Camera), typeof(MUI_Input));
			ui.transform.position = new Vector3(0, -1000, 0);
			return ui;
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
				case "send": Send(w[1], w[2], w.Length > 3 ? w[3] : null); break;
				case "click": Click(w[1]); break;
				case "show": Show(o); break;
				case "dbg": foreach (Ship sh in UnityEngine.Object.FindObjectsOfType(typeof(Ship))) o.WriteLine(sh.name + " " + sh.party + " " + sh.transform.position + " v=" + sh.rigidbody.velocity + " e=" + sh.transform.eulerAngles + " " + sh.sailState + " wind " + Weather.windDir); break;
				default: o.WriteLine("unknown command: " + w[0]); break;
				}
			} catch (Exception e) {
				o.WriteLine("error: " + e.Message);
			}
			return true;
		}

		static GameObject Find(string path) {
			GameObject go = EngineHost.FindByPath(path);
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
			Camera cam = go.GetComponentInParent<Camera>() ?? Camera.main;
			Vector3 p = cam.WorldToScreenPoint(go.transform.position);
			EngineHost.SetMouse(p, true);
			EngineHost.Step();
			EngineHost.SetMouse(p, false);
			EngineHost.Step();
		}

		/// <summary>The screen: the scene's name, then each active TextMesh that shows some text.</summary>
		public static void Show(TextWriter o) {
			o.WriteLine("scene: " + Application.loadedLevelName);
			foreach (TextMesh t in EngineHost.ActiveTextMeshes())
				if (!string.IsNullOrEmpty(t.text))
					o.WriteLine(EngineHost.PathOf(t.transform) + ": " + t.text.Replace("\n", " | "));
		}
	}
}

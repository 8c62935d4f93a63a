// Stand-in for the Unity engine (UnityEngine): Debug, Time, Application, PlayerPrefs (kept in a file), Resources, Screen, Input and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
	/// <summary>
	/// Engine-wide statics take their state from Engine and EngineHost: Time and Application
	/// forward to Engine, PlayerPrefs keeps a dictionary saved as tab-separated lines at
	/// EngineHost.PlayerPrefsPath, Resources looks in Engine.resources before text files on disk,
	/// and Input turns the keys and mouse state queued between frames into per-frame state in
	/// BeginFrame.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum SystemLanguage {
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
		Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian,
		Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
		Hugarian = Hungarian
	}
	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32, Exclaim = 33, Quote = 39, Plus = 43, Comma = 44,
		Minus = 45, Period = 46, Slash = 47, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Colon = 58, Semicolon = 59,
		Equals = 61, Question = 63, At = 64, LeftBracket = 91, Backslash = 92, RightBracket = 93, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadPeriod, KeypadDivide, KeypadMultiply,
		KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278,
		End = 279, PageUp = 280, PageDown = 281, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, RightShift = 303, LeftShift = 304,
		RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Menu = 319, Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public static class Debug {
		static string S(object m) { return m == null ? "Null" : m.ToString(); }
		public static void Log(object message) { Console.WriteLine(S(message)); }
		public static void LogError(object message) { Console.WriteLine("Error: " + S(message)); }
	}

	public static class Time {
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = Math.Max(0f, value); } }
		public static int frameCount { get { return Engine.frameCount; } }
	}

	public static class Application {
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
		public static string loadedLevelName { get { return Engine.loadedLevel; } }
		/// <summary>
		/// This is always English, unlike Unity, which reports the language of the operating
		/// system.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static bool runInBackground = true;
	}

	public static class PlayerPrefs {
		static Dictionary<string, object> prefs;
		static Dictionary<string, object> P { get { if (prefs == null) Reload(); return prefs; } }
		internal static void Clear() { prefs = new Dictionary<string, object>(); }
		internal static void Reload() {
			prefs = new Dictionary<string, object>();
			string path = EngineHost.PlayerPrefsPath;
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				string[] f = line.Split('\t');
				if (f.Length < 3) continue;
				string k = Unescape(f[0]), v = Unescape(f[2]);
				float fv;
				if (f[1] == "i") prefs[k] = int.Parse(v);
				else if (f[1] == "f") prefs[k] = float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fv) ? fv : 0f;
				else prefs[k] = v;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s) {
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		public static void Save() {
			StringBuilder b = new StringBuilder();
			foreach (KeyValuePair<string, object> p in P) {
				string t = p.Value is int ? "i" : p.Value is float ? "f" : "s";
				string v = p.Value is float ? ((float)p.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString();
				b.Append(Escape(p.Key)).Append('\t').Append(t).Append('\t').Append(Escape(v)).Append('\n');
			}
			string path = EngineHost.PlayerPrefsPath, dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			File.WriteAllText(path, b.ToString());
		}
		/// <summary>
		/// The whole file is written on every change, unlike Unity, which writes only on Save or on
		/// quit.
		/// </summary>
		static void Set(string key, object value) { P[key] = value; Save(); }
		public static bool HasKey(string key) { return P.ContainsKey(key); }
		public static void DeleteKey(string key) { if (P.Remove(key)) Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return P.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return P.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
	}

	public static class Resources {
		internal static Dictionary<string, TextAsset> texts = new Dictionary<string, TextAsset>();
		static readonly string[] textExtensions = { ".txt", ".json", ".xml", ".csv", ".bytes", ".html", ".htm", ".yaml", ".fnt" };
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance) {
			Object o;
			if (Engine.resources.TryGetValue(path, out o) && o && systemTypeInstance.IsInstanceOfType(o)) return o;
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			TextAsset t;
			if (texts.TryGetValue(path, out t)) return t;
			foreach (string ext in textExtensions) {
				string f = Path.Combine(EngineHost.ResourcesPath, path + ext);
				if (!File.Exists(f)) continue;
				t = new TextAsset(File.ReadAllBytes(f));
				t.name = Path.GetFileName(path);
				return texts[path] = t;
			}
			return null;
		}
		public static Object[] FindObjectsOfTypeAll(Type type) {
			List<Object> l = new List<Object>();
			List<GameObject> all = new List<GameObject>(Engine.objects);
			foreach (Object o in Engine.resources.Values) {
				GameObject g = o as GameObject;
				if (g != null && g) foreach (Transform t in g.GetComponentsInChildren(typeof(Transform), true)) all.Add(t.gameObject);
				else if (o && type.IsInstanceOfType(o)) l.Add(o);
			}
			foreach (GameObject g in all) {
				if (g.destroyed) continue;
				if (type.IsInstanceOfType(g)) l.Add(g);
				foreach (Component c in g.m_Components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			}
			Object[] r = (Object[])Array.CreateInstance(type, l.Count); l.CopyTo(r); return r;
		}
	}

	public static class Screen {
		public static int width = 1280, height = 720;
	}

	public struct Touch {
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input {
		internal static HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		internal static string queuedText = "";
		static string text = "";
		internal static Vector3 mouse;
		internal static bool mouseWanted;
		static bool mouseHeld, mouseDown, mouseUp;
		static Vector3 lastMouse;
		static Touch[] touchList = new Touch[0];

		internal static void BeginFrame() {
			up = new HashSet<KeyCode>(held); up.ExceptWith(queuedKeys);
			down = new HashSet<KeyCode>(queuedKeys); held = down; queuedKeys = new HashSet<KeyCode>();
			text = queuedText; queuedText = "";
			mouseDown = mouseWanted && !mouseHeld; mouseUp = !mouseWanted && mouseHeld; mouseHeld = mouseWanted;
			// The left mouse button is reported as a single touch, unlike Unity, where mouse input
			// adds no touches.
			if (mouseDown || mouseUp || mouseHeld) {
				Touch t = new Touch();
				t.position = mouse; t.deltaPosition = mouse - lastMouse; t.deltaTime = Engine.FrameTime; t.tapCount = 1;
				t.phase = mouseDown ? TouchPhase.Began : mouseUp ? TouchPhase.Ended : mouse != lastMouse ? TouchPhase.Moved : TouchPhase.Stationary;
				touchList = new Touch[] { t };
			} else touchList = new Touch[0];
			lastMouse = mouse;
		}
		internal static void Reset() {
			queuedKeys.Clear(); held.Clear(); down.Clear(); up.Clear(); queuedText = text = "";
			mouse = lastMouse = Vector3.zero; mouseWanted = mouseHeld = mouseDown = mouseUp = false; touchList = new Touch[0];
		}
		public static bool GetKey(KeyCode key) { return held.Contains(key) || key == KeyCode.Mouse0 && mouseHeld; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key) || key == KeyCode.Mouse0 && mouseDown; }
		/// <summary>
		/// Only button 0 is ever tracked, so the right and middle buttons always read false, unlike
		/// Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static Vector3 acceleration { get { return EngineHost.Acceleration; } }
		public static string inputString { get { return text; } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		/// <summary>
		/// This always gives 0, unlike Unity, which reads the configured input axes.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
	}
}

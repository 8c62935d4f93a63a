// Stand-in for the Unity engine (UnityEngine): the world, the lifecycle messages, the frame loop and EngineHost (what a start and tests use beyond Unity's API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Engine {
		/// <summary>
		/// Every frame lasts exactly FrameTime here. Step adds FrameTime to realtime, so realtime
		/// does not follow the wall clock as Unity's real-time clock does. It adds FrameTime times
		/// timeScale to time, so deltaTime never varies with load; at timeScale 0.5, each step adds
		/// about 0.0167 s to time.
		/// </summary>
		internal const float FrameTime = 1f / 30f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<GameObject> pendingAwake = new List<GameObject>();
		internal static List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static List<string> sceneOrder = new List<string>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static int deferDepth, buildingAsset, frameCount;
		internal static double time, realtime, levelTime;
		internal static float deltaTime, timeScale = 1f;
		internal static string pendingLevel, loadedLevel = "";

		// ---- messages by reflection ----
		static Dictionary<Type, Dictionary<string, MethodInfo>> cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static MethodInfo FindMethod(Type type, string name, bool hasArg) {
			Dictionary<string, MethodInfo> d;
			if (!cache.TryGetValue(type, out d)) cache[type] = d = new Dictionary<string, MethodInfo>();
			string key = hasArg ? name + "/1" : name;
			MethodInfo found;
			if (d.TryGetValue(key, out found)) return found;
			MethodInfo alt = null;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == (hasArg ? 1 : 0)) { found = m; break; }
					if (n <= 1 && alt == null) alt = m;
				}
			return d[key] = found ?? alt;
		}
		internal static object Invoke(MonoBehaviour mb, MethodInfo m, object arg, bool hasArg) {
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) {
				Type pt = ps[0].ParameterType;
				if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible && typeof(IConvertible).IsAssignableFrom(pt) && !pt.IsEnum) {
					try { arg = Convert.ChangeType(arg, pt); } catch (Exception) { }
				}
				if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
				args = new object[] { arg };
			}
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { LogException(e); }
			return null;
		}
		internal static object Call(MonoBehaviour mb, string name) {
			MethodInfo m = FindMethod(mb.GetType(), name, false);
			return m == null || m.GetParameters().Length != 0 ? null : Invoke(mb, m, null, false);
		}
		internal static void LogException(Exception e) {
			EngineHost.Exceptions.Add(e);
			Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
		internal static bool Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast) {
			bool found = SendTo(go, name, arg, hasArg, broadcast);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver! (" + go.name + ")");
			return found;
		}
		static bool SendTo(GameObject go, string name, object arg, bool hasArg, bool broadcast) {
			bool found = false;
			if (go.destroyed || !go.activeInHierarchy && !go.m_Asset) return false;
			foreach (Component c in go.m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, hasArg);
				if (m == null) continue;
				found = true;
				if (Invoke(mb, m, arg, hasArg) is IEnumerator r) StartCoroutine(mb, r, m.Name);   // a coroutine method runs as one, as in Unity
			}
			if (broadcast) foreach (Transform t in go.m_Transform.m_Children.ToArray()) found |= SendTo(t.m_GO, name, arg, hasArg, true);
			return found;
		}

		// ---- lifecycle ----
		internal static void AwakeAndEnable(MonoBehaviour mb) {
			if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
			if (!mb.destroyed && mb.m_Enabled && !mb.m_Running && mb.m_GO.activeInHierarchy) { mb.m_Running = true; Call(mb, "OnEnable"); }
		}
		internal static void Activate(GameObject go) {
			if (go.destroyed || go.m_Pending || go.m_Asset) return;
			foreach (Component c in go.m_Components.ToArray()) {
				if (!go.activeInHierarchy) return;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) AwakeAndEnable(mb);
			}
			foreach (Transform t in go.m_Transform.m_Children.ToArray())
				if (go.activeInHierarchy && t.m_GO.m_ActiveSelf) Activate(t.m_GO);
		}
		internal static void Deactivate(GameObject go) {
			foreach (Component c in go.m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				StopCoroutines(mb, null);
				if (mb.m_Running) { mb.m_Running = false; Call(mb, "OnDisable"); }
			}
			foreach (Transform t in go.m_Transform.m_Children.ToArray()) if (t.m_GO.m_ActiveSelf) Deactivate(t.m_GO);
		}
		internal static void ProcessPending(int mark) {
			List<GameObject> list = pendingAwake.GetRange(mark, pendingAwake.Count - mark);
			pendingAwake.RemoveRange(mark, list.Count);
			foreach (GameObject g in list) { g.m_Pending = false; foreach (Component c in g.m_Components) if (c is MonoBehaviour) Object.Fill(c, 0); }
			foreach (GameObject g in list) {
				if (g.destroyed) continue;
				foreach (Component c in g.m_Components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed && g.activeInHierarchy) AwakeAndEnable(mb);
				}
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name) {
			if (routine == null) return null;
			if (mb.destroyed || !mb.m_GO.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = mb, m_Name = name };
			c.m_Stack.Push(routine);
			c.Advance();
			if (!c.m_Done) coroutines.Add(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which) {
			foreach (Coroutine c in coroutines) if ((object)c.m_Owner == mb && (which == null || which(c))) c.m_Done = true;
		}

		// ---- destruction ----
		internal static void DestroyNow(Object o) {
			if ((object)o == null || o.destroyed) return;
			GameObject g = o as GameObject;
			Component comp = o as Component;
			if (g != null) {
				if (g.m_Asset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
				if (!g.m_Pending && g.activeInHierarchy) Deactivate(g);
				Kill(g);
				Transform p = g.m_Transform.m_Parent;
				if (p != null) p.m_Children.Remove(g.m_Transform);
			} else if (comp != null) {
				if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null) {
					StopCoroutines(mb, null);
					if (mb.m_Running) { mb.m_Running = false; Call(mb, "OnDisable"); }
					if (mb.m_Awoken) Call(mb, "OnDestroy");
				}
				comp.destroyed = true;
				comp.m_GO.m_Components.Remove(comp);
			} else o.destroyed = true;
		}
		static void Kill(GameObject g) {
			foreach (Component c in g.m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed) { StopCoroutines(mb, null); if (mb.m_Awoken) Call(mb, "OnDestroy"); }
			}
			foreach (Transform t in g.m_Transform.m_Children.ToArray()) Kill(t.m_GO);
			foreach (Component c in g.m_Components) c.destroyed = true;
			g.destroyed = true;
		}
		static void ProcessDestroys() {
			for (int round = 0; round < 100; round++) {
				List<Object> due = new List<Object>();
				pendingDestroy.RemoveAll(p => { bool d = p.Value <= time + 1e-6; if (d) due.Add(p.Key); return d; });
				if (due.Count == 0) return;
				foreach (Object o in due) DestroyNow(o);
			}
		}
		static void Compact() {
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.m_Done);
		}

		// ---- scenes and the frame ----
		internal static List<GameObject> Hierarchy() {
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject g in objects) if (!g.destroyed && g.m_Transform.m_Parent == null) Add(g, l);
			return l;
		}
		static void Add(GameObject g, List<GameObject> l) { l.Add(g); foreach (Transform t in g.m_Transform.m_Children) if (!t.destroyed) Add(t.m_GO, l); }
		internal static GameObject FindActive(string name) {
			if (name == null) return null;
			if (name.IndexOf('/') < 0) {
				foreach (GameObject g in Hierarchy()) if (g.name == name && g.activeInHierarchy) return g;
				return null;
			}
			string p = name.TrimStart('/');
			int i = p.IndexOf('/');
			string first = i < 0 ? p : p.Substring(0, i), rest = i < 0 ? "" : p.Substring(i + 1);
			foreach (GameObject g in objects) {
				if (g.destroyed || g.m_Transform.m_Parent != null || g.name != first) continue;
				Transform t = rest.Length == 0 ? g.m_Transform : g.m_Transform.Find(rest);
				if (t != null && t.m_GO.activeInHierarchy) return t.m_GO;
			}
			return null;
		}
		internal static void LoadScene(string name) {
			Action build;
			if (name == null || !scenes.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.m_Transform.m_Parent == null && !g.m_Kept) DestroyNow(g);
			pendingDestroy.RemoveAll(p => p.Key.destroyed);
			Compact();
			loadedLevel = name;
			levelTime = time;
			int mark = pendingAwake.Count;
			deferDepth++;
			try { build(); }
			catch (Exception e) { LogException(e); }
			finally { deferDepth--; }
			if (deferDepth == 0) ProcessPending(mark);
		}
		internal static void Step() {
			frameCount++;
			realtime += FrameTime;
			deltaTime = FrameTime * timeScale;
			time += deltaTime;
			Input.BeginFrame();
			for (int i = 0; i < behaviours.Count; i++) {
				MonoBehaviour mb = behaviours[i];
				if (mb.m_Started || !mb.m_Running || mb.destroyed) continue;
				mb.m_Started = true;
				IEnumerator r = Call(mb, "Start") as IEnumerator;
				if (r != null && !mb.destroyed) StartCoroutine(mb, r, "Start");
			}
			Phase("Update");
			Coroutine[] cs = coroutines.ToArray();
			foreach (Coroutine c in cs) {
				if (c.m_Done || c.m_Frame >= frameCount || !c.Ready()) continue;
				if (c.m_Owner.destroyed || !c.m_Owner.m_GO.activeInHierarchy) { c.m_Done = true; continue; }
				c.Advance();
			}
			coroutines.RemoveAll(c => c.m_Done);
			Phase("LateUpdate");
			// OnGUI gets one call per frame here, whereas Unity calls it at least twice a frame,
			// for layout and repaint, and once more for each input event.
			Phase("OnGUI");
			// Physics is stepped once per frame here, after LateUpdate and OnGUI, with the frame's
			// scaled delta. Unity runs its fixed-timestep physics before Update, possibly several
			// times or not at all in one frame.
			Physics.StepFrame(deltaTime);
			ProcessDestroys();
			Compact();
			if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; LoadScene(l); }
		}
		static void Phase(string message) {
			int n = behaviours.Count;
			for (int i = 0; i < n; i++) {
				MonoBehaviour mb = behaviours[i];
				if (mb.m_Running && mb.m_Started && !mb.destroyed) Call(mb, message);
			}
		}
	}

	public static class EngineHost {
		static string prefsPath, resourcesPath;
		public static string PlayerPrefsPath {
			get { return prefsPath ?? (prefsPath = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? System.IO.Path.GetFullPath("PlayerPrefs.txt")); }
			set { prefsPath = value; PlayerPrefs.Reload(); }
		}
		public static string ResourcesPath {
			get {
				if (resourcesPath != null) return resourcesPath;
				return resourcesPath = Environment.GetEnvironmentVariable("UNITY_RESOURCES") ?? System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
			}
			set { resourcesPath = value; }
		}
		public static Vector3 Acceleration;
		// exceptions thrown by game code called from the engine (logged, as Unity does, and kept here for tests)
		public static List<Exception> Exceptions = new List<Exception>();
		// set by Application.Quit
		public static bool QuitRequested;

		public static void RegisterScene(string name, Action build) { if (!Engine.scenes.ContainsKey(name)) Engine.sceneOrder.Add(name); Engine.scenes[name] = build; }
		public static void RegisterResource(string path, Object asset) { Engine.resources[path] = asset; }
		public static GameObject Prefab(string path, Action<GameObject> build) {
			Engine.buildingAsset++;
			GameObject g;
			try {
				g = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
				if (build != null) build(g);
			} finally { Engine.buildingAsset--; }
			foreach (Component c in g.GetComponentsInChildren(typeof(MonoBehaviour), true)) Object.Fill(c, 0);
			Engine.resources[path] = g;
			return g;
		}
		public static void LoadScene(string name) { Engine.LoadScene(name); }
		public static void Step() { Engine.Step(); }
		public static void Step(int frames) { for (int i = 0; i < frames; i++) Engine.Step(); }
		public static void Wait(float seconds) {
			double end = Engine.time + seconds;
			int guard = (int)(seconds / Engine.FrameTime * 40) + 2;
			while (Engine.time < end - 1e-6 && guard-- > 0 && !QuitRequested) Engine.Step();
		}
		public static void PressKey(KeyCode key) { Input.queuedKeys.Add(key); }
		// characters for Input.inputString during the next frame
		public static void TypeText(string text) { Input.queuedText += text; }
		public static void SetMouse(Vector3 screenPosition, bool buttonDown) { Input.mouse = screenPosition; Input.mouseWanted = buttonDown; }
		public static void Reset() {
			foreach (GameObject g in Engine.objects) { g.destroyed = true; foreach (Component c in g.m_Components) c.destroyed = true; }
			foreach (Object o in Engine.resources.Values) {
				GameObject g = o as GameObject;
				if (g != null) foreach (Component c in g.GetComponentsInChildren(typeof(Component), true)) { c.destroyed = true; c.m_GO.destroyed = true; }
				else if ((object)o != null) o.destroyed = true;
			}
			Engine.objects.Clear(); Engine.behaviours.Clear(); Engine.coroutines.Clear(); Engine.pendingAwake.Clear(); Engine.pendingDestroy.Clear();
			Engine.scenes.Clear(); Engine.sceneOrder.Clear(); Engine.resources.Clear(); Resources.texts.Clear();
			Engine.deferDepth = Engine.buildingAsset = Engine.frameCount = 0;
			Engine.time = Engine.realtime = Engine.levelTime = 0; Engine.deltaTime = 0; Engine.timeScale = 1;
			Engine.pendingLevel = null; Engine.loadedLevel = "";
			Acceleration = Vector3.zero; Input.Reset(); PlayerPrefs.Clear(); Random.seed = 1; Screen.width = 1280; Screen.height = 720;
			Exceptions.Clear(); QuitRequested = false;
		}
		public static List<TextMesh> ActiveTextMeshes() {
			List<TextMesh> l = new List<TextMesh>();
			foreach (GameObject g in Engine.Hierarchy())
				if (g.activeInHierarchy) foreach (Component c in g.m_Components) if (c is TextMesh && !c.destroyed) l.Add((TextMesh)c);
			return l;
		}
		public static string PathOf(Transform t) {
			string s = t.name;
			for (Transform p = t.parent; p != null; p = p.parent) s = p.name + "/" + s;
			return s;
		}
		public static GameObject FindByPath(string path) { return Engine.FindActive(path); }
	}
}

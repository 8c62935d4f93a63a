// Stand-in for the Unity engine (UnityEngine): renderers, materials, meshes, text, particles, cameras, lights and GUI; they keep their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum LightType { Spot, Directional, Point, Area }
	public enum LightShadows { None, Hard, Soft }
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum ParticleSystemSimulationSpace { Local, World }

	public class Shader : Object {
		static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		internal static Dictionary<string, object> globals = new Dictionary<string, object>();
		public int maximumLOD;
		public bool isSupported { get { return true; } }
		public static Shader Find(string name) { Shader s; if (!shaders.TryGetValue(name, out s)) { s = new Shader(); s.name = name; shaders[name] = s; } return s; }
		public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
		public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
		public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
		public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
		public static void SetGlobalMatrix(string name, Matrix4x4 value) { globals[name] = value; }
		public static int PropertyToID(string name) { return name.GetHashCode(); }
	}

	public class Material : Object {
		public Shader shader;
		public int renderQueue = -1;
		Dictionary<string, object> m_Props = new Dictionary<string, object>();
		object m_Self, m_Owner;
		// a copy made by Instantiate (MemberwiseClone) gets its own properties and no owner
		void Own() { if (!ReferenceEquals(m_Self, this)) { if (m_Self != null) { m_Props = new Dictionary<string, object>(m_Props); m_Owner = null; } m_Self = this; } }
		internal Dictionary<string, object> props { get { Own(); return m_Props; } set { Own(); m_Props = value; } }
		internal object owner { get { Own(); return m_Owner; } set { Own(); m_Owner = value; } }   // the renderer whose per-object copy this is
		public Material(Shader shader) { m_Self = this; this.shader = shader; name = ""; }
		public Material(Material source) { m_Self = this; shader = source.shader; renderQueue = source.renderQueue; props = new Dictionary<string, object>(source.props); name = source.name; }
		public Material(string contents) { m_Self = this; shader = Shader.Find("Diffuse"); name = ""; }
		internal Material() { m_Self = this; shader = Shader.Find("Diffuse"); name = "Default-Diffuse"; }
		T Get<T>(string key, T def) { object o; return props.TryGetValue(key, out o) && o is T ? (T)o : def; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public bool HasProperty(string name) { return props.ContainsKey(name) || props.ContainsKey(name + "@offset") || props.ContainsKey(name + "@scale"); }
		public void SetColor(string name, Color value) { props[name] = value; }
		public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : new Color(0, 0, 0, 0)); }
		public void SetFloat(string name, float value) { props[name] = value; }
		public float GetFloat(string name) { object o; return props.TryGetValue(name, out o) ? (o is int i ? i : o is float f ? f : 0) : 0; }
		public void SetInt(string name, int value) { props[name] = (float)value; }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetVector(string name, Vector4 value) { props[name] = value; }
		public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 value) { props[name + "@offset"] = value; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "@offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 value) { props[name + "@scale"] = value; }
		public Vector2 GetTextureScale(string name) { return Get(name + "@scale", Vector2.one); }
		public void CopyPropertiesFromMaterial(Material m) { props = new Dictionary<string, object>(m.props); }
	}

	public class Texture : Object {
		public int width, height, anisoLevel = 1;
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode;
		public float mipMapBias;
	}

	public class Texture2D : Texture {
		Color[] pixels; public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; pixels = new Color[Math.Max(0, width * height)]; name = ""; }
		public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); for (int i = 0; i < 16; i++) t.pixels[i] = Color.white; return t; } }
		public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); for (int i = 0; i < 16; i++) t.pixels[i] = Color.black; return t; } }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public Color GetPixel(int x, int y) { x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1); return pixels.Length > 0 ? pixels[y * width + x] : new Color(); }
		public void SetPixels(Color[] c) { Array.Copy(c, pixels, Math.Min(c.Length, pixels.Length)); }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
		public bool LoadImage(byte[] data) { return false; }
	}

	public class Cubemap : Texture {
		public TextureFormat format;
		public Cubemap(int size, TextureFormat format, bool mipChain) { width = height = size; this.format = format; name = ""; }
		public void Apply() { }
	}

	public class RenderTexture : Texture {
		bool created; public int depth; public bool isPowerOfTwo, useMipMap;
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; name = ""; }
		public bool Create() { created = true; return true; }
		public bool IsCreated() { return created; }
		public void Release() { created = false; }
	}

	public class Mesh : Object {
		Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0], m_Uv2 = new Vector2[0];
		Vector4[] m_Tangents = new Vector4[0];
		Color[] m_Colors = new Color[0];
		List<int[]> m_Sub = new List<int[]> { new int[0] };
		Bounds m_Bounds;
		object m_Self, m_Owner;
		internal object owner {   // the mesh filter whose per-object copy this is (none for a copy made by Instantiate)
			get { if (!ReferenceEquals(m_Self, this)) { m_Owner = null; m_Self = this; } return m_Owner; }
			set { m_Self = this; m_Owner = value; }
		}
		public Mesh() { name = ""; }
		internal Mesh Copy() {
			Mesh m = new Mesh(); m.name = name + " Instance";
			m.m_Vertices = (Vector3[])m_Vertices.Clone(); m.m_Normals = (Vector3[])m_Normals.Clone(); m.m_Uv = (Vector2[])m_Uv.Clone(); m.m_Uv2 = (Vector2[])m_Uv2.Clone();
			m.m_Tangents = (Vector4[])m_Tangents.Clone(); m.m_Colors = (Color[])m_Colors.Clone(); m.m_Bounds = m_Bounds;
			m.m_Sub = new List<int[]>(); foreach (int[] t in m_Sub) m.m_Sub.Add((int[])t.Clone()); return m;
		}
		static T[] Arr<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }
		public Vector3[] vertices { get { return Arr(m_Vertices); } set { m_Vertices = Arr(value); RecalculateBounds(); } }
		public Vector3[] normals { get { return Arr(m_Normals); } set { m_Normals = Arr(value); } }
		public Vector4[] tangents { get { return Arr(m_Tangents); } set { m_Tangents = Arr(value); } }
		public Vector2[] uv { get { return Arr(m_Uv); } set { m_Uv = Arr(value); } }
		public Vector2[] uv2 { get { return Arr(m_Uv2); } set { m_Uv2 = Arr(value); } }
		public Vector2[] uv1 { get { return uv2; } set { uv2 = value; } }
		public Color[] colors { get { return Arr(m_Colors); } set { m_Colors = Arr(value); } }
		public int[] triangles {
			get { List<int> l = new List<int>(); foreach (int[] t in m_Sub) l.AddRange(t); return l.ToArray(); }
			set { m_Sub = new List<int[]> { Arr(value) }; RecalculateBounds(); }
		}
		public int vertexCount { get { return m_Vertices.Length; } }
		public int subMeshCount { get { return m_Sub.Count; } set { m_Sub = new List<int[]>(m_Sub); while (m_Sub.Count < value) m_Sub.Add(new int[0]); if (value >= 0 && value < m_Sub.Count) m_Sub.RemoveRange(value, m_Sub.Count - value); } }
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }
		public int[] GetTriangles(int submesh) { return Arr(m_Sub[submesh]); }
		public void SetTriangles(int[] triangles, int submesh) { m_Sub = new List<int[]>(m_Sub); subMeshCount = Math.Max(subMeshCount, submesh + 1); m_Sub[submesh] = Arr(triangles); RecalculateBounds(); }
		public int[] GetIndices(int submesh) { return GetTriangles(submesh); }
		public void Clear() { Clear(true); }
		public void Clear(bool keepVertexLayout) {
			m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0]; m_Uv2 = new Vector2[0]; m_Tangents = new Vector4[0]; m_Colors = new Color[0];
			m_Sub = new List<int[]> { new int[0] }; m_Bounds = new Bounds();
		}
		public void RecalculateBounds() {
			if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
			Vector3 a = m_Vertices[0], b = a; foreach (Vector3 v in m_Vertices) { a = Vector3.Min(a, v); b = Vector3.Max(b, v); }
			Bounds r = new Bounds(); r.SetMinMax(a, b); m_Bounds = r;
		}
		// area-weighted normals of the triangles around each vertex
		public void RecalculateNormals() {
			Vector3[] n = new Vector3[m_Vertices.Length];
			foreach (int[] t in m_Sub) for (int i = 0; i + 2 < t.Length; i += 3) {
				int a = t[i], b = t[i + 1], c = t[i + 2];
				if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
				Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
				n[a] += f; n[b] += f; n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_Normals = n;
		}
		public void Optimize() { }
		public void MarkDynamic() { }
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		// a per-object copy of the shared mesh on first read, as in Unity
		public Mesh mesh {
			get {
				if (sharedMesh == null) { sharedMesh = new Mesh(); sharedMesh.owner = this; }
				else if (!ReferenceEquals(sharedMesh.owner, this)) { sharedMesh = sharedMesh.Copy(); sharedMesh.owner = this; }
				return sharedMesh;
			}
			set { sharedMesh = value; if (value != null && value.owner == null) value.owner = this; }
		}
	}

	public class Renderer : Component {
		bool m_Enabled = true;
		Material[] m_Materials = new Material[0];
		public bool castShadows = true, receiveShadows = true, useLightProbes;
		public int lightmapIndex = -1, sortingOrder;
		public string sortingLayerName = "";
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial {
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { Set(0, value); }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); } }
		// writes a new array: a clone made by copying fields may share the old one
		void Set(int i, Material m) { Material[] a = new Material[Math.Max(m_Materials.Length, i + 1)]; Array.Copy(m_Materials, a, m_Materials.Length); a[i] = m; m_Materials = a; }
		Material Own(int i) {
			Material m = i < m_Materials.Length ? m_Materials[i] : null;
			if (m != null && ReferenceEquals(m.owner, this)) return m;
			m = m == null ? new Material() : new Material(m) { name = m.name + " (Instance)" };
			m.owner = this; Set(i, m); return m;
		}
		// a per-object copy of the shared material on first read, as in Unity
		public Material material {
			get { return Own(0); }
			set { sharedMaterial = value; }
		}
		public Material[] materials {
			get { Material[] r = new Material[m_Materials.Length]; for (int i = 0; i < r.Length; i++) r[i] = Own(i); return r; }
			set { sharedMaterials = value; }
		}
		// world bounds: of the text of a TextMesh, else of the mesh of a MeshFilter, else an empty box at the position
		public Bounds bounds {
			get {
				TextMesh tm = GetComponent<TextMesh>();
				if (tm != null) return tm.LocalBounds().Transformed(transform);
				MeshFilter mf = GetComponent<MeshFilter>();
				if (mf != null && mf.sharedMesh != null) return mf.sharedMesh.bounds.Transformed(transform);
				return new Bounds(transform.position, Vector3.zero);
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; public Transform[] bones; }

	internal static class BoundsExt {
		// the world axis-aligned box around a local box carried by a transform
		public static Bounds Transformed(this Bounds b, Transform t) {
			Vector3 s = Vector3.one; for (Transform p = t; p != null; p = p.parent) s = Vector3.Scale(s, p.localScale);
			Quaternion q = t.rotation; Vector3 c = t.position + q * Vector3.Scale(b.center, s), e = Vector3.Scale(b.extents, s), w = Vector3.zero;
			for (int i = 0; i < 3; i++) { Vector3 a = Vector3.zero; a[i] = e[i]; a = q * a; w += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z)); }
			return new Bounds(c, w * 2);
		}
	}

	public class Font : Object {
		public Material material; public bool dynamic = true; public string[] fontNames = new string[0];
		public Font() { name = ""; }
		public Font(string name) { this.name = name; }
		public bool HasCharacter(char c) { return true; }
	}

	public class TextMesh : Component {
		string m_Text = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public float characterSize = 1, lineSpacing = 1, tabSize = 4, offsetZ;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public TextAlignment alignment = TextAlignment.Left;
		public Color color = Color.white;
		public bool richText = true;
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		// a line is 0.1 * characterSize high (scaled by fontSize / 10 when set) and each character as wide
		internal Bounds LocalBounds() {
			string[] lines = m_Text.Replace("\r", "").Split('\n'); int len = 0;
			foreach (string l in lines) len = Math.Max(len, Visible(l));
			if (len == 0) return new Bounds();
			float u = 0.1f * characterSize * (fontSize > 0 ? fontSize / 10f : 1), w = u * len, h = u * lineSpacing * lines.Length;
			int a = (int)anchor; float x = a % 3 == 0 ? w / 2 : a % 3 == 1 ? 0 : -w / 2, y = a / 3 == 0 ? -h / 2 : a / 3 == 1 ? 0 : h / 2;
			return new Bounds(new Vector3(x, y, offsetZ), new Vector3(w, h, 0));
		}
		int Visible(string l) {
			if (!richText) return l.Length;
			int n = 0; bool tag = false;
			for (int i = 0; i < l.Length; i++) { char c = l[i]; if (c == '<' && l.IndexOf('>', i) > 0) tag = true; else if (tag && c == '>') tag = false; else if (!tag) n++; }
			return n;
		}
	}

	public class ParticleSystem : Component {
		bool m_Started, m_Playing, m_Paused; int m_Count;
		public float emissionRate = 10, startSpeed = 5, startRotation, startSize = 1, startLifetime = 5, startDelay, duration = 5, time, gravityModifier, playbackSpeed = 1;
		public Color startColor = Color.white;
		public bool loop = true, enableEmission = true, playOnAwake = true;
		public int maxParticles = 1000;
		public ParticleSystemSimulationSpace simulationSpace;
		public bool isPlaying { get { return m_Started ? m_Playing : playOnAwake; } }
		public bool isStopped { get { return !isPlaying && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }
		public int particleCount { get { return m_Count; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { m_Started = m_Playing = true; m_Paused = false; Children(withChildren, p => p.Play(false)); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { m_Started = true; m_Playing = m_Paused = false; Children(withChildren, p => p.Stop(false)); }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { m_Started = true; m_Playing = false; m_Paused = true; Children(withChildren, p => p.Pause(false)); }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { m_Count = 0; Children(withChildren, p => p.Clear(false)); }
		public void Emit(int count) { m_Count = Math.Min(maxParticles, m_Count + Math.Max(0, count)); }
		public void Simulate(float t) { time += t; }
		public bool IsAlive() { return isPlaying || m_Count > 0; }
		void Children(bool with, Action<ParticleSystem> f) {
			if (!with) return;
			foreach (Component c in GetComponentsInChildren(typeof(ParticleSystem))) if (!ReferenceEquals(c, this)) f((ParticleSystem)c);
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5, depth;
		public bool orthographic, hdr, useOcclusionCulling = true;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		Rect m_Rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		float m_Aspect = -1;
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public Rect pixelRect {
			get { float w = Screen.width, h = Screen.height; return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h); }
			set { float w = Math.Max(1, Screen.width), h = Math.Max(1, Screen.height); m_Rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h); }
		}
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect {
			get { if (m_Aspect > 0) return m_Aspect; Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1; }
			set { m_Aspect = value; }
		}
		public void ResetAspect() { m_Aspect = -1; }
		public static Camera main {
			get {
				Camera any = null;
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera))) {
					Camera c = o as Camera; if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
					if (c.gameObject.tag == "MainCamera") return c;
					if (any == null) any = c;
				}
				return any;
			}
		}
		public static Camera current { get { return main; } }
		public static Camera[] allCameras {
			get { List<Camera> l = new List<Camera>(); foreach (Object o in Object.FindObjectsOfType(typeof(Camera))) { Camera c = o as Camera; if (c != null && c.enabled && c.gameObject.activeInHierarchy) l.Add(c); } return l.ToArray(); }
		}
		public bool RenderToCubemap(Cubemap cubemap) { return cubemap != null; }
		public bool RenderToCubemap(Cubemap cubemap, int faceMask) { return cubemap != null; }
		public void Render() { }
		// half extents of the view at distance 1 (perspective) or of the view box (orthographic)
		Vector2 Half() { float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); return new Vector2(h * aspect, h); }
		Vector3 ViewportToLocal(Vector3 v) {
			Vector2 h = Half(); float x = (v.x * 2 - 1) * h.x, y = (v.y * 2 - 1) * h.y;
			return orthographic ? new Vector3(x, y, v.z) : new Vector3(x * v.z, y * v.z, v.z);
		}
		Vector3 LocalToViewport(Vector3 l) {
			Vector2 h = Half(); float d = orthographic || l.z == 0 ? 1 : l.z;
			return new Vector3((l.x / d / h.x + 1) / 2, (l.y / d / h.y + 1) / 2, l.z);
		}
		Vector3 ScreenToViewport3(Vector3 p) { Rect r = pixelRect; return new Vector3(r.width != 0 ? (p.x - r.x) / r.width : 0, r.height != 0 ? (p.y - r.y) / r.height : 0, p.z); }
		Vector3 ViewportToScreen3(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 WorldToViewportPoint(Vector3 p) { return LocalToViewport(Quaternion.Inverse(transform.rotation) * (p - transform.position)); }
		public Vector3 ViewportToWorldPoint(Vector3 v) { return transform.position + transform.rotation * ViewportToLocal(v); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreen3(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewport3(p)); }
		public Vector3 ScreenToViewportPoint(Vector3 p) { return ScreenToViewport3(p); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { return ViewportToScreen3(v); }
		public Ray ViewportPointToRay(Vector3 v) {
			Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 d = orthographic ? transform.forward : o - transform.position;
			return new Ray(o, d);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewport3(p)); }
	}

	public class Light : Behaviour {
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1, range = 10, spotAngle = 30, shadowStrength = 1, shadowBias = 0.05f;
		public LightShadows shadows;
		public int cullingMask = -1;
		public Texture cookie;
	}

	public static class RenderSettings {
		public static bool fog;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1), ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static float fogDensity = 0.01f, fogStartDistance, fogEndDistance = 300, haloStrength = 0.5f, flareStrength = 1;
		public static Material skybox;
	}

	public static class QualitySettings {
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 3;
		public static int pixelLightCount = 2, antiAliasing, vSyncCount = 1, masterTextureLimit, maximumLODLevel;
		public static float shadowDistance = 40, lodBias = 1;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { SetQualityLevel(index); }
	}

	public static class Gizmos {
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}

	public static class GUI {
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static int depth;
		public static bool enabled = true;
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
	}
}

// Stand-in for the Unity engine (UnityEngine): renderers, materials, meshes, text, particles, cameras, lights and GUI; they keep their values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Rendering types keep whatever values scripts set and read them back; Renderer and MeshFilter
	/// hand out per-object copies of materials and meshes through an owner field, Renderer.bounds
	/// combines a TextMesh or mesh box with the transform through BoundsExt, and Camera maps points
	/// between world, viewport and screen from its transform, field of view and the Screen size.
	/// </summary>
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

	public class Shader : Object {
		static Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		internal static Dictionary<string, object> globals = new Dictionary<string, object>();
		/// <summary>
		/// Any name gives a shader here, made and cached on first use, so Find never returns null,
		/// unlike Unity, which gives null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { Shader s; if (!shaders.TryGetValue(name, out s)) { s = new Shader(); s.name = name; shaders[name] = s; } return s; }
		public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
		public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
		public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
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
		internal Material() { m_Self = this; shader = Shader.Find("Diffuse"); name = "Default-Diffuse"; }
		T Get<T>(string key, T def) { object o; return props.TryGetValue(key, out o) && o is T ? (T)o : def; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public void SetColor(string name, Color value) { props[name] = value; }
		public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : new Color(0, 0, 0, 0)); }
		public void SetFloat(string name, float value) { props[name] = value; }
		public void SetInt(string name, int value) { props[name] = (float)value; }
		public void SetTexture(string name, Texture value) { props[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { props[name + "@offset"] = value; }
		public void SetTextureScale(string name, Vector2 value) { props[name + "@scale"] = value; }
		public Vector2 GetTextureScale(string name) { return Get(name + "@scale", Vector2.one); }
	}

	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		Color[] pixels; public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The mipmap argument is ignored and no mip levels are kept, unlike Unity, where it
		/// decides whether the texture has a mip chain.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; pixels = new Color[Math.Max(0, width * height)]; name = ""; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public void Apply() { }
	}

	public class Cubemap : Texture {
		public TextureFormat format;
		public Cubemap(int size, TextureFormat format, bool mipChain) { width = height = size; this.format = format; name = ""; }
	}

	public class RenderTexture : Texture {
		bool created; public int depth;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; name = ""; }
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
		public Vector2[] uv { get { return Arr(m_Uv); } set { m_Uv = Arr(value); } }
		public int[] triangles {
			get { List<int> l = new List<int>(); foreach (int[] t in m_Sub) l.AddRange(t); return l.ToArray(); }
			set { m_Sub = new List<int[]> { Arr(value) }; RecalculateBounds(); }
		}
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }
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
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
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
		public Font() { name = ""; }
	}

	public class TextMesh : Component {
		string m_Text = "";
		public Font font;
		public int fontSize;
		public float characterSize = 1, lineSpacing = 1, offsetZ;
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
			// The width comes from the character count alone and the font field is never read,
			// unlike Unity, whose text bounds follow the glyphs of the font.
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
		public float emissionRate = 10, startSpeed = 5, startRotation;
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5;
		public bool orthographic;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		Rect m_Rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		float m_Aspect = -1;
		public Rect rect { get { return m_Rect; } set { m_Rect = value; } }
		public Rect pixelRect {
			// This is always measured against Screen, even when targetTexture is set, unlike
			// Unity, which then uses the size of the target texture.
			get { float w = Screen.width, h = Screen.height; return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h); }
			set { float w = Math.Max(1, Screen.width), h = Math.Max(1, Screen.height); m_Rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h); }
		}
		public float aspect {
			get { if (m_Aspect > 0) return m_Aspect; Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1; }
			set { m_Aspect = value; }
		}
		/// <summary>
		/// With no enabled, active camera tagged MainCamera, this falls back to the first enabled,
		/// active camera found, unlike Unity, which then gives null.
		/// </summary>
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
		/// <summary>
		/// This renders nothing and ignores faceMask, returning true for any non-null cubemap,
		/// whereas Unity renders the scene into the chosen faces.
		/// </summary>
		public bool RenderToCubemap(Cubemap cubemap, int faceMask) { return cubemap != null; }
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
		public Ray ViewportPointToRay(Vector3 v) {
			Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 d = orthographic ? transform.forward : o - transform.position;
			return new Ray(o, d);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewport3(p)); }
	}

	public class Light : Behaviour {
		public Color color = Color.white;
	}

	public static class RenderSettings {
		public static bool fog;
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
	}

	public static class Gizmos {
		public static Color color = Color.white;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class GUI {
		public static void DrawTexture(Rect position, Texture image) { }
	}
}

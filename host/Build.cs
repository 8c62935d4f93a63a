// Small builders for the scene setups: named objects, blank art, and placeholders for inspector fields left empty.
using System;
using System.Reflection;
using UnityEngine;

namespace Host {
	static class B {
		/// <summary>A GameObject under parent (null: a root) with the given components, added in order.</summary>
		public static GameObject Go(string name, Transform parent, params Type[] comps) {
			var go = new GameObject(name);
			if (parent) {
				go.transform.parent = parent;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
			}
			foreach (Type t in comps) go.AddComponent(t);
			return go;
		}

		public static GameObject Go(string name, GameObject parent, params Type[] comps) {
			return Go(name, parent ? parent.transform : null, comps);
		}

		public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

		public static Material Mat() { return new Material(Shader.Find("Diffuse")); }

		/// <summary>Blank art: an empty mesh and a plain material.</summary>
		public static GameObject Quad(string name, GameObject parent) {
			var go = Go(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
			go.GetComponent<MeshFilter>().mesh = new Mesh();
			go.GetComponent<MeshRenderer>().material = Mat();
			return go;
		}

		/// <summary>A quad that takes clicks (a MUI button or a map icon).</summary>
		public static GameObject Button(string name, GameObject parent, params Type[] comps) {
			var go = Quad(name, parent);
			go.AddComponent<BoxCollider>();
			foreach (Type t in comps) go.AddComponent(t);
			return go;
		}

		/// <summary>Wires a MUI button: a click sends function (with param) to target.</summary>
		public static GameObject Target(GameObject button, GameObject target, string function, object param = null) {
			var b = button.GetComponent<MUI_Button>() ?? button.AddComponent<MUI_Button>();
			b.target = target;
			b.function = function;
			if (param != null) b.MUI_SetParam(param);
			return button;
		}

		/// <summary>A button's caption (placeholder art: the screen shows names where the game has icons).</summary>
		public static GameObject Label(GameObject button, string caption) {
			Text("Text", button, caption);
			return button;
		}

		public static TextMesh Text(string name, GameObject parent, string text = "") {
			var go = Go(name, parent, typeof(MeshRenderer), typeof(TextMesh), typeof(MUI_setup_TextArea));
			var tm = go.GetComponent<TextMesh>();
			tm.text = text;
			return tm;
		}

		public static GameObject Tagged(string name, GameObject parent, string tag, Vector3 pos) {
			var go = Go(name, parent);
			go.tag = tag;
			go.transform.localPosition = pos;
			return go;
		}

		/// <summary>
		/// Gives every public object field of c that is still empty a blank placeholder: a child object named after the field
		/// (GameObject, Transform, Renderer, TextMesh, Light, Camera, AudioSource), a plain Material or empty Mesh, arrays of
		/// n of these, arrays of n new items for plain serializable classes, and empty arrays of anything else.
		/// </summary>
		public static T Fill<T>(T c, int n = 8) where T : Component {
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (f.GetValue(c) != null && !(f.GetValue(c) is UnityEngine.Object o && !o)) continue;
				Type t = f.FieldType;
				if (t.IsArray) {
					Type e = t.GetElementType();
					var arr = Array.CreateInstance(e, Make(e, c, "x", true) != null ? n : 0);
					for (int i = 0; i < arr.Length; i++) arr.SetValue(Make(e, c, f.Name + i, false), i);
					f.SetValue(c, arr);
				} else {
					object v = Make(t, c, f.Name, false);
					if (v != null) f.SetValue(c, v);
				}
			}
			return c;
		}

		static object Make(Type t, Component owner, string name, bool probe) {
			if (t == typeof(Material)) return probe ? "" : Mat();
			if (t == typeof(Mesh)) return probe ? "" : new Mesh();
			if (t == typeof(GameObject) || t == typeof(Transform) || t == typeof(Renderer) || t == typeof(MeshRenderer)
				|| t == typeof(TextMesh) || t == typeof(Light) || t == typeof(Camera) || t == typeof(AudioSource)) {
				if (probe) return "";
				GameObject go = t == typeof(TextMesh) ? Text(name, owner.gameObject).gameObject : Quad(name, owner.gameObject);
				if (t == typeof(GameObject)) return go;
				if (t == typeof(Transform)) return go.transform;
				if (t == typeof(Renderer) || t == typeof(MeshRenderer)) return go.GetComponent<MeshRenderer>();
				return go.GetComponent(t) ?? go.AddComponent(t);
			}
			if (t.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.GetConstructor(Type.EmptyTypes) != null)
				return probe ? "" : Activator.CreateInstance(t);
			return null;
		}
	}
}

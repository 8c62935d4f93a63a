// Stand-in for the Unity engine (UnityEngine): Object with fake null, Instantiate (deep clone of a hierarchy), Destroy and the object searches.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int nextId;
		internal bool destroyed;
		internal int id = ++nextId;
		string m_Name = "";

		public virtual string name {
			get { Component c = this as Component; return c != null && (object)c.m_GO != null ? c.m_GO.name : m_Name; }
			set { Component c = this as Component; if (c != null && (object)c.m_GO != null) c.m_GO.name = value; else m_Name = value; }
		}
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return id; }

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) {
			if (ReferenceEquals(a, b)) return true;
			if (!Alive(a) && !Alive(b)) return true;
			return false;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// ---- Instantiate ----
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, true, position, rotation); }

		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation) {
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null) {
				Object copy = (Object)original.MemberwiseClone();
				copy.id = ++nextId; copy.m_Name = original.name + "(Clone)";
				return copy;
			}
			if (comp != null) go = comp.gameObject;
			bool outer = Engine.deferDepth == 0;
			Engine.deferDepth++;
			int mark = Engine.pendingAwake.Count;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			try {
				root = CopyTree(go, null, map);
				foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
					if (p.Key is Component && !(p.Key is Transform)) { CopyFields(p.Key, p.Value, map, p.Key.GetType().Assembly == typeof(Object).Assembly, 0); Fill(p.Value, 0); }
				root.name = go.name + "(Clone)";
				Transform t = root.transform, s = go.transform;
				t.m_LocalScale = s.m_LocalScale;
				if (placed) { t.m_LocalPosition = position; t.m_LocalRotation = rotation; }
				else { t.m_LocalPosition = s.position; t.m_LocalRotation = s.rotation; }
			} finally { Engine.deferDepth--; }
			if (outer) {
				for (int i = mark; i < Engine.pendingAwake.Count; i++) Engine.pendingAwake[i].m_Pending = false;
				Engine.pendingAwake.RemoveRange(mark, Engine.pendingAwake.Count - mark);
				Engine.Activate(root);
			}
			return comp != null ? (Object)map[comp] : root;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map) {
			GameObject g = new GameObject(src.name);
			g.m_Tag = src.m_Tag; g.layer = src.layer; g.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = g; map[src.transform] = g.transform;
			Transform t = g.transform, s = src.transform;
			t.m_LocalPosition = s.m_LocalPosition; t.m_LocalRotation = s.m_LocalRotation; t.m_LocalScale = s.m_LocalScale;
			if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
			foreach (Component c in src.m_Components.ToArray()) {
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)n).m_Enabled = b.m_Enabled;
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform ch in s.m_Children.ToArray()) if (!ch.destroyed) CopyTree(ch.gameObject, t, map);
			return g;
		}

		static bool IsEngineBase(Type t) { return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object); }

		static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all, int depth) {
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					bool serialized = f.IsPublic ? (f.Attributes & FieldAttributes.NotSerialized) == 0 : f.IsDefined(typeof(SerializeField), false);
					if (!all && (!serialized || f.IsInitOnly)) continue;
					object v = f.GetValue(src);
					bool ok;
					object r = CopyValue(v, f.FieldType, map, all, depth, out ok);
					if (ok) f.SetValue(dst, r);
				}
			}
		}

		// Unity's serialization copy: Objects remapped into the clone, arrays, lists and [Serializable] classes copied, others left at their defaults.
		static object CopyValue(object v, Type ft, Dictionary<object, object> map, bool all, int depth, out bool ok) {
			ok = true;
			if (v == null || v is string || ft.IsPrimitive || ft.IsEnum) return v;
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			if (v.GetType().IsValueType) return v;
			// This stub stops copying at nesting depth 8, leaving deeper values shared or at their
			// defaults (Fill stops at the same depth), while Unity's serializer allows ten levels.
			if (depth > 7) { ok = all; return v; }
			Array a = v as Array;
			if (a != null && a.Rank == 1) {
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { bool k; object e = CopyValue(a.GetValue(i), n.GetType().GetElementType(), map, all, depth + 1, out k); n.SetValue(k ? e : null, i); }
				return n;
			}
			Type vt = v.GetType();
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(vt);
				foreach (object e in (IList)v) { bool k; object c = CopyValue(e, vt.GetGenericArguments()[0], map, all, depth + 1, out k); n.Add(k ? c : null); }
				return n;
			}
			if (vt.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(vt) && !(v is IEnumerable) && vt.GetConstructor(Type.EmptyTypes) != null) {
				object n = Activator.CreateInstance(vt);
				CopyFields(v, n, map, false, depth + 1);
				return n;
			}
			ok = all;
			return v;
		}

		// Unity's deserialization leaves no serialized string, array, list or [Serializable] class field null in a scene or prefab object.
		internal static void Fill(object o, int depth) {
			if (o == null || depth > 7 || o.GetType().Assembly == typeof(Object).Assembly) return;
			for (Type t = o.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || !(f.IsPublic ? (f.Attributes & FieldAttributes.NotSerialized) == 0 : f.IsDefined(typeof(SerializeField), false))) continue;
					Type ft = f.FieldType;
					object v = f.GetValue(o);
					if (v == null) {
						if (ft == typeof(string)) v = "";
						else if (ft.IsArray && ft.GetArrayRank() == 1 && Serial(ft.GetElementType())) v = Array.CreateInstance(ft.GetElementType(), 0);
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Serial(ft.GetGenericArguments()[0])) v = Activator.CreateInstance(ft);
						else if (Custom(ft)) v = Activator.CreateInstance(ft);
						if (v != null) f.SetValue(o, v);
					}
					if (v != null && Custom(v.GetType())) Fill(v, depth + 1);
				}
		}
		static bool Custom(Type t) { return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null; }
		static bool Serial(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Custom(t) || t.IsValueType && t.Assembly == typeof(Object).Assembly; }

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (!Alive(obj)) return;
			Engine.pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Engine.time + t));
		}
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) {
			GameObject g = target is Component ? ((Component)target).gameObject : target as GameObject;
			// For a child object this stub keeps its whole root hierarchy, while Unity only logs a
			// warning and keeps nothing unless the object is a root or a component on one.
			if (g != null) g.transform.root.gameObject.m_Kept = true;
		}

		// ---- Searches (active scene objects) ----
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> r = new List<Object>();
			foreach (GameObject g in Engine.Hierarchy()) {
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) r.Add(g);
				foreach (Component c in g.m_Components) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
			}
			Object[] a = (Object[])Array.CreateInstance(type, r.Count);   // typed, as Unity's: callers cast it to T[]
			r.CopyTo(a);
			return a;
		}
		public static Object FindObjectOfType(Type type) { Object[] a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}
}

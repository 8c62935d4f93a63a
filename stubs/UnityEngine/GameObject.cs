// Stand-in for the Unity engine (UnityEngine): GameObject with its components, activation, tags, messages and the scene searches.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true, m_Kept, m_Asset, m_Pending;
		internal string m_Tag = "Untagged";
		internal Transform m_Transform;
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) {
			base.name = name;
			m_Asset = Engine.buildingAsset > 0;
			m_Transform = new Transform();
			Attach(m_Transform);
			if (!m_Asset) {
				Engine.objects.Add(this);
				if (Engine.deferDepth > 0) { Engine.pendingAwake.Add(this); m_Pending = true; }
			}
			foreach (Type t in components) AddComponent(t);
		}

		internal void Attach(Component c) {
			c.m_GO = this;
			m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !m_Asset) Engine.behaviours.Add(mb);
		}

		public override string name { get { return base.name; } set { base.name = value; } }
		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag here, and null becomes Untagged; Unity rejects a tag
		/// that is not defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy {
			get { for (Transform t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GO.m_ActiveSelf) return false; return !destroyed; }
		}
		public void SetActive(bool value) {
			if (m_ActiveSelf == value || destroyed) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (m_Asset || m_Pending) return;
			if (!was && now) Engine.Activate(this);
			else if (was && !now) Engine.Deactivate(this);
		}

		// ---- components ----
		public Component AddComponent(Type type) {
			foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				RequireComponent r = (RequireComponent)a;
				foreach (Type t in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 }) if (t != null && GetComponent(t) == null) AddComponent(t);
			}
			if (type == typeof(Transform)) return m_Transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !m_Asset && !m_Pending && activeInHierarchy) Engine.AwakeAndEnable(mb);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) {
			foreach (Component c in m_Components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type) {
			foreach (Component c in m_Components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return Collect(type, false, false).ToArray(); }
		public Component GetComponentInChildren(Type type) { List<Component> l = Collect(type, true, false); return l.Count > 0 ? l[0] : null; }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type) { return Collect(type, true, false).ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return Collect(type, true, includeInactive).ToArray(); }
		public T[] GetComponentsInChildren<T>() { return Cast<T>(Collect(typeof(T), true, false)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(Collect(typeof(T), true, includeInactive)); }
		/// <summary>
		/// Inactive objects on the way up are searched too in this stub, while Unity's
		/// GetComponentInParent by default returns only components on active objects.
		/// </summary>
		public Component GetComponentInParent(Type type) {
			for (Transform t = m_Transform; t != null; t = t.m_Parent) { Component c = t.m_GO.GetComponent(type); if (c != null) return c; }
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		static T[] Cast<T>(List<Component> l) { T[] a = new T[l.Count]; for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i]; return a; }
		List<Component> Collect(Type type, bool children, bool includeInactive) {
			List<Component> l = new List<Component>();
			if (!children) { foreach (Component c in m_Components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c); }
			else if (includeInactive || ActiveForSearch()) Walk(this, type, includeInactive, l);
			return l;
		}
		bool ActiveForSearch() { for (Transform t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GO.m_ActiveSelf) return false; return true; }
		static void Walk(GameObject g, Type type, bool inactive, List<Component> l) {
			foreach (Component c in g.m_Components) if (!c.destroyed && type.IsInstanceOfType(c)) l.Add(c);
			foreach (Transform ch in g.m_Transform.m_Children) if (!ch.destroyed && (inactive || ch.m_GO.m_ActiveSelf)) Walk(ch.m_GO, type, inactive, l);
		}

		// ---- Unity 4 shortcut properties ----
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// ---- messages ----
		public void SendMessage(string methodName) { Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.Send(this, methodName, value, true, options, false); }

		// ---- scene searches ----
		public static GameObject Find(string name) { return Engine.FindActive(name); }
		/// <summary>
		/// A tag nobody uses gives an empty array in this stub, whereas Unity throws a
		/// UnityException when the tag is not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject g in Engine.Hierarchy()) if (g.m_Tag == tag && g.activeInHierarchy) l.Add(g);
			return l.ToArray();
		}
	}
}

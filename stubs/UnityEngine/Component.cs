// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (coroutines, messages by name).
using System;
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject m_GO;

		public GameObject gameObject { get { return m_GO; } }
		public Transform transform { get { return (object)m_GO == null ? null : m_GO.m_Transform; } }

		public Component GetComponent(Type type) { return m_GO.GetComponent(type); }
		public T GetComponent<T>() { return m_GO.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return m_GO.GetComponents(type); }
		public T GetComponentInChildren<T>() { return m_GO.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return m_GO.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_GO.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GO.GetComponentsInChildren<T>(); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public void SendMessage(string methodName) { m_GO.SendMessage(methodName); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GO.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component {
		internal bool m_Enabled = true;
		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null || destroyed || m_GO.m_Asset || m_GO.m_Pending || !mb.m_Awoken || !m_GO.activeInHierarchy) return;
				if (value) Engine.AwakeAndEnable(mb);
				else if (mb.m_Running) { mb.m_Running = false; Engine.Call(mb, "OnDisable"); }
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool m_Awoken, m_Started, m_Running;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			IEnumerator e = Engine.Invoke(this, m, value, value != null) as IEnumerator;
			return e == null ? null : Engine.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.m_Name == methodName); }

	}
}

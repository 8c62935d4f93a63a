// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour (coroutines, messages by name).
using System;
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject m_GO;

		public GameObject gameObject { get { return m_GO; } }
		public Transform transform { get { return (object)m_GO == null ? null : m_GO.m_Transform; } }
		public string tag { get { return m_GO.tag; } set { m_GO.tag = value; } }
		public bool CompareTag(string t) { return m_GO.CompareTag(t); }

		public Component GetComponent(Type type) { return m_GO.GetComponent(type); }
		public Component GetComponent(string type) { return m_GO.GetComponent(type); }
		public T GetComponent<T>() { return m_GO.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return m_GO.GetComponents(type); }
		public T[] GetComponents<T>() { return m_GO.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return m_GO.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return m_GO.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return m_GO.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_GO.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GO.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GO.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return m_GO.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return m_GO.GetComponentInParent<T>(); }
		public Component[] GetComponentsInParent(Type type) { return m_GO.GetComponentsInParent(type); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SendMessage(string methodName) { m_GO.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GO.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_GO.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GO.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_GO.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { m_GO.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GO.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GO.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName) { m_GO.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { m_GO.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_GO.SendMessageUpwards(methodName, value, options); }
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
		public bool isActiveAndEnabled { get { return m_Enabled && m_GO.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool m_Awoken, m_Started, m_Running;
		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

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
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.m_Stack.Count > 0 && c.m_Stack.ToArray()[c.m_Stack.Count - 1] == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { Engine.StartCoroutine(this, Engine.InvokeLater(this, methodName, time, -1f), "\u0001" + methodName); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.StartCoroutine(this, Engine.InvokeLater(this, methodName, time, repeatRate), "\u0001" + methodName); }
		public void CancelInvoke() { Engine.StopCoroutines(this, c => c.m_Name != null && c.m_Name.StartsWith("\u0001")); }
		public void CancelInvoke(string methodName) { Engine.StopCoroutines(this, c => c.m_Name == "\u0001" + methodName); }
	}
}

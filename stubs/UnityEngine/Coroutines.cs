// Stand-in for the Unity engine (UnityEngine): coroutines and the yield instructions (null, WaitForSeconds in scaled time, WWW, nested IEnumerators).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	/// <summary>
	/// AsyncOperation has no isDone or progress here, and Coroutine.Ready treats it as an ordinary
	/// value, so a coroutine yielding one resumes on the next frame; Unity waits until the
	/// operation finishes.
	/// </summary>
	public class AsyncOperation : YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour m_Owner;
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal string m_Name;
		internal object m_Wait;
		internal double m_Until;
		internal int m_Frame;
		internal bool m_Done;

		internal bool Ready() {
			if (m_Wait is WaitForSeconds) return Engine.time >= m_Until - 1e-6;
			if (m_Wait is WWW) return ((WWW)m_Wait).isDone;
			if (m_Wait is Coroutine) return ((Coroutine)m_Wait).m_Done;
			return true;
		}

		// runs the routine to its next yield
		internal void Advance() {
			while (!m_Done) {
				if (m_Stack.Count == 0) { m_Done = true; return; }
				IEnumerator e = m_Stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Engine.LogException(ex); m_Done = true; return; }
				if (m_Done) return;
				if (!more) { m_Stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { m_Stack.Push((IEnumerator)y); continue; }
				m_Wait = y;
				if (y is WaitForSeconds) m_Until = Engine.time + ((WaitForSeconds)y).m_Seconds;
				m_Frame = Time.frameCount;
				return;
			}
		}
	}
}

// Stand-in for UnityEngine.MonoBehaviour and its coroutines. Script messages (Awake, Start,
// Update, ...) are called by name by UnityHost, as Unity's player does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal List<Coroutine> m_Coroutines = new List<Coroutine>();

		/// <summary>Runs the routine at once up to its first yield; the rest goes on frame by frame.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine(routine);
			if (c.MoveNext()) m_Coroutines.Add(c);
			return c;
		}
		public void StopAllCoroutines() { foreach (var c in m_Coroutines) c.m_Done = true; m_Coroutines.Clear(); }
	}

	public class YieldInstruction { }

	/// <summary>A running coroutine; yield it to wait until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		readonly IEnumerator m_Routine;
		object m_Wait;
		int m_Frame;
		internal bool m_Done;

		internal Coroutine(IEnumerator routine) { m_Routine = routine; }

		internal bool Ready
		{
			get {
				if (m_Done || UnityHost.s_Frame <= m_Frame) return false;
				if (m_Wait is AsyncOperation a) return a.isDone;
				if (m_Wait is Coroutine c) return c.m_Done;
				return true;
			}
		}

		/// <summary>One step; false once the routine has ended.</summary>
		internal bool MoveNext()
		{
			try {
				if (m_Routine.MoveNext()) {
					m_Wait = m_Routine.Current;
					m_Frame = UnityHost.s_Frame;
					return true;
				}
			} catch (Exception e) {
				Debug.LogError(e.ToString());
			}
			m_Done = true;
			return false;
		}
	}
}

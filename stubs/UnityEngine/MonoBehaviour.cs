// UnityEngine stand-in: MonoBehaviour with coroutines and Invoke, and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal float resumeAt = -1f;
		internal Coroutine waitingFor;
		internal bool done;
		internal int startFrame;

		// Runs the routine up to its next yield; false once it has finished.
		internal bool Step()
		{
			if (done) return false;
			if (waitingFor != null && !waitingFor.done) return true;
			if (resumeAt >= 0 && Time.time < resumeAt) return true;
			waitingFor = null; resumeAt = -1f;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { done = true; return false; }
			object y = routine.Current;
			if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
			else if (y is Coroutine c) waitingFor = c;
			return true;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, onEnabled;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started"); return null; }
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

		/// <summary>
		/// A method name that matches nothing is skipped silently when its time comes. Unity logs
		/// an error that the method couldn't be called.
		/// </summary>
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
	}
}

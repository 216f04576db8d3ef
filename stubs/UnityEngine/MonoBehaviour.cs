// Stand-in for the Unity engine (MonoBehaviour, coroutines, WaitForSeconds). A plain stand-in, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Coroutine> routines = new List<Coroutine>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Run(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator e = EngineHost.Invoke(this, methodName, value) as IEnumerator;
			if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started"); return null; }
			return Run(e, methodName);
		}
		internal Coroutine Run(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			Coroutine c = new Coroutine { owner = this, routine = routine, methodName = methodName };
			if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); c.done = true; return c; }
			routines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(string methodName) { foreach (Coroutine c in routines.ToArray()) if (c.methodName == methodName) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in routines.ToArray()) c.Stop(); }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int lastFrame = -1;
		object wait;
		float until;
		Coroutine nested;

		internal void Stop()
		{
			done = true;
			owner.routines.Remove(this);
			if (nested != null && !nested.done) nested.Stop();
		}

		bool Waiting()
		{
			if (wait is Coroutine c) return !c.done;
			if (wait is WWW w) return !w.isDone;
			if (wait is WaitForSeconds) return Time.time < until;
			return false;
		}

		// Resumes the routine if what it waits on is over; called once a frame by EngineHost.
		internal void Step()
		{
			if (done || Waiting()) return;
			lastFrame = Time.frameCount;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Stop(); Debug.LogException(e); return; }
			if (done) return;
			if (!more) { Stop(); return; }
			wait = routine.Current;
			if (wait is WaitForSeconds s) until = Time.time + s.seconds;
			else if (wait is IEnumerator e) wait = nested = owner.Run(e, null);
		}
	}
}

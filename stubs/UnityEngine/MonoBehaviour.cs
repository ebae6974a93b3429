// Plain stand-in for the Unity engine (UnityEngine): MonoBehaviour with its coroutines and Invoke timers, run by the
// host loop in Engine.cs.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnableCalled, started;

		public static void print(object message) { Debug.Log(message); }

		/// <summary>Runs to the first yield at once; fails on an inactive object, as in the engine.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			var method = Engine.FindMethod(GetType(), methodName, 0);
			if (method == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
		}

		/// <summary>Stops the coroutines started by that name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.methodName == methodName)) c.done = true;
		}

		/// <summary>Stops only the coroutine running that same enumerator object.</summary>
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.routine == routine)) c.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (var c in Engine.coroutines.Where(c => c.owner == this)) c.done = true;
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.InvokeTimer { owner = this, method = methodName, time = Engine.time + time, rate = repeatRate });
		}
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done, endOfFrame;
		internal long frame;
		internal double until;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}

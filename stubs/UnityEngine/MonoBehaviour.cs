// Stand-in for UnityEngine.MonoBehaviour: scripts, their life cycle, Invoke and coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, enabledCalled, started;

		// Awake once, then OnEnable, when the object is active (and no scene/prefab build is in progress).
		internal void Wake()
		{
			if (destroyed || go == null || Lifecycle.suspended > 0 || !go.activeInHierarchy) return;
			if (!awoken)
			{
				awoken = true;
				Lifecycle.CallMagic(this, "Awake");
				if (destroyed || !go.activeInHierarchy) return;
			}
			if (enabled && !enabledCalled)
			{
				enabledCalled = true;
				Lifecycle.CallMagic(this, "OnEnable");
			}
		}

		internal void Sleep()
		{
			if (!enabledCalled) return;
			enabledCalled = false;
			Lifecycle.CallMagic(this, "OnDisable");
		}

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { Lifecycle.AddInvoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Lifecycle.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke() { Lifecycle.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Lifecycle.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Lifecycle.IsInvoking(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Lifecycle.FindMethod(GetType(), methodName, value != null);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
				return null;
			}
			IEnumerator e = Lifecycle.Call(this, m, value) as IEnumerator;
			return e == null ? null : StartRoutine(e, methodName);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartRoutine(routine, null); }

		internal Coroutine StartRoutine(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (go == null || !go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			Lifecycle.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Lifecycle.coroutines.ToArray())
				if (c.owner == this && c.methodName == methodName) c.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Lifecycle.coroutines.ToArray())
				if (c.owner == this && c.root == routine) c.Stop();
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Lifecycle.coroutines.ToArray())
				if (c.owner == this) c.Stop();
		}
	}
}

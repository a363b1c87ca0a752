// Stand-in for Unity's yield instructions and the Coroutine handle (run by the player loop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class YieldInstruction
	{
		protected internal virtual bool keepWaiting { get { return false; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal bool done;
		Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitFor;
		int waitFrame;
		float waitUntil;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.root = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		protected internal override bool keepWaiting { get { return !done; } }

		internal void Stop()
		{
			done = true;
			stack.Clear();
			Lifecycle.coroutines.Remove(this);
		}

		// True when what the routine last yielded lets it go on this frame (endOfFrame: the end-of-frame pass).
		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			if (waitFor is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (Time.frameCount <= waitFrame) return false;
			if (waitFor is WaitForSeconds) return Time.time >= waitUntil;
			YieldInstruction y = waitFor as YieldInstruction;
			return y == null || !y.keepWaiting;
		}

		// Runs the routine up to its next yield.
		internal void Step()
		{
			while (stack.Count > 0 && !done)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Lifecycle.LogException(e);
					Stop();
					return;
				}
				if (done) return;
				if (!moved) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null) waitUntil = Time.time + w.seconds;
				waitFor = y;
				waitFrame = Time.frameCount;
				return;
			}
			if (!done) Stop();
		}
	}
}

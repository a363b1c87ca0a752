// Stand-in for UnityEngine.Input: touches, mouse and keys that the player loop is given (Engine.Touch, Engine.KeyDown).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public int tapCount { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public static class Input
	{
		static Queue<Touch> queued = new Queue<Touch>();
		static Queue<KeyCode> queuedKeys = new Queue<KeyCode>();
		static Touch[] current = new Touch[0];
		static bool fingerDown, mouseDown, mouseUp;
		static Vector2 lastPosition;
		static List<KeyCode> keysDown = new List<KeyCode>(), keysUp = new List<KeyCode>();

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch(int index) { return current[index]; }
		public static Vector3 mousePosition { get { return new Vector3(lastPosition.x, lastPosition.y, 0f); } }
		/// <summary>
		/// Only button 0, driven by queued touches, is tracked; Unity also reports the other mouse
		/// buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && fingerDown; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		/// <summary>
		/// Here GetKey, like GetKeyDown, is true only for the one frame a queued key lands in;
		/// Unity's GetKey stays true for as long as the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		internal static void QueueTouch(TouchPhase phase, float x, float y)
		{
			Touch t = new Touch();
			t.phase = phase;
			t.position = new Vector2(x, y);
			t.tapCount = 1;
			queued.Enqueue(t);
		}

		internal static void QueueKey(KeyCode key) { queuedKeys.Enqueue(key); }

		// One queued touch event per frame; a finger held between events is reported Stationary.
		internal static void NextFrame()
		{
			keysUp = keysDown;
			keysDown = new List<KeyCode>();
			while (queuedKeys.Count > 0) keysDown.Add(queuedKeys.Dequeue());
			mouseDown = mouseUp = false;
			if (queued.Count > 0)
			{
				Touch t = queued.Dequeue();
				t.deltaPosition = t.phase == TouchPhase.Began ? Vector2.zero : new Vector2(t.position.x - lastPosition.x, t.position.y - lastPosition.y);
				t.deltaTime = Time.deltaTime;
				lastPosition = t.position;
				if (t.phase == TouchPhase.Began) { fingerDown = true; mouseDown = true; }
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { fingerDown = false; mouseUp = true; }
				current = new Touch[] { t };
			}
			else if (fingerDown)
			{
				Touch t = new Touch();
				t.phase = TouchPhase.Stationary;
				t.position = lastPosition;
				t.tapCount = 1;
				current = new Touch[] { t };
			}
			else current = new Touch[0];
		}

		internal static void Reset()
		{
			queued.Clear();
			queuedKeys.Clear();
			current = new Touch[0];
			fingerDown = mouseDown = mouseUp = false;
			lastPosition = new Vector2(0f, 0f);
			keysDown = new List<KeyCode>();
			keysUp = new List<KeyCode>();
		}
	}
}

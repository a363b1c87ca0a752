// Stand-in for FingerGestures (touch input package): global finger down/up events raised from Input.touches each frame.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);

	static FingerGestures mInstance;
	static FingerDownEventHandler mOnFingerDown;
	static FingerUpEventHandler mOnFingerUp;

	// Time each finger went down, by finger id.
	Dictionary<int, float> mDownTime = new Dictionary<int, float>();

	public static FingerGestures Instance { get { return mInstance; } }

	public static event FingerDownEventHandler OnFingerDown
	{
		add { Ensure(); mOnFingerDown += value; }
		remove { mOnFingerDown -= value; }
	}

	public static event FingerUpEventHandler OnFingerUp
	{
		add { Ensure(); mOnFingerUp += value; }
		remove { mOnFingerUp -= value; }
	}

	// The package lives on an object of the first scene; here it is made on first subscription and kept.
	static void Ensure()
	{
		if (mInstance != null) return;
		mInstance = FindObjectOfType(typeof(FingerGestures)) as FingerGestures;
		if (mInstance != null) return;
		GameObject go = new GameObject("FingerGestures");
		DontDestroyOnLoad(go);
		mInstance = go.AddComponent<FingerGestures>();
	}

	void Update()
	{
		Touch[] touches = Input.touches;
		for (int i = 0; i < touches.Length; i++)
		{
			Touch t = touches[i];
			if (t.phase == TouchPhase.Began)
			{
				mDownTime[t.fingerId] = Time.time;
				if (mOnFingerDown != null) mOnFingerDown(t.fingerId, t.position);
			}
			else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
			{
				float down;
				float held = mDownTime.TryGetValue(t.fingerId, out down) ? Time.time - down : 0f;
				mDownTime.Remove(t.fingerId);
				if (mOnFingerUp != null) mOnFingerUp(t.fingerId, t.position, held);
			}
		}
	}
}

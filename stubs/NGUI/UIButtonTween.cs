// Stand-in for NGUI 2.x UIButtonTween: on click, plays the tweens of tweenTarget (its own GameObject when unset).
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
	[HideInInspector] public GameObject tweenTarget;   // null: its own GameObject (wiring leaves it to the code)
	public int tweenGroup = 0;
	// AnimationOrTween.Direction (declared in the game's own assembly): 1 forward, -1 reverse, 0 toggle.
	public int playDirection = 1;
	// AnimationOrTween.EnableCondition: 0 do nothing when the target is inactive, 1 activate it then play.
	public int ifDisabledOnPlay = 0;
	public bool resetOnPlay = false;
	public bool includeChildren = false;
	[HideInInspector] public GameObject eventReceiver;
	public string callWhenFinished;
	public UITweener.OnFinished onFinished;

	void OnClick()
	{
		if (enabled) Play(true);
	}

	public void Play(bool forward)
	{
		GameObject go = tweenTarget == null ? gameObject : tweenTarget;
		if (!NGUITools.GetActive(go))
		{
			if (ifDisabledOnPlay != 1) return;
			NGUITools.SetActive(go, true);
		}
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		if (playDirection < 0) forward = !forward;
		for (int i = 0; i < tweens.Length; i++)
		{
			UITweener tw = tweens[i];
			if (tw.tweenGroup != tweenGroup) continue;
			if (playDirection == 0) tw.Toggle();
			else tw.Play(forward);
			if (resetOnPlay) tw.Reset();
			tw.onFinished = onFinished;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				tw.eventReceiver = eventReceiver;
				tw.callWhenFinished = callWhenFinished;
			}
		}
	}
}

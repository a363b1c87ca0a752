using UnityEngine;
using System.Collections;

/// <summary>
/// Tutorial title.
/// </summary>
public class TutorialTitle : MonoBehaviour {
	/// <summary>
	/// The delay time.
	/// </summary>
	public float _delayTime = 3;
	/// <summary>
	/// The show time.
	/// </summary>
	public float _showTime = 3;
	/// <summary>
	/// The fade in time.
	/// </summary>
	public float _fadeInTime = 1;
	/// <summary>
	/// The fade out time.
	/// </summary>
	public float _fadeOutTime = 2;

	void Start()
	{
		StartCoroutine(DelayFade());
	}

	IEnumerator DelayFade()
	{
		Transform label = transform.Find("Label");
		// Label and background start on opposite sides off screen and slide in after the delay.
		// The label ends at z -1, in front of the background.
		label.localPosition = new Vector3(1000, 0, 0);
		Transform bkg = transform.Find("bkg");
		bkg.localPosition = new Vector3(-1000, 0, 0);
		yield return new WaitForSeconds(_delayTime);
		TweenPosition.Begin(label.gameObject, _fadeInTime, new Vector3(0, 0, -1));
		TweenPosition.Begin(bkg.gameObject, _fadeInTime, new Vector3(0, 0, 0));
		yield return new WaitForSeconds(_showTime);
		// Every widget fades to clear, and the object is destroyed once the fade time has passed.
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			TweenColor.Begin(w.gameObject, _fadeOutTime, Color.clear);
		}
		yield return new WaitForSeconds(_fadeOutTime);
		Destroy(gameObject);
	}
}

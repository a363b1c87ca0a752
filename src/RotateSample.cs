/*
 * On Start, endlessly rocks this object a quarter turn about x.
 */
using UnityEngine;

public class RotateSample : MonoBehaviour {
	// Use this for initialization
	void Start () {
		iTween.RotateBy(gameObject, iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
	}
}

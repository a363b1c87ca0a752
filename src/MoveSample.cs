/*
 * On Start, moves this object by 2 on x, ping-ponging forever.
 */
using UnityEngine;

public class MoveSample : MonoBehaviour {
	// Use this for initialization
	void Start () {
		iTween.MoveBy(gameObject, iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));
	}
}

/*
 * Picks UI scale on Start and each enable: 1.25 when ScreenPhysicsSize is 7 or less, 1 above that
 * or in the macOS editor.
 */
using UnityEngine;

public class AutoSetUIScale : MonoBehaviour {

	// Use this for initialization
	void Start () {
		autoSetUIScale();
	}
	
	void autoSetUIScale() {
		if (Application.platform != RuntimePlatform.OSXEditor) {
			if (Game.getGame().ScreenPhysicsSize() > 7.0f) {
				gameObject.transform.localScale = Vector3.one;
			} else {
				gameObject.transform.localScale = Vector3.one * 1.25f;
			}			
		} else {
			gameObject.transform.localScale = Vector3.one;
		}
	}
	
	void OnEnable() {
		autoSetUIScale();
	}

}

using UnityEngine;

public class LoadWaiting : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		
	}
	
	void Start () {
		// A z of -2000 puts the waiting indicator in front of the other UI.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -2000.0f);
	}
	
	// Update is called once per frame
	void Update () {
	}
}

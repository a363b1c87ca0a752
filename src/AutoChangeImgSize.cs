/*
 * Sizes a GUITexture to 4:3 so that it covers the whole screen, growing whichever dimension is
 * short.
 */
using UnityEngine;

public class AutoChangeImgSize : MonoBehaviour {
	public GUITexture _guiTexture;
	// Use this for initialization
	void Start () {
		SetImgSize();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void SetImgSize()
	{
		if(_guiTexture == null){
			_guiTexture = GetComponent<GUITexture>();
		}
		if(_guiTexture != null){
			float width = Screen.width;
			float height = Screen.height;
			float setRatio = (float)4/3;
			float setScreenRatio = width / height;
			// Example at 1920x1080: 1.78 > 1.33, so height becomes 1440 and the inset's y is 1080
			// - 1440 = -360.
			if(setScreenRatio > setRatio){
				height = width/setRatio;
			}else{
				width = height*setRatio;
			}
			_guiTexture.pixelInset = new Rect(0, Screen.height - height, width, height);
		}
	}
}

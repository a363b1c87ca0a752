/*
 * Cycles the sprite through Chat_RecordPlay1, 2 and 3 every 0.3 s while animating, with the button
 * message disabled; stopAnimation re-enables it and shows frame 1.
 */
using UnityEngine;

public class VoiceAnimation : MonoBehaviour {

	public UIButtonMessage ubm;
	public UISprite sprite;
	float timer;
	bool animating;
	int picIndex = 1;

	// Update is called once per frame
	void Update () {
		if(animating){
			timer += CTimer.getDeltaTime();
			if(timer >= 0.3f){
				picIndex++;
				if(picIndex == 4){
					picIndex = 1;
				}
				sprite.spriteName = "Chat_RecordPlay"+picIndex;
				timer = 0;
			}
		}
	}

	public void startAnimation () {
		ubm.enabled = false;
		animating = true;
		timer = 0;
		picIndex = 1;
	}
	
	public void stopAnimation () {
		ubm.enabled = true;
		animating = false;
		timer = 0;
		sprite.spriteName = "Chat_RecordPlay1";
	}
}

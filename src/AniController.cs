/*
 * Plays a one-shot frame animation on the attached UISprite. AniBegin stores the frame names and
 * splits the total time evenly across them. Update moves to the next frame each time the
 * accumulated time reaches that slice. After the last frame, the target is messaged with
 * AniCallBack and this object destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class AniController : MonoBehaviour {

    private List<string> ImgNameList;
    private GameObject target;

    private int index;

    private float playTime = 1;
    private float AniTime;
    private float curTime;

    UISprite sprite;

    public void AniBegin(GameObject obj, List<string> list, float time)
    {
        sprite = GetComponent<UISprite>();

        index = 0;
        target = obj;
        ImgNameList = list;
        playTime = time;

        if (ImgNameList.Count <= 0) return;

        // Each frame gets an equal slice; for example, a time of 1 over 4 names gives 0.25 per
        // frame.
        AniTime = playTime / ImgNameList.Count;

        sprite.spriteName = ImgNameList[index];
        sprite.MakePixelPerfect();
        curTime = 0;
    }

    private void AniEnd()
    {
        if(target)
        {
            target.gameObject.SendMessage("AniCallBack", SendMessageOptions.DontRequireReceiver);
        }
        target = null;
        ImgNameList = null;
        playTime = 0;
        curTime = 0;
        index = 0;
        GameObject.Destroy(gameObject);
    }
	
    // Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        float deltaTime = CTimer.getDeltaTime();
        curTime += deltaTime;
        // The timer resets to 0 rather than subtracting, so time left over past the slice is
        // dropped on each frame change.
        if(curTime >= AniTime)
        {
            if (index >= ImgNameList.Count - 1)
            {
                AniEnd();
            }
            else
            {
                curTime = 0;
                index++;
                sprite.spriteName = ImgNameList[index];
                sprite.MakePixelPerfect();
            }
        }
	}
}

/*
 * Cross-fades two stacked number labels while iTween moves the object up by y. The upper label
 * fades out while the lower one, showing the next number, fades in. After the time elapses it
 * notifies the caller and destroys itself.
 */
using UnityEngine;

public class AniTextController : MonoBehaviour {

    private float curTime;
	public UILabel labelUp;
	public UILabel labelDown;
	private float timetotal;
	private float v;
	private bool isAni;
	private float useTime;
	private GameObject target;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(!isAni)
			return;
        float t = CTimer.getDeltaTime();
        // Checked before adding the frame time, so the object lives one frame past timetotal.
        if (curTime >= timetotal)
        {
            isAni = false;
            if (target)
            {
                target.gameObject.SendMessage("AniTextCallBack", SendMessageOptions.DontRequireReceiver);
            }
            Destroy(gameObject);
            return;
        }
        curTime += t;

		// Alpha moves by deltaTime/timetotal each frame, for example 2 per second with time 0.5,
		// so one label goes from 1 to 0 over the run.
		float upAlpha=labelUp.color.a-1.0f/timetotal*Time.deltaTime;
		labelUp.color=new Color(labelUp.color.r,labelUp.color.g,labelUp.color.b,upAlpha);
	
		float downAlpha=labelDown.color.a+1.0f/timetotal*Time.deltaTime;
		labelDown.color=new Color(labelDown.color.r,labelDown.color.g,labelDown.color.b,downAlpha);

    }
	
	public void AniBegin(GameObject obj,int text,float time,float y)
	{
		target=obj;
		isAni=true;
        curTime = 0;
		timetotal=time;
		v=y/time;
		labelUp.text=text.ToString();
		labelUp.color=new Color(labelUp.color.r,labelUp.color.g,labelUp.color.b,1.0f);

		labelDown.text=(text+1).ToString();
		labelDown.color=new Color(labelDown.color.r,labelDown.color.g,labelDown.color.b,0);

		iTween.MoveTo (gameObject, iTween.Hash ("position", transform.position + Vector3.up*y,"time", time, "easetype", "linear","oncomplete", "toNext"));
	}


}

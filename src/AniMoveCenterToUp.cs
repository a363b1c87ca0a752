/*
 * Drives a round-transition HUD: two side panels slide in from opposite sides to meet, hold, rise,
 * and later slide away on a second call, while a countdown label, a timed progress slider and a
 * top panel animate alongside. Callers start the show phase with AniBegin and the hide phase with
 * AniEnd. Each starts a coroutine that waits two frames and then sets one of two state flags.
 * Update advances whichever flag is set by the elapsed time and reports "End" or "HideEnd" to
 * callbackTarget through PhaseAniCallBack. Per-frame timing comes from CTimer.getDeltaTime.
 */
using UnityEngine;
using System.Collections;

public class AniMoveCenterToUp : MonoBehaviour {
	public GameObject target_L;
	public GameObject target_R;
	public GameObject target_Up;
	/// <summary>
	/// Anchors of the two side panels, cached in Awake; Update moves them through relativeOffset.
	/// </summary>
	private UIAnchor targetAnchor_L;
	private UIAnchor targetAnchor_R;
	/// <summary>
	/// Resting offsets the panels return to; InitPosition overwrites their x.
	/// </summary>
	public Vector2 targetAnchorOrigin_L=Vector2.zero;
	public Vector2 targetAnchorOrigin_R=Vector2.zero;

	public UILabel label_L;
	public UILabel label_R;
	public UILabel label_Up;
	private UILabel curLabel;

	public GameObject labelStr;

	public UISlider slider;
	private float sliderTatal;
	private bool sliderAni;
	private float sliderCurTime;

	public float AniMoveCenterOffset;
	public float AniMoveUpOffset;
	public float AniMoveHideOffset;
	public float AniMoveDelayOffset;
	public GameObject callbackTarget;

	public float AniTimeMoveCenter=0.5f;
	public float AniTimeShop=1;
	public float AniTimeMoveUp=0.5f;
	public float AniTimeHide=0.5f;
	private float AniUserTime;
	/// <summary>
	/// Current countdown value; -1 means no countdown is running.
	/// </summary>
	private int curNum=-1;
	private float curTime;

	private bool _isAniState_0;
	private bool _isAniState_1;

	private int _ring;
	private bool _stop;

	void Awake()
	{
		if(target_L!=null)
		{
			targetAnchor_L=target_L.GetComponent<UIAnchor>();
			UISprite image=target_L.GetComponentInChildren<UISprite>();
			if(image!=null)
			{
				image.spriteName=Game.GetSpriteName("WarState_SwitchLeft");
				image.MakePixelPerfect();
			}
			target_L.SetActiveRecursively(false);
		}
		if(target_R!=null)
		{
			targetAnchor_R=target_R.GetComponent<UIAnchor>();
			target_R.SetActiveRecursively(false);
		}
		
		if(labelStr)
		{
			labelStr.SetActiveRecursively(false);
		}
		InitPosition();
	}

	private void InitPosition()
	{
		// On phones this shifts every anchored element left by half of 266/screen width, for
		// example -(266/1064)/2 = -0.125 on a 1064-wide screen; on other devices the shift stays
		// 0.
		float scale = 0;
		if (Game.getGame().currentDevice == DeviceType.phone)  //ios 宽视图
		{
			scale = 266.0f / Game.ScreenSize().x;
			scale = -scale/2;
		}

		if (labelStr != null)
		{
			UIAnchor labelStrAnchor = labelStr.GetComponent<UIAnchor>();
			if (labelStrAnchor != null)
			{
				labelStrAnchor.relativeOffset.x = scale;
			}
		}
		targetAnchorOrigin_L.x = scale;
		targetAnchorOrigin_R.x = scale;
		if (slider != null)
		{
			UIAnchor slideAnchor = slider.gameObject.GetComponent<UIAnchor>();
			if (slideAnchor != null)
			{
				slideAnchor.relativeOffset.x = scale;
			}
		}		
		if (target_Up != null)
		{
			UIAnchor targetAnchor = target_Up.transform.parent.gameObject.GetComponent<UIAnchor>();
			if (targetAnchor != null)
			{
				targetAnchor.relativeOffset.x = scale;
			}
		}
	}


	// Use this for initialization
	void Start () {
		AniTargetUpBegin(true);  
	}
	
	/// <summary>
	/// true raises target_Up from y 379 to 450 over AniTimeMoveCenter; false lowers it back over
	/// AniTimeShop+AniTimeMoveUp and makes label_Up the countdown label.
	/// </summary>
	public void AniTargetUpBegin (bool isUp) {
		if(isUp)
			AddTweenPosition(target_Up,AniTimeMoveCenter,new Vector3(0,379.0f),new Vector3(0,450.0f),"callbackTweenPosition");
		else
		{
			if(label_Up!=null)
				label_Up.color=new Color(207.0f/255.0f,1,168.0f/255.0f);

			curLabel=label_Up;
			AddTweenPosition(target_Up,AniTimeShop+AniTimeMoveUp,new Vector3(0,450.0f),new Vector3(0,379.0f),"callbackTweenPosition");
		}
	}

	/// <summary>
	/// ring is stored for DelayFixedUpdate, which raises the top panel only when ring &gt; 0; the
	/// left label shows ring+1 and the right label counts down from time.
	/// </summary>
	public void AniBegin(int ring,int time)
	{
		_ring = ring;
		
		Begin();

		curLabel=label_R;
		SetLabel_R(time);
		SetLabel_L(ring+1);
	}
	
	/// <summary>
	/// Runs the hide phase after two frames and moves the countdown onto label_Up.
	/// </summary>
	public void AniEnd(int time)
	{
		EnabledLabelStr(false);
		AniUserTime=0;
		StartCoroutine (DelayFixedUpdate(2, 2));
		curLabel=label_Up;
		SetLabel_R(time);
	}
	public void SetlabelStr(string str)
	{
		EnabledLabelStr(true);
		if(labelStr!=null)
		{
			UILabel label=labelStr.GetComponentInChildren<UILabel>();
			label.text=str;
		}
	}

	/// <summary>
	/// Showing sets num as the fill duration that Update uses; hiding waits the time the panels
	/// need to travel from their origin to AniMoveDelayOffset, then shrinks the slider. Example:
	/// origin 0, delay offset 0.2, center offset 0.5, AniTimeMoveCenter 0.5 gives a 0.2 s wait.
	/// </summary>
	public void EnabledSlider(bool isShow,float num)
	{
		sliderAni=isShow;
		sliderCurTime=0;

		if(slider == null)
			return;
		if(isShow)
		{
			sliderTatal=num;
			slider.sliderValue=0;
			slider.gameObject.SetActiveRecursively(isShow);
		}
		else
		{
			float time=(AniMoveDelayOffset-targetAnchorOrigin_L.x)/(AniMoveCenterOffset-targetAnchorOrigin_L.x)*AniTimeMoveCenter;

			delayFunctionTime(time);
		}
	}

	/// <summary>
	/// Negative values are ignored, so once the count reaches 0 Update keeps requesting -1 and the
	/// label stays at 0. Each accepted value resets curTime, so Update steps down one number per
	/// second.
	/// </summary>
	void SetLabel_R(int num)
	{
		if(num<0)
			return;

		curNum=num;
		curTime=0;
		if(curLabel!= null)
			curLabel.text=curNum.ToString();

		// From 5 down, the label turns red, and in the operate game state a tick sound plays on an
		// AudioSource that is added if missing.
		if(curNum<=5)
		{
			if(Game.getGame().gameState == GameStateType.GAME_STATE_TYPE_OPERATE){
				if( audio == null ){
					gameObject.AddComponent<AudioSource>();
				}
				Game.getGame().playSound(audio,enumSound.timeCount);
			}
			if(curLabel!= null)
				curLabel.color=new Color(218.0f/255.0f,23.0f/255.0f,0);
		}
		else if(curLabel!= null)
			curLabel.color=new Color(207.0f/255.0f,1.0f,168.0f/255.0f);
	}

	private void EnabledLabelStr(bool isShow)
	{
		if(labelStr!=null)
			labelStr.SetActiveRecursively(isShow);
	}

	void setScale_L(Vector3 scale)
	{
		if(target_L)
		{
			target_L.transform.localScale+=scale;
		}
	}

	/// <summary>
	/// Places the panels at ∓AniMoveCenterOffset from their origins. Update then moves them back to
	/// the origins at a matching speed.
	/// </summary>
	void Begin () {
		AniUserTime=0;
		if(target_L!=null && target_R!=null)
		{
			target_L.SetActiveRecursively(true);
			target_R.SetActiveRecursively(true);
			
			setTargetAnchorOffset_R(AniMoveCenterOffset);
			setTargetAnchorOffset_L(-AniMoveCenterOffset);
			if(targetAnchor_L)
				targetAnchor_L.relativeOffset.y=targetAnchorOrigin_L.y;
			if(targetAnchor_R)
				targetAnchor_R.relativeOffset.y=targetAnchorOrigin_R.y;
		}
		if(label_L!=null)
			label_L.color=new Color(207.0f/255.0f,1.0f,168.0f/255.0f);
		if(label_R!=null)
			label_R.color=new Color(207.0f/255.0f,1.0f,168.0f/255.0f);
		
		StartCoroutine (DelayFixedUpdate(1, 2));
	}

	private void setTargetAnchorOffset_L(float x)
	{
		if(targetAnchor_L)
			targetAnchor_L.relativeOffset.x=x+targetAnchorOrigin_L.x;
	}

	private void setTargetAnchorOffset_R(float x)
	{
		if(targetAnchor_R)
			targetAnchor_R.relativeOffset.x=x+targetAnchorOrigin_R.x;
	}
	void SetLabel_L(int num)
	{
		if(label_L!=null)
			label_L.text=num.ToString();
	}
	/// <summary>
	/// Only the first call configures the tween, which shrinks x from 1 to 0 and reports to
	/// TweenScaleFinsh. Later calls replay it with that first duration.
	/// </summary>
	void AddTweenScale (GameObject obj) {
		if(obj == null)
			return;
		TweenScale tween=obj.GetComponent<TweenScale>();
		if(tween==null)
		{
			tween=obj.gameObject.AddComponent<TweenScale>();
			tween.from=new Vector3(1.0f,1.0f,1.0f);
			tween.to=new Vector3(0,1.0f,1.0f);
			tween.style=TweenScale.Style.Once;
			
			float time=(AniMoveDelayOffset-targetAnchorOrigin_L.x)/(AniMoveCenterOffset-targetAnchorOrigin_L.x)*AniTimeMoveCenter;

			tween.duration=time;
			tween.method=TweenScale.Method.Linear;
			tween.eventReceiver=gameObject;
			tween.callWhenFinished="TweenScaleFinsh";
		}
		else
		{
			tween.enabled=true;
			tween.Reset();
		}
	}

	/// <summary>
	/// Reconfigures the tween on every call, so an existing TweenPosition is reused with new
	/// endpoints and duration.
	/// </summary>
	void AddTweenPosition(GameObject obj,float delaytime,Vector3 V_form,Vector3 V_to,string callWhenFinished)
	{
		if(obj==null)
			return;
		TweenPosition tween=obj.GetComponent<TweenPosition>();
		if(tween==null)
		{	tween=obj.gameObject.AddComponent<TweenPosition>();}
		tween.from=V_form;
		tween.to=V_to;
		tween.style=TweenPosition.Style.Once;
		tween.duration=delaytime;
		tween.method=TweenPosition.Method.Linear;
		tween.eventReceiver=gameObject;
		tween.callWhenFinished=callWhenFinished;
		tween.enabled=true;
		tween.Reset();	
	}
	
	void TweenScaleFinsh()
	{
		TweenScale tween=slider.gameObject.GetComponent<TweenScale>();
		if(tween!=null)
		{tween.enabled=false;}
		slider.gameObject.SetActiveRecursively(false);
		// Restores full width so the next EnabledSlider(true) shows an unshrunk slider.
		slider.transform.localScale=new Vector3(1.0f,1.0f,1.0f);
	}

	void delayFunctionTime(float time)
	{
		StartCoroutine(DelayFunction(time));
	}
	
	IEnumerator DelayFunction(float time)
	{
		yield return new WaitForSeconds(time);
		AddTweenScale(slider.gameObject);
	}
	
	/// <summary>
	/// Waits delayFix frames, one per yield, before setting the phase flag; type 1 is the show
	/// phase, type 2 the hide phase.
	/// </summary>
	IEnumerator DelayFixedUpdate(int type, int delayFix)
	{
		while(delayFix>0)
		{
			delayFix--;
			yield return null;
		}
		if(type==1)
		{
			_isAniState_0 = true;
			if(_ring>0)
				AniTargetUpBegin(true); 
		}
		else if(type==2) 
		{
			_isAniState_1 = true;
		}
	}
	
	void end()
	{
		_isAniState_0 = false;
		AniUserTime=0;
		if(callbackTarget)
		{
			callbackTarget.SendMessage ("PhaseAniCallBack", "End", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void HideEnd()
	{
		// Clearing the flag first stops Update from running this phase again next frame.
		_isAniState_1 = false;
		AniUserTime=0;
		
		if(target_L)
		{target_L.SetActiveRecursively(false);}
		if(target_R)
		{target_R.SetActiveRecursively(false);}
		if(callbackTarget)
		{
			callbackTarget.SendMessage ("PhaseAniCallBack", "HideEnd", SendMessageOptions.DontRequireReceiver);
		}
		AniTargetUpBegin(false); 
	}
	
	/// <summary>
	/// Nothing in this class clears the flag, so Update stays halted after this.
	/// </summary>
	public void stop() { _stop = true; }
	
	void Update () 
	{
		if(_stop) return;
		if(sliderAni)
		{
			sliderCurTime+=CTimer.getDeltaTime();
			if(sliderCurTime<sliderTatal)
			{
				slider.sliderValue=sliderCurTime/sliderTatal;
			}
			else
			{
				sliderCurTime=0;
				sliderAni=false;
				EnabledSlider(false, 0.0f);
			}
		}

		// curTime passing 1 second steps the countdown, and SetLabel_R resets it.
		if(curNum>=0)
		{
			curTime+=CTimer.getDeltaTime();
			if(curTime>1)
			{
				SetLabel_R(curNum-1);
			}
		}

		// The show phase has four time windows. The panels converge, at
		// AniMoveCenterOffset/AniTimeMoveCenter per second (1/s for 0.5 and 0.5). They hold at
		// origin for AniTimeShop, rise by AniMoveUpOffset over AniTimeMoveUp, then snap to final
		// values and call end().
		if(_isAniState_0)
		{
			float t=CTimer.getDeltaTime();
			AniUserTime+=t;
			if(AniUserTime<AniTimeMoveCenter)
			{
				targetAnchor_L.relativeOffset.x+=t*(AniMoveCenterOffset/AniTimeMoveCenter);
				targetAnchor_R.relativeOffset.x-=t*(AniMoveCenterOffset/AniTimeMoveCenter);
				targetAnchor_L.relativeOffset.y=targetAnchorOrigin_L.y;
				targetAnchor_R.relativeOffset.y=targetAnchorOrigin_R.y;
			}
			else if(AniUserTime>=AniTimeMoveCenter && AniUserTime<(AniTimeMoveCenter+AniTimeShop))
			{
				setTargetAnchorOffset_L(0);
				setTargetAnchorOffset_R(0);
				targetAnchor_L.relativeOffset.y=targetAnchorOrigin_L.y;
				targetAnchor_R.relativeOffset.y=targetAnchorOrigin_R.y;
			}
			else if(AniUserTime>=(AniTimeMoveCenter+AniTimeShop)
			        && AniUserTime<(AniTimeMoveCenter+AniTimeShop+AniTimeMoveUp))
			{
				targetAnchor_L.relativeOffset.y+=t*(AniMoveUpOffset/AniTimeMoveUp);
				targetAnchor_R.relativeOffset.y+=t*(AniMoveUpOffset/AniTimeMoveUp);
				targetAnchor_L.relativeOffset.x=targetAnchorOrigin_L.x;
				targetAnchor_R.relativeOffset.x=targetAnchorOrigin_R.x;
			}
			else
			{
				targetAnchor_L.relativeOffset.y=AniMoveUpOffset;
				targetAnchor_R.relativeOffset.y=AniMoveUpOffset;
				targetAnchor_L.relativeOffset.x=targetAnchorOrigin_L.x;
				targetAnchor_R.relativeOffset.x=targetAnchorOrigin_R.x;
				
				end();
			}
		}
		else if(_isAniState_1)
		{
			float t=CTimer.getDeltaTime();
			AniUserTime+=t;
			if(AniUserTime<AniTimeHide)
			{
				targetAnchor_L.relativeOffset.y+=t*((AniMoveHideOffset-AniMoveUpOffset)/AniTimeHide);
				targetAnchor_R.relativeOffset.y+=t*((AniMoveHideOffset-AniMoveUpOffset)/AniTimeHide);
			}				
			else
			{
				HideEnd();
				targetAnchor_L.relativeOffset.y=AniMoveHideOffset;
				targetAnchor_R.relativeOffset.y=AniMoveHideOffset;
			}
		}
	}
}

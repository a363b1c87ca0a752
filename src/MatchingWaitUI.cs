/*
 * A modal wait panel for matchmaking that shows an elapsed-time counter and, optionally, the
 * waiting counts per side. UpdateInitData fills the labels and creates a one second
 * System.Timers.Timer, which stays stopped until BeginTimer. The timer fires on a worker thread,
 * so its handler only bumps a counter atomically and raises a volatile flag. Update, on the main
 * thread, picks up the flag and redraws the time. Server message 5899 updates the waiting counts
 * while the panel is enabled, and AutoClose stops the timer and shrinks the panel before
 * destroying it.
 */
using UnityEngine;
using CLProtocol;

public class MatchingWaitUI : UIViewBase 
{
	public UILabel _description;
	public UILabel _description2;
	public UILabel _waitTime;
	public UILabel _warWaitNum;
	public UILabel _subWaitNum;
	public UISlicedSprite _spriteWar;
	public UISlicedSprite _spriteSub;
	public UISlicedSprite _sprite;
	public UILabel _mapName;
	
	public OnMatchCanel cancelEvent = null;


	public TweenScale _tweenScale;
	long _totalTime;
	public UIImageButton _cancel;
	float _curTime;
	private System.Timers.Timer _timer;
	private long _timerCount;
	/// <summary>
	/// Set from the timer thread and cleared in Update. Volatile so the main thread sees the
	/// change.
	/// </summary>
	private volatile bool _needUpdateMatchTime;
	private float _timeCount = 5f;
	
	/// <summary>
	/// Must be called before BeginTimer or AutoClose, because _timer is created only here. The
	/// panel is placed at Z -200.
	/// </summary>
	public void UpdateInitData(string spriteName, string description, long totalTime, string description2, string mapName, bool buttonEnable, bool isShowWaitNum)
	{
		_sprite.spriteName = spriteName;
		_sprite.MakePixelPerfect();
		
		_description.text = description;
		_totalTime = totalTime;
		_description2.text = description2;
		_mapName.text = mapName;
		setButton(buttonEnable);
	
		transform.localPosition = new Vector3(0.0f, 0.0f, -200.0f);
		_curTime = _timeCount;
		
		if(isShowWaitNum)
		{
			NGUITools.SetActive(_warWaitNum.gameObject,true);
			NGUITools.SetActive(_subWaitNum.gameObject,true);
			NGUITools.SetActive(_spriteSub.gameObject,true);
			NGUITools.SetActive(_spriteWar.gameObject,true);
		}
		else
		{
			NGUITools.SetActive(_warWaitNum.gameObject,false);
			NGUITools.SetActive(_subWaitNum.gameObject,false);
			NGUITools.SetActive(_spriteSub.gameObject,false);
			NGUITools.SetActive(_spriteWar.gameObject,false);
		}
		
		_timer = new System.Timers.Timer(1000);
		_timer.Elapsed += new System.Timers.ElapsedEventHandler(UpdateTime);
		ReTimer();
	}

	/// <summary>
	/// Clearing cancelEvent first keeps a late cancel click from firing during the closing tween.
	/// The tween shrinks from 1 to 0 and then calls destroy.
	/// </summary>
	public void AutoClose () {	
		cancelEvent = null;
		ReTimer();
		_timer.Dispose();
		_tweenScale.from = new Vector3(1.0f, 1.0f, 1.0f);
		_tweenScale.to = new Vector3(0.0f, 0.0f, 0.0f);
		_tweenScale.eventReceiver = this.gameObject;
		_tweenScale.callWhenFinished = "destroy";
		_tweenScale.enabled = true;
		_tweenScale.Reset();
	}
	
	/// <summary>
	/// Resets the count, then fires every second until ReTimer or AutoClose.
	/// </summary>
	public void BeginTimer()
	{
		_timerCount = 0;
		_timer.AutoReset = true;
		_timer.Enabled = true;
	}
	
	void ReTimer()
	{
		_timerCount = 0;
		_timer.AutoReset = false;
		_timer.Enabled = false;
	}
	
	void Update()
	{
		_curTime += CTimer.getDeltaTime();
		if(_needUpdateMatchTime)
		{
			_needUpdateMatchTime = false;
			// Interlocked.Read gives a whole 64-bit read while the timer thread may be
			// incrementing.
			UpdateWaitTime(System.Threading.Interlocked.Read(ref _timerCount));
		}
	}
	
	void UpdateTime(object source,  System.Timers.ElapsedEventArgs e)
	{
		System.Threading.Interlocked.Increment(ref _timerCount);
		_needUpdateMatchTime = true;
	}
	
	/// <summary>
	/// The 5899 handler is registered only while the panel is enabled, and OnDisable removes it.
	/// </summary>
	void OnEnable()
	{
		Game.getGame().setDelegate(5899, callBack5899);
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		Game.getGame().cancelDelegate(5899, callBack5899);
	}
	
	void callBack5899()
	{
        UpdateWaitNum(Game.getGame().info5899._warPlayerNum, Game.getGame().info5899._subPlayerNum);
	}
	
	void Send5899()
	{ 
	}
	
	void setButton(bool enable)
	{		
		if(_cancel != null)
		{
			_cancel.collider.enabled = enable;
			_cancel.gameObject.SetActiveRecursively(enable);
			
		}
	}
	
	void UpdateWaitNum(int warWaitNum, int subWaitNum)
 	{
  		_warWaitNum.text = warWaitNum.ToString();
 		_subWaitNum.text = subWaitNum.ToString();
 	}
 
	public void UpdateWaitTime(long userTime){
		// The seconds count is turned into milliseconds for UsefulMath.getTime. For example, 65
		// ticks are passed as 65000.
		_waitTime.text = UsefulMath.getTime(userTime * 1000);
	}
	
	void destroy ()
	{
		Destroy(this.gameObject);
	}
	
	void CanelClick()
	{
		if(cancelEvent != null)
		{
			cancelEvent.Invoke();
		}
	}
}

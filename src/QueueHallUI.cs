/*
 * Shows the matchmaking queue hall. It groups the queued teams and solo players held by the shared
 * queue-hall object into display rooms, fills a table view with one cell per room, and counts
 * elapsed and remaining wait time. Init must run first: it loads the cell prefabs, fetches the
 * queue-hall object, creates the one-second timer and sets the room size from the battle type.
 * While the view is enabled, server events 5540 and 5542 redraw the view and play the "battle just
 * begun" label. Timer ticks arrive off the main thread, are only counted there, and are applied in
 * Update.
 */
using UnityEngine;
using System.Timers;
using System.Collections.Generic;

public class QueueHallUI : UIViewBase, OWTableViewDelegate
{
	public UILabel _warCountLabel;
	public UILabel _subCountLabel;
	public UILabel _countDownLabel;
	public UILabel _useTimeLabel;
	public GameObject _shipButton;
	public GameObject _exitButton;
	public OnMatchCanel _cancelEvent;
	public OnChangeShip _changeShipEvent;
	public TweenScale _tweenScale;
	public OWTableView _roomListTable;
	/// <summary>
	/// Cell prefabs, one per battle type; configCellAtIndex picks one by _type.
	/// </summary>
	private GameObject _2v2CellPrefab;
	private GameObject _4v4CellPrefab;
	
	public GameObject _startLabel;
	
	private Timer _timer;
	private int _useTime;
	/// <summary>
	/// Seconds left in the current wait phase; UpdateTime moves it from the first wait total to the
	/// second once it drops below zero.
	/// </summary>
	private int _countDown;
	private WSQueueHall _wsQueueHall;
	/// <summary>
	/// 0 while the first wait total counts down, 1 after the switch to the second total, so the
	/// switch happens only once.
	/// </summary>
	private int _waitTimeType = 0;
	private long _waitTimeTotal = 0;
	private long _waitTimeTotal2 = 0;
	/// <summary>
	/// Direction for the next play of the start-label tween; ShowStartLabel flips it on each call.
	/// </summary>
	private bool _labelTweenControl = true;
	private APresonBattleType _type = APresonBattleType.APresonBattleType_2v2;
	
	/// <summary>
	/// Room capacity: 4 for 2v2, 8 for 4v4. Halved, it is also the limit of one ship type per room
	/// for solo players.
	/// </summary>
	private int _roomPlayerCount = 8;
	/// <summary>
	/// Timer elapses not yet applied; the timer thread writes it through Interlocked, and Update
	/// drains it.
	/// </summary>
	private int _ticks;
	
	private List<QueueRoomInfo> _queueRoomlist;
	
	
	public void Init(APresonBattleType type, OnMatchCanel cancelEvent, OnChangeShip changeShipEvent, string shipName)
	{
		_2v2CellPrefab = (GameObject)Resources.Load("UI/QueueHall/2v2cell");
		_4v4CellPrefab = (GameObject)Resources.Load("UI/QueueHall/4v4cell");
		
		_wsQueueHall = Game.getGame()._wsQueueHall;
		this.transform.localPosition = new Vector3(0, 0, -200);
		
		// System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler only counts
		// ticks; ReTimer keeps the timer stopped until BeginTimer is called.
		_timer = new Timer(1000);  
		_timer.Elapsed += new ElapsedEventHandler(CountTick);
		
		_waitTimeType = 0;
		_type = type;
		
		// Any other battle type keeps the previous capacity, 8 by default.
		if (_type == APresonBattleType.APresonBattleType_2v2)
		{
			_roomPlayerCount = 4;
		}
		else if (_type == APresonBattleType.APresonBattleType_4v4)
		{
			_roomPlayerCount = 8;
		}
		
		_cancelEvent = cancelEvent;
		_changeShipEvent = changeShipEvent;
		_queueRoomlist = new List<QueueRoomInfo>();
		
		SetChangeButLabel(Localization.instance.Get("QueueHall_SwitchShips"));
		ReTimer();
		UpdateView();
	}
	
	/// <summary>
	/// Rebuilds the room list from scratch on each call, teams first and then solo players. Each
	/// entry goes into the first existing room that accepts it, or else into a new room numbered by
	/// its position, starting at 1. Placement follows list order, so the same queue always yields
	/// the same rooms.
	/// </summary>
	public void UpdateQueueRoomList()
	{
		if (_wsQueueHall == null)
		{
			return;
		}
		if (_queueRoomlist == null) {
			_queueRoomlist = new List<QueueRoomInfo> ();
		} else {
			_queueRoomlist.Clear();
		}
		
		foreach(QueueTeamInfo teamInfo in _wsQueueHall._teamList)
		{
			bool placed = false;
			foreach(QueueRoomInfo roomInfo in _queueRoomlist)
			{
				// A team must fit whole: with capacity 4, a room of 2 and a team of 3 give 5 > 4,
				// so the room is skipped.
				if (roomInfo._playerList.Count + teamInfo._playerList.Count > _roomPlayerCount)
				{
					continue;
				}
				// The first player's ship type stands for the room. A team joins only a room of
				// another ship type, which relies on every room holding at least one player.
				int roomShipType = roomInfo._playerList[0]._shipType;
				
				if (teamInfo._shipType == roomShipType)
				{
					continue;
				}
				
				// Every member gets the team's shared _time rather than a time of their own.
				foreach(QueuePlayerInfo teamP in teamInfo._playerList)
				{
					QueueRoomPlayerInfo info = new QueueRoomPlayerInfo();
					info._isTeam = true;
					info._nickName = teamP._nickName;
					info._playerId = teamP._playerId;
					info._shipType = teamP._shipType;
					info._time = teamInfo._time;
					
					roomInfo._playerList.Add(info);
				}
				
				placed = true;
				break;//跳出队列循环
			}
			
			if (!placed)
			{
				//创建一个队列
				QueueRoomInfo roomInfo = new QueueRoomInfo();
				roomInfo._roomId = _queueRoomlist.Count + 1; //编号
				roomInfo._playerList = new List<QueueRoomPlayerInfo>();
				
				
				foreach(QueuePlayerInfo teamP in teamInfo._playerList)
				{
					QueueRoomPlayerInfo info = new QueueRoomPlayerInfo();
					info._isTeam = true;
					info._nickName = teamP._nickName;
					info._playerId = teamP._playerId;
					info._shipType = teamP._shipType;
					info._time = teamInfo._time;
					
					roomInfo._playerList.Add(info);
				}
				
				_queueRoomlist.Add(roomInfo);
			}
			
		}
		
		///单挑队列
		foreach(QueuePlayerInfo personalInfo in _wsQueueHall._presonalList)
		{
			bool placed = false;
			foreach(QueueRoomInfo roomInfo in _queueRoomlist)
			{
				if (roomInfo._playerList.Count >= _roomPlayerCount)
				{
					continue;
				}
				
				// A solo player is refused where his ship type already fills half the capacity. In
				// 2v2 (capacity 4), a room with two players of that type is skipped even if it has
				// a free seat.
				if (roomInfo.GetCurShipTypeCount(personalInfo._shipType) >= _roomPlayerCount / 2)
				{
					continue;
				}
				
				QueueRoomPlayerInfo info = new QueueRoomPlayerInfo();
				info._isTeam = false;
				info._nickName = personalInfo._nickName;
				info._playerId = personalInfo._playerId;
				info._shipType = personalInfo._shipType;
				info._time = personalInfo._time;
				
				roomInfo._playerList.Add(info);
				
				placed = true;
				break;//跳出队列循环
			}
			
			if (!placed) {
				//创建一个队列
				QueueRoomInfo roomInfo = new QueueRoomInfo ();
				roomInfo._roomId = _queueRoomlist.Count + 1; //编号
				roomInfo._playerList = new List<QueueRoomPlayerInfo>();
				
				QueueRoomPlayerInfo info = new QueueRoomPlayerInfo();
				info._isTeam = false;
				info._nickName = personalInfo._nickName;
				info._playerId = personalInfo._playerId;
				info._shipType = personalInfo._shipType;
				info._time = personalInfo._time;
				
				roomInfo._playerList.Add(info);
				
				_queueRoomlist.Add (roomInfo);
			}
		}
		
		Debug.Log ("room num ==="+_queueRoomlist.Count);
	}
	
	/// <summary>
	/// Restarts both counters and the first wait phase from the cached first total, without
	/// touching the timer.
	/// </summary>
	public void ForceInitTime() {
		_useTime = 0;
		// The long is cast to int before dividing, e.g. 90000 ms gives 90 seconds.
		_countDown = (int)_waitTimeTotal / 1000;
		_waitTimeType = 0;
	}
	
	void UpdateView() {
		if (_wsQueueHall == null) {
			return;
		}
		
		UpdateQueueRoomList();
			
			
		// The countdown restarts only when a total has changed, so a redraw with the same totals
		// leaves the running countdown alone.
		if (_waitTimeTotal != _wsQueueHall._waitTimeTotal || _wsQueueHall._waitTimeTotal2 != _waitTimeTotal2) 
		{
			_countDown = (int)_wsQueueHall._waitTimeTotal / 1000;
			_waitTimeTotal = _wsQueueHall._waitTimeTotal;
			_waitTimeTotal2 = _wsQueueHall._waitTimeTotal2;
		}
		_warCountLabel.text = _wsQueueHall.GetQueueHallWarCount().ToString();
		_subCountLabel.text = _wsQueueHall.GetQueueHallSubCount().ToString();
		
		
		//判断 这个房间是否有自己
		int inqueue =  _wsQueueHall.GetSelfInQueueType();
		if (inqueue == 0) {
			setButton(_exitButton, true);
			setButton(_shipButton, true);
		} else if (inqueue == 1) {
			setButton(_exitButton, false);
			setButton(_shipButton, false);
		}  else if (inqueue == 2)  {
			setButton(_exitButton, true);
			setButton(_shipButton, false);
		}
		
		_roomListTable.setDelegate(this);
		_roomListTable.reloadData();
	}
	
	/// <summary>
	/// Nulls the cancel callback first so closing cannot trigger it, then stops and disposes the
	/// timer. It then shrinks the view from full size to zero; when the tween finishes, it calls
	/// destroy on this object by name.
	/// </summary>
	public void AutoClose()
	{
		_cancelEvent = null;
		ReTimer();
		_timer.Dispose();
		
		_tweenScale.from = new Vector3(1.0f, 1.0f, 1.0f);
		_tweenScale.to = new Vector3(0.0f ,0.0f, 0.0f);
		_tweenScale.eventReceiver = this.gameObject;
		_tweenScale.callWhenFinished = "destroy";
		_tweenScale.enabled = true;
		_tweenScale.Reset();
	}
		
	public void BeginTimer() {
		_timer.AutoReset = true;
		_timer.Enabled = true;
	}
	
	private void ReTimer() {
		_useTime = 0;
		_timer.AutoReset = false;
		_timer.Enabled = false;
	}
	
	/// <summary>
	/// Runs on the timer's thread, so it touches no Unity objects.
	/// </summary>
	void CountTick(object source, ElapsedEventArgs e) {
		System.Threading.Interlocked.Increment(ref _ticks);
	}
	
	void Update() {
		// Exchange reads and zeroes the pending ticks in one step, so ticks that arrive meanwhile
		// are kept for the next frame; each tick advances the clocks by one second.
		for (int n = System.Threading.Interlocked.Exchange(ref _ticks, 0); n > 0; --n) {
			UpdateTime(null, null);
		}
	}
	
	/// <summary>
	/// With a first total of 3000 ms the countdown goes 3, 2, 1, 0, -1, and the next tick loads the
	/// second total. When that phase falls below zero the countdown stays at -1, because
	/// _waitTimeType is already 1.
	/// </summary>
	void UpdateTime(object source, ElapsedEventArgs  e) {
		_useTime += 1;
		if (_countDown < 0) {
			if (_waitTimeType == 0) {
				_countDown = (int)_waitTimeTotal2 / 1000;
				++_waitTimeType;
			}
		} else {
			_countDown -= 1;
		}
		UpdateWaitTime();
	}
	
	void OnEnable() {
		Game.getGame().setDelegate(5542, new OnEventWithNoArgs(callBack5542));
		Game.getGame().setDelegate(5540, new OnEventWithNoArgs(callBack5540));
	}
	
	protected override void OnDisable() {
		base.OnDisable();
		Game.getGame().cancelDelegate(5542, new OnEventWithNoArgs(callBack5542));
		Game.getGame().cancelDelegate(5540, new OnEventWithNoArgs(callBack5540));
	}
	
	/// <summary>
	/// Disables the collider and hides the button; null buttons are ignored.
	/// </summary>
	private void setButton(GameObject button, bool enable) {
		if (button != null) {
			button.collider.enabled =enable;
			NGUITools.SetActive(button, enable);
		}
	}
	
	public void UpdateWaitTime()
	{
		// Zero and negative values both show "--", so the labels never display a zero time.
		if (_countDown > 0)
		{
			_countDownLabel.text = UsefulMath.getTime(_countDown * 1000);
		}
		else
		{
			_countDownLabel.text = "--";
		}
		if (_useTime > 0)
		{
			_useTimeLabel.text = UsefulMath.getTime(_useTime * 1000);
		}
		else
		{
			_useTimeLabel.text = "--";
		}
	}
	
	private void destroy() {
		Destroy(this.gameObject);
	}
	
	private void CanelClick() {
		if (_cancelEvent != null) {
			_cancelEvent.Invoke();
		}
	}
	
	private void ChangeShipClick() {
		if (_changeShipEvent != null) {
			_changeShipEvent.Invoke();
		}
	}
	
	private void callBack5542() {
		ShowStartLabel();
	}
	
	private void callBack5540() {
		UpdateView();
	}
	
	/// <summary>
	/// Creates a new cell under the table on each call and stores it on its room so the room can
	/// reach its view. A type other than 2v2 or 4v4 returns null, and an index past the list yields
	/// a cell with no data.
	/// </summary>
	public OWTableViewCell configCellAtIndex(UITable table, int index) {
		
		QueueRoomshow roomshow = null;
		if (_type == APresonBattleType.APresonBattleType_2v2)
		{
			roomshow = NGUITools.AddChild(table.gameObject, _2v2CellPrefab).GetComponent<QueueRoomshow>();
		}
		else if (_type == APresonBattleType.APresonBattleType_4v4)
		{
			roomshow = NGUITools.AddChild(table.gameObject, _4v4CellPrefab).GetComponent<QueueRoomshow>();
		}
		
		if (roomshow != null && index < _queueRoomlist.Count) {
			roomshow.InitData(_queueRoomlist[index]);
			_queueRoomlist[index]._queueRoomshow = roomshow;
		}
		
		return roomshow;
	}
	
	public int numberOfCellInTableView(UITable table) {
		if (_queueRoomlist == null) {
			return 0;
		}
		return _queueRoomlist.Count;
	}
	
	private void WSMessageBoxCallback(int userData, int btIndex)
	{
		WSMessageBoxTag tag = (WSMessageBoxTag)userData;
		switch(tag)
		{
		default:
			break;
		}
	}
	
	private void SetChangeButLabel(string str) {
		if (_shipButton != null) {
			UILabel cLabel = _shipButton.GetComponentInChildren<UILabel>();
			if (cLabel != null) {
				cLabel.text = str;
			}
		}
	}
	
	/// <summary>
	/// Alternates the tween direction on each call. From rest it plays forward; if the finish
	/// callback is ShowStartLabel, it then plays in reverse and sets ResetStartLabel as the next
	/// callback. ResetStartLabel hides the label and restores ShowStartLabel, so each cycle is
	/// forward, reverse, hide.
	/// </summary>
	public void ShowStartLabel()
	{
		UILabel label = _startLabel.GetComponent<UILabel>();
		label.enabled = true;
		label.text = Localization.instance.Get("QueueHall_BattleJustBegun");
		
		TweenColor tween = _startLabel.GetComponent<TweenColor>();
		tween.Play(_labelTweenControl);
		_labelTweenControl = !_labelTweenControl;
		if (_labelTweenControl)
		{
			tween.callWhenFinished = "ResetStartLabel";
		}
	}
	
	public void ResetStartLabel()
	{
		UILabel label = _startLabel.GetComponent<UILabel>();
		label.enabled = false;
		
		TweenColor tween = _startLabel.GetComponent<TweenColor>();
		tween.callWhenFinished = "ShowStartLabel";
		
		_labelTweenControl = true;
	}
}

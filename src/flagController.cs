/*
 * Lets the local player pick one of their flag buttons, lay that flag on the ground, and see every
 * player's flags as world markers and as edge indicators. OnClickFlag selects a flag and sets
 * isFlagSetting. A touch release in OnEvent or a call to NotifyFlagLayPosition then leads to
 * LaySuccess, which sends cmd 5401 and records the flag through AddFlagItem. Server 5401 updates
 * arrive through callbackProt5401, which is registered in OnEnable, and also go through
 * AddFlagItem. AddFlagItem only sets isFlagUpdate; the next Update rebuilds markers and buttons,
 * ticks cooldown bars and places indicators for flags outside _rect.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class flagController : OperateComponent {
	/// <summary>
	/// Parent of the flag buttons; GetFlagButton expects each UIButtonMessage child to be named by
	/// its numeric flag id.
	/// </summary>
	public GameObject flags;
	public GameObject flagGuiParent;

	/// <summary>
	/// -1 means no flag is selected. curFlagPoint is a world position whose x and z are sent to the
	/// server as x and y.
	/// </summary>
	int curFlagId = -1;
	Vector3 curFlagPoint = Vector3.zero;
	/// <summary>
	/// Set in Start to a horizontal plane at y = 1, since Unity planes hold points where
	/// dot(normal, p) + d = 0; touch positions are projected onto it.
	/// </summary>
	Plane planeToDrawOn;
	/// <summary>
	/// isFlagSetting stays true from selecting an unplaced flag until it is laid or cancelled; lay
	/// requests are ignored otherwise. isFlagUpdate defers the model and button rebuild to the next
	/// Update.
	/// </summary>
	bool isFlagSetting = false;
	bool isFlagUpdate = false;

	float delayTimeCount = 0.0f;
	/// <summary>
	/// While this stays false, Update calls InitFlagButton on every frame that flags is active.
	/// </summary>
	bool isInit = false;

	/// <summary>
	/// Screen-space area used both as the valid tap area for laying flags and as the visible region
	/// that decides when an edge indicator shows.
	/// </summary>
	Rect _rect = new Rect(0, 80, Game.ScreenSize().x-266, Game.ScreenSize().y-80);
	bool _isDraw;

	#region signup
	GameObject _feedbackPre;
	/// <summary>
	/// The prefix is empty, so flag id 3 gives the sprites "3", "3_down" and "3_lay".
	/// </summary>
	string mFlagImgName = string.Empty;
	string mFlagImgDownName = "_down";
	string mFlagImgLayName = "_lay";
	string mFlagName = "flag";
	string mFlagPrefabName = "signup_";
	#endregion

	/// <summary>
	/// Holds one entry per (player id, flag id) pair, other players' flags included.
	/// </summary>
	List<sProtFlag> flagList = new List<sProtFlag>();
	
	/// <summary>
	/// Phones keep the right 266 px and top 80 px out of the area; other devices use the full width
	/// below the top 190 px.
	/// </summary>
	void Start () {
		if (Game.getGame().currentDevice == DeviceType.phone)
		{
			_rect = new Rect(0,80, Game.ScreenSize().x-266,Game.ScreenSize().y - 80);
		}
		else
		{
			_rect = new Rect(0, 190, Game.ScreenSize().x, Game.ScreenSize().y-190);
		}

		planeToDrawOn = new Plane(Vector3.up, -1.0f);
	}

	/// <summary>
	/// Flag id 2 loads "flag/signup_2". The "Sign" instance is parented to it, so destroying the
	/// flag model also removes the sign.
	/// </summary>
	private GameObject AddFlagMode( int flagId, Vector3 v)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("flag/"+mFlagPrefabName + flagId), v, Quaternion.identity);
		GameObject singObj = (GameObject)Instantiate(Resources.Load("flag/"+"Sign"), v, Quaternion.identity);
		singObj.transform.parent = obj.transform;

		return obj;
	}

	/// <summary>
	/// Builds the edge indicator under flagGuiParent with a reset local transform and the parent's
	/// layer. It routes clicks to OnClickFlagGui and names all its sprites after the flag id. It
	/// starts inactive; UpdateFlagScreenPos decides when it shows.
	/// </summary>
	private GameObject AddFlagGui(sProtFlag flag)
	{
		GameObject obj = (GameObject)Instantiate (Resources.Load("UI/flagGui"), flag._flagMode.transform.position,Quaternion.identity);
		if (obj != null && flagGuiParent != null)
	    {
			Transform t = obj.transform;
			t.parent = flagGuiParent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;

			obj.layer = flagGuiParent.layer;

			obj.name = "flagGui" + flag._flagItem._flagId;

			UIButtonMessage1 msg = obj.AddComponent<UIButtonMessage1> ();
			if (msg != null) {
				msg.target = this.gameObject;
				msg.functionName = "OnClickFlagGui";
			}
			
			UIImageButton button = obj.GetComponent<UIImageButton>();
			if (button != null)
			{
				button.hoverSprite = flag._flagItem._flagId.ToString();
				button.normalSprite = flag._flagItem._flagId.ToString();
				button.pressedSprite = flag._flagItem._flagId.ToString();
				button.target.spriteName = flag._flagItem._flagId.ToString();
				button.target.MakePixelPerfect();
			}
			
			obj.SetActiveRecursively(false);
		}

		return obj;
	}
	
	/// <summary>
	/// State 0 is idle, 1 is selected for placing and 2 is laid; any other state falls back to the
	/// plain name.
	/// </summary>
	private string GetButtonImgName(sProtFlag flag)
	{
		if (flag._state == 0)
		{
			return mFlagImgName + flag._flagItem._flagId;
		}
		else if (flag._state == 1)
		{
		   return  mFlagImgName + flag._flagItem._flagId + mFlagImgDownName;
		}
		else if (flag._state == 2)
		{
		   return  mFlagImgName + flag._flagItem._flagId + mFlagImgLayName;
		}
		return mFlagImgName + flag._flagItem._flagId;

	}

	void Update () {

		// The rebuild runs first so that newly added flags have their objects before their screen
		// positions are updated below.
		if (isFlagUpdate) 
		{
			UpdateFlag();
			UpdateFlagsButton();
			isFlagUpdate = false;
		}

		if (flagList != null) {
			foreach (sProtFlag flag in flagList)
			{
				// With _cdTime 10000, _cdTime / 1000 gives a 10 s cooldown; 4 s left gives a bar
				// value of 4 / 10 = 0.4. Expired or idle flags show 0.
				if (flag._cd > 0.0f) {
					flag._cd -= CTimer.getDeltaTime ();
					if (flag._cd <= 0) {
						SetCDProgressBar(flag._flagButton,0);
					} else {
						float v=flag._cd/(Game.getGame ().info5120._cdTime/1000.0f);
						SetCDProgressBar(flag._flagButton,v);
					}
				} else {
					SetCDProgressBar(flag._flagButton,0);
				}
			}
		}
		
		if (flags.active == true && isInit == false) 
		{
			InitFlagButton ();
		}

		if(flagList != null && flagList.Count > 0)
		{
			UpdateFlagScreenPos ();
		}
	}
	
	/// <summary>
	/// Returns the button whose GameObject name parses to id, or null if there is none.
	/// </summary>
	private GameObject GetFlagButton(int id)
	{
		if ( flags == null )
		{
			Debug.Log("buttonMessagelist  flags null____________________");
			return null;
		}

		UIButtonMessage[] buttonMessagelist = flags.GetComponentsInChildren<UIButtonMessage>();
		if (buttonMessagelist == null) return null;
		foreach (UIButtonMessage button in flags.GetComponentsInChildren<UIButtonMessage>())
		{ 
			int objId = int.Parse(button.transform.gameObject.name);

			if (objId == id)
			{
				return button.transform.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Effective 0 destroys the marker and indicator. Effective 1 creates the marker or moves it to
	/// (x, 0.02, y), since the server's y is world z. The owner's nickname label is set only when
	/// the marker is created.
	/// </summary>
	private void UpdateFlag()
	{
		
		foreach (sProtFlag flag in flagList) 
		{
			if (flag._flagItem._effective == 0)
			{
				if (flag._flagMode != null)
				{
					Destroy(flag._flagMode);
					flag._flagMode = null;

					Destroy(flag._flagGui);
					flag._flagGui = null;
				}
			}
			else if ( flag._flagItem._effective == 1)
			{
				if (flag._flagMode == null) {
					flag._flagMode = AddFlagMode (flag._flagItem._flagId, new Vector3 (flag._flagItem._x, 0.02f, flag._flagItem._y));
					signupCom com = flag._flagMode.GetComponent<signupCom> ();
					if (com != null) {
						com.SetLabel (Game.getGame().getPlayerNickname (flag._flagItem._playerId));
					}
				} else {
					flag._flagMode.transform.position = new Vector3 (flag._flagItem._x, 0.02f, flag._flagItem._y);

				}

				if(flag._flagGui == null)
				{
					flag._flagGui = AddFlagGui(flag);
				}
			}
		}
	}

	/// <summary>
	/// Leaves setting mode and sets each of the player's own flags to 0 if unplaced or 2 if placed;
	/// other players' flags are skipped.
	/// </summary>
	private void ResetFlagsButton()
	{
		isFlagSetting = false;
		foreach (sProtFlag flag in flagList) 
		{
			if(flag._isMy == false)continue;

			if (flag._flagItem._effective == 0)
			{
				flag._state=0;
			}
			else if ( flag._flagItem._effective == 1)
			{
				flag._state=2;
			}
		}
	}

	/// <summary>
	/// Only own flags that have a button get their sprite refreshed from _state.
	/// </summary>
	private void UpdateFlagsButton()
	{
		foreach (sProtFlag flag in flagList) 
		{
			if(flag._isMy == false)continue;
			if(flag._flagButton == null)continue;
			UISlicedSprite sp = flag._flagButton.GetComponentInChildren<UISlicedSprite>();
			if(sp)
			{
				sp.spriteName = GetButtonImgName(flag);
				sp.MakePixelPerfect();
			}
		}
	}

	/// <summary>
	/// Yields one frame per count before acting, so delayFix 1 runs the cancel on the next frame.
	/// </summary>
	IEnumerator DelayFixedUpdate(int type,int delayFix)
	{
		while (true)
		{
			if (delayFix <= 0)
				break;
			
			delayFix--;
			yield return null;
		}
		
		if (type == 1)
		{
			CancelCurrentButton();
		}
	}
	
	/// <summary>
	/// The selection is cancelled one frame later instead of inside this click callback.
	/// </summary>
	void OnClickSign(UITweener buttonTween)
	{
		StartCoroutine(DelayFixedUpdate(1, 1));
	}
	
	private void CancelCurrentButton()
	{
		curFlagId= -1;
		curFlagPoint = Vector3.zero;
		ResetFlagsButton ();
		UpdateFlagsButton ();
	}

	
	/// <summary>
	/// Finds the flag whose indicator was clicked and has GameGUI follow its world marker.
	/// </summary>
	void OnClickFlagGui(GameObject obj)
	{

		if(flagList == null)return;

		foreach (sProtFlag flag in flagList) 
		{
			if(flag._flagGui == obj)
			{
				GetComponent<GameGUI>().Follow(flag._flagMode.transform);
				break;
			} 
		}
	}

	void OnClickFlag(string flagIdStr)
	{
		// Resetting first means at most one own flag shows as selected after this click.
		ResetFlagsButton ();

		int id = int.Parse (flagIdStr);

		sProtFlag flag = QuestFlagItem (Game.getGame ().playid, id);
		
		// An own flag the server has not reported yet gets a local, unplaced entry.
		if (flag == null) 
		{
			flag = new sProtFlag();
			flag._flagItem = new sProt5401 ();
			flag._flagItem._playerId = Game.getGame ().playid;
			flag._flagItem._flagId = id;
			flag._flagItem._x = 0;
			flag._flagItem._y = 0;
			flag._flagItem._type = 0;
			flag._flagItem._effective = 0;
			flag._cd = 0.0f;
			flag._isMy = true;
			flag._flagButton = GetFlagButton (id);

			flagList.Add(flag);
		}

		if (flag._cd > 0) 
		{ 
			return;
		}
		// _cd is at most zero here, so this clears any negative leftover from the countdown.
		flag._cd = 0.0f;

		if (flag._flagItem._effective == 0) {

			// Clicking the selected unplaced flag again deselects it. Any other unplaced flag
			// becomes the selection and enters setting mode.
			if (curFlagId == id && curFlagId != -1) 
			{ 
				isFlagSetting = false;
				flag._state = 0;
				curFlagId = -1;
				curFlagPoint = Vector3.zero;
			} else 
			{
				curFlagId = id;
				curFlagPoint = new Vector3 (flag._flagItem._x, 0, flag._flagItem._y);
				isFlagSetting = true;
				flag._state = 1;
			}

		} else if (flag._flagItem._effective == 1) {
			// A placed flag is withdrawn by sending effective 0. Its local entry stays effective 1
			// until the server's 5401 reply comes back through callbackProt5401.
			flag._state = 0;
			Send5401 (0, id, new Vector3 (flag._flagItem._x, 0, flag._flagItem._y));

		}
		
		UpdateFlagsButton ();
	}
	
	/// <summary>
	/// Looks the type up in info5120's flag list and returns 0 for an unknown id.
	/// </summary>
	private int GetFlagItemType( int flagId)
	{
		foreach (sProt5120Item item in Game.getGame ().info5120._flagsList) {
			if (item._flagId == flagId)
			{
				return item._flagType;
			}
		}
		return 0;
	}

	/// <summary>
	/// Linear search on both player id and flag id; returns null when no entry matches.
	/// </summary>
	private sProtFlag QuestFlagItem(long playId,int flagId)
	{
		if (flagList == null) return null;
		foreach (sProtFlag item in flagList) {
			if( playId == item._flagItem._playerId && flagId == item._flagItem._flagId)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Updates or adds the entry. Ownership and the button link are fixed only when the entry is
	/// created; all later calls overwrite just the item fields.
	/// </summary>
	public void AddFlagItem(sProt5401 i5401)
	{
		if (flagList == null) {
			flagList = new List<sProtFlag>();
		}
		sProtFlag flag = QuestFlagItem (i5401._playerId, i5401._flagId);
		if (flag == null) 
		{
			flag = new sProtFlag(); 
			flag._flagItem = new sProt5401 ();
			flag._cd = 0;
			if (Game.getGame().playid == i5401._playerId)
			{
				flag._isMy = true;
				flag._flagButton = GetFlagButton (i5401._flagId);
			}
			else
			{
				flag._isMy = false;
				flag._flagButton = null;
			}

			flagList.Add(flag);
		}

		flag._flagItem._playerId = i5401._playerId;
		flag._flagItem._flagId = i5401._flagId;
		flag._flagItem._x = i5401._x;
		flag._flagItem._y = i5401._y;
		flag._flagItem._type = i5401._type;
		flag._flagItem._effective = i5401._effective;
		// Lets UpdateFlagScreenPos show the indicator again until the flag has been seen inside
		// _rect.
		flag._isflagGuiShow = false;

		// Placing a flag posts a message with the owner's name, chosen by flag type; types outside
		// the three cases post nothing.
		if (i5401._effective == 1) {
			string str = Localization.instance.Get ("InGame_At") + "(" + (int)i5401._x + "," + (int)i5401._y + ")";
			switch ((enumFlagType)i5401._type) {
			case enumFlagType.move:
				Game.getGame ().AddFlagMsg ("[9bff6f]" + Game.getGame().getPlayerNickname(i5401._playerId) + "[fffac8]",Localization.instance.Get ("InGame_SetAMoveFlag"));
				break;
			case enumFlagType.defence:
				Game.getGame ().AddFlagMsg ("[9bff6f]" + Game.getGame().getPlayerNickname(i5401._playerId) + "[fffac8]",Localization.instance.Get ("InGame_SetADefenseFlag"));
				break;
			case enumFlagType.attack:
				Game.getGame ().AddFlagMsg ("[9bff6f]" + Game.getGame().getPlayerNickname(i5401._playerId) + "[fffac8]",Localization.instance.Get ("InGame_SetAAttackFlag"));
				break;
			}
		}
		isFlagUpdate = true;
	}


	/// <summary>
	/// Own placements are skipped because LaySuccess has already recorded them locally. Other
	/// players' updates and any removal are applied.
	/// </summary>
	public void callbackProt5401()
	{
		sProt5401 flag = Game.getGame ().info5401;
		if (flag._playerId != Game.getGame ().playid || flag._effective == 0) {
			AddFlagItem (flag);
		}
	}
	
	/// <summary>
	/// Uses the current selection, so callers must run it before curFlagId and curFlagPoint are
	/// reset. No callback is given; the result arrives through the 5401 delegate.
	/// </summary>
	private void Send5401(int effective)
	{
		JSONObject jsonObj = new JSONObject(JSONObject.Type.OBJECT);
		jsonObj.AddField("cmd", 5401);
		jsonObj.AddField("flagId", curFlagId);
		jsonObj.AddField("x", Game.FloatToInt(curFlagPoint.x));
		jsonObj.AddField("y", Game.FloatToInt(curFlagPoint.z));
		jsonObj.AddField("effective", effective);
		string tmp = jsonObj.print ();
					
		Game.getGame().getRequest().SendGet(jsonObj, null);
	}
	
	private void Send5401(int effective,int FlagId,Vector3 FlagPoint)
	{
		JSONObject jsonObj = new JSONObject(JSONObject.Type.OBJECT);
		jsonObj.AddField("cmd", 5401);
		jsonObj.AddField("flagId", FlagId);
		jsonObj.AddField("x", Game.FloatToInt(FlagPoint.x));
		jsonObj.AddField("y", Game.FloatToInt(FlagPoint.z));
		jsonObj.AddField("effective", effective);
		string tmp = jsonObj.print ();
		
		Game.getGame().getRequest().SendGet(jsonObj, null);
	}

	/// <summary>
	/// Only works in setting mode while drawing is allowed. A single touch that ends inside _rect
	/// is projected through opCam onto planeToDrawOn and laid there.
	/// </summary>
	public void OnEvent(bool isDraw)
	{
		_isDraw = isDraw;

		if (!_isDraw || !isFlagSetting)
			return;

		Touch t = new Touch ();
		if (Input.touches.Length > 0) {
			t = Input.touches [0]; 
		}
		// 按下
		if (Input.touchCount == 1 && t.phase == TouchPhase.Began) {
			
		}
		
		// 移动
		if (Input.touchCount == 1 && t.phase == TouchPhase.Moved) {
			
		}
		// 释放
		if (Input.touchCount == 1 && t.phase == TouchPhase.Ended && VerifyRect(_rect,Input.mousePosition)) {
			Vector3 curWorldPoint = UsefulMath.ScreenPointToWorldPointOnPlane (Input.mousePosition, planeToDrawOn,opCam);
			curFlagPoint = curWorldPoint;
			
			LaySuccess ();
		}
	}

	/// <summary>
	/// OnDisable undoes both registrations, so a disabled controller receives no server flag
	/// updates.
	/// </summary>
	void OnEnable(){
		FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerUp += OnFingerUp;

		Game.getGame().setDelegate(5401, callbackProt5401);
	}
	
	void OnDisable(){
		FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerUp -= OnFingerUp;

		Game.getGame().cancelDelegate(5401, callbackProt5401);
	}
	
	void OnFingerDown( int fingerIndex, Vector2 fingerPos )
	{
	}
	
	void OnFingerUp( int fingerIndex, Vector2 fingerPos, float timeHeldDown )
	{
	}
	
	/// <summary>
	/// Another way to lay the selected flag at a given world position; it is ignored outside
	/// setting mode.
	/// </summary>
	public void NotifyFlagLayPosition(Vector3 pos)
	{ 
		if (isFlagSetting) 
		{
			curFlagPoint = pos;
			
			LaySuccess ();
		}
	}
	
	/// <summary>
	/// Sends effective 1 and then mirrors the placement locally through AddFlagItem, because
	/// callbackProt5401 drops the player's own placements. The selection is cleared only after both
	/// have read curFlagId and curFlagPoint.
	/// </summary>
	private void LaySuccess()
	{
		Game.getGame().playSound(audio,enumSound.dropSign);
		PlayFeedbackAni (curFlagPoint, new Color (1, 0, 0, 1));
		isFlagSetting = false;
		sProtFlag flag = QuestFlagItem (Game.getGame().playid, curFlagId);
		flag._cd = Game.getGame().info5120._cdTime/1000;
		flag._state = 2;
		
		Send5401 (1);

		sProt5401 i5401 = new sProt5401 ();
		i5401._flagId = curFlagId;
		i5401._x = curFlagPoint.x;
		i5401._y = curFlagPoint.z;
		i5401._effective = 1;
		i5401._playerId = Game.getGame().playid;
		i5401._type = GetFlagItemType (curFlagId);

		AddFlagItem (i5401);

		curFlagId = -1;
		curFlagPoint = Vector3.zero;

		UpdateFlagsButton ();
	}

	/// <summary>
	/// The prefab is loaded once and cached. The marker is placed at y = 0.1, and its first
	/// MeshRenderer's material gets the tint.
	/// </summary>
	private GameObject PlayFeedbackAni(Vector3 pos, Color col)
	{ 
		if (_feedbackPre == null) {
			_feedbackPre = (GameObject)Resources.Load ("Prefabs/side");
		} 
		
		GameObject feedback = (GameObject)Instantiate (_feedbackPre, new Vector3 (pos.x, 0.1f, pos.z), Quaternion.identity);
		
		MeshRenderer meshRender = feedback.GetComponentInChildren<MeshRenderer> ();
		if (meshRender != null) { 
			meshRender.material.SetColor ("_TintColor", col);
		} 
		return feedback;
	}

	/// <summary>
	/// Adds a CDProgressBar under every flag button, starting at 0; SetCDProgressBar later finds it
	/// with GetComponentInChildren.
	/// </summary>
	private void InitCDProgressBar()
	{
		UIButtonMessage[] buttonMessagelist = flags.GetComponentsInChildren<UIButtonMessage>();
		foreach (UIButtonMessage button in buttonMessagelist) {
			GameObject cdprogressbar=(GameObject)Resources.Load("UI/CDProgressBar");
			GameObject g=(GameObject) Instantiate(cdprogressbar);
			g.transform.parent=button.transform;
			g.transform.position=Vector3.zero;
			g.transform.localPosition=Vector3.zero;
			g.transform.localScale=new Vector3(1,1,1);
			
			UISlider slider=g.GetComponent<UISlider>();
			slider.sliderValue=0;
			UIFilledSprite cdSprite=slider.foreground.GetComponent<UIFilledSprite>();
			if(cdSprite!=null){
				cdSprite.spriteName="flag_cd";
				cdSprite.MakePixelPerfect();
			}
		}
	}
	
	private void SetCDProgressBar(GameObject obj,float sliderValue)
	{
		if ( obj != null )
		{
			UISlider sl=obj.transform.GetComponentInChildren<UISlider>();
			if(sl!=null){
				sl.sliderValue=sliderValue;
			}
		}
	}

	/// <summary>
	/// Each placed flag is projected to the screen with camera-space z clamped to at least 1, so
	/// points behind the camera still project in front. Off-screen flags that have not been seen
	/// show their indicator on the edge of _rect shrunk by 25 px. Once a flag is seen inside _rect,
	/// its indicator stays hidden until AddFlagItem resets the state.
	/// </summary>
	private void UpdateFlagScreenPos()
	{
		foreach (sProtFlag flag in flagList) 
		{
			if(flag._flagItem._effective == 0)
			{
				if(flag._flagGui!=null)flag._flagGui.SetActiveRecursively(false);
			}
			else if ( flag._flagItem._effective == 1)
			{
				Vector3 FlagPos = new Vector3(flag._flagItem._x, 0 , flag._flagItem._y);
				
				Transform tcam = Game.getGame().getOpCamT();
				
				Vector3 worldPos2Cam = tcam.InverseTransformPoint( FlagPos);
				worldPos2Cam.z = Mathf.Max(worldPos2Cam.z , 1);
				Vector3 screenPos = tcam.camera.WorldToScreenPoint(tcam.TransformPoint(worldPos2Cam));
				screenPos = Game.getGame().recountScreen(screenPos);
				if ( VerifyRect (_rect,screenPos) == false)
				{ 
					
					if(flag._isflagGuiShow == false && flag._flagGui!=null)
					{
						flag._flagGui .SetActiveRecursively(true);
						Vector3 point=GUI_Inter_Pos(new Rect(_rect.x+25, _rect.y+25, _rect.width-50, _rect.height-50),screenPos);
						flag._flagGui.transform.localPosition=point;
					}
					
				} else 
				{ 
					
					if(flag._flagGui!=null){
						flag._isflagGuiShow=true;
						flag._flagGui.SetActiveRecursively(false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Chooses the edge that the ray from the center toward v crosses by comparing k = dx/dy with
	/// width/height. In rect (0,0,200,100), v = (300,60) gives k = 20 &gt; 2, so the right edge is
	/// used and the result is (200,55).
	/// </summary>
	private Vector3 GUI_Inter_Pos(Rect rect,Vector2 v){
		
		Vector2 center=new Vector2(rect.x+(rect.width/2),rect.y+(rect.height/2));
		
		XYline l=UsefulMath.makeLine(center,v);
		
		XYline l1;
		
		float k=(v.x-center.x)/(v.y-center.y);
		float k2=rect.width/rect.height;
		if(v.x>center.x){
			
			if(v.y>center.y){
				if( k>k2){
					l1=UsefulMath.makeLine(new Vector2(rect.width+rect.x,rect.height+rect.y),new Vector2(rect.width+rect.x,rect.y));
				}else{
					l1=UsefulMath.makeLine(new Vector2(rect.x,rect.y+rect.height),new Vector2(rect.width+rect.x,rect.height+rect.y));
				}
			}else{
				if(k>-k2){
					l1=UsefulMath.makeLine(new Vector2(rect.x,rect.y),new Vector2(rect.x+rect.width,rect.y));
				}else{
					l1=UsefulMath.makeLine(new Vector2(rect.width+rect.x,rect.height+rect.y),new Vector2(rect.width+rect.x,rect.y));
				}
			}
			
		}else{
			
			if(v.y>center.y){
				if( k > -k2){
					l1=UsefulMath.makeLine(new Vector2(rect.x,rect.y+rect.height),new Vector2(rect.width+rect.x,rect.height+rect.y));
				}else{
					l1=UsefulMath.makeLine(new Vector2(rect.x,rect.y+rect.height),new Vector2(rect.x,rect.y));
				}
			}else{
				if(k>k2){
					l1=UsefulMath.makeLine(new Vector2(rect.x,rect.y+rect.height),new Vector2(rect.x,rect.y));
				}else{
					l1=UsefulMath.makeLine(new Vector2(rect.x,rect.y),new Vector2(rect.x+rect.width,rect.y));
				}
			}
		}
		
		Vector2 ret= Vector2.zero;
		int intersect=UsefulMath.inter_ll(l1,l,out ret);
		return ret;
		
	}
	
	
	/// <summary>
	/// Bounds are inclusive and only x and y are checked.
	/// </summary>
	private bool VerifyRect(Rect rect,Vector3 pos) 
	{ 
		if ((pos.x < rect.x) || (pos.x > rect.width + rect.x) || (pos.y < rect.y) || (pos.y > rect.y + rect.height))
		{ 
			return false;
		} 
		return true;
	}
}

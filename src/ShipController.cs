/*
 * Replays server-sent turn data for one ship and keeps its markers, bars and effects in step with
 * that data. Awake caches the sibling components and loads prefabs. It also builds a SignPocket
 * holding five detection markers, all hidden. init then adds the judge circle, the mini-map sign,
 * the fade components, the optional fog lamp and the health display. AniBegin or ContinueAniBegin
 * stores a key list, and each AniPlay call plays the next key: it snaps the position, restores
 * HP/OP, shows or hides the ship by how it was found, sets its dive state, starts the move, fire
 * or effect for the key's skill and logs damage to ShipHealth. ReconnectionInit applies a single
 * key at once, with no animation, and uses the key's current HP/OP instead of the pre-step values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Unity adds these components when the script is attached, so the GetComponent calls in Awake and
/// the audio property always find a component.
/// </summary>
[RequireComponent (typeof(AudioSource))]  
[RequireComponent (typeof(ShipDiveFloatComponent))]  
[RequireComponent (typeof(ShipHealth))]  
[RequireComponent (typeof(ShipFireComponent))]  
[RequireComponent (typeof(ShipMoveComponent))]  
[RequireComponent (typeof(BoxCollider))]  
public class ShipController : MonoBehaviour 
{
	private Transform myTransform;
	/// <summary>
	/// Stays -1 until init reads it from the ship table, so comparisons made before init match no
	/// ship type.
	/// </summary>
	private int shipType=-1;
	private ShipHealth shipHealthCom;
	private ShipFireComponent shipFireCom;
	private ShipDiveFloatComponent shipDFCom;
	
	//飘光圈
	[HideInInspector]
	public ShipInforDisplayer piDis;
	
	SignPocket signPocket;
	GameObject judgeCircle;
	GameObject judgeCircle_Mine;
	GameObject sign;
	GameObject findBySonar1;
	GameObject findBySonar2;
	GameObject findBySonar3;
	GameObject findBySonar4;
	GameObject findByBuoy;
	private GameObject AddO2Effect;
	
	//技能
	[HideInInspector]
	public Dictionary<string,int> skillList;
	
	//船体状态
	[HideInInspector]
	public State shipState;
	
	//判定圈
	JudgeCircle jCircle;
	
	[HideInInspector]
	public string shipName;
	[HideInInspector]
	public int shipId;
	[HideInInspector]
	public long _playId;
	//判断是否是前进时发现对方阶段
	public bool isFindType=false;
	
	/// <summary>
	/// Set only by AniBegin or ContinueAniBegin; AniPlay and NextProt5106Key index into it, so one
	/// of those two must run first.
	/// </summary>
	private sProt5106List _s5106list;
	/// <summary>
	/// Index of the key being played; -1 means none yet, because AniPlay increments it before
	/// reading.
	/// </summary>
	private int _curAinIndex = -1;
	/// <summary>
	/// Copied from each played key; 1 means dead, and isDie compares against exactly 1.
	/// </summary>
	private byte _isDie;
	/// <summary>
	/// Disturb effect object and the number of further AniPlay steps it survives; setDisturbed sets
	/// both and AniPlay counts down and destroys.
	/// </summary>
	private GameObject curDisturb;
	private int disturbFrames;
	private Stack stack;
	
	/// <summary>
	/// Last value given to setVisible; AniPlay checks it to decide whether a ship that just became
	/// visible needs re-aiming and fresh bars.
	/// </summary>
	[HideInInspector]
	public bool isVisible=true;
	
	/// <summary>
	/// Runs before init, which relies on signPocket and the judge circle prefabs loaded here; audio
	/// falls off linearly out to 100 units.
	/// </summary>
	void Awake() 
	{
		myTransform = transform;
		audio.maxDistance = 100.0f;
		audio.rolloffMode = AudioRolloffMode.Linear;
		
		shipHealthCom = GetComponent<ShipHealth>();
		shipFireCom = GetComponent<ShipFireComponent>();
		shipDFCom = GetComponent<ShipDiveFloatComponent>();
		
		// Kept as a prefab reference only; the AddO2 branch of AniPlay instantiates it.
		AddO2Effect = (GameObject)Resources.Load("Skills/AddO2/bubble");
		
		//判定圈
		judgeCircle = (GameObject)Resources.Load("Ships/ShipStatus/selfcircle");
		judgeCircle_Mine = (GameObject)Resources.Load("Ships/ShipStatus/selfcircle_mine");
		
		//船tinmap指标心
		GameObject pref = (GameObject)Resources.Load("TinyMapSigns/SignPocket");
		// The pocket is a separate scene object that is handed this ship's transform; every
		// marker, circle, sign and disturb effect is passed to it through AddIn.
		signPocket = ( (GameObject)Instantiate(pref) ).GetComponent<SignPocket>();
		signPocket.setTarget(myTransform);
		
		pref = (GameObject)Resources.Load("Ships/ShipStatus/FoundOn1");
		// Each marker is created at (0,1,0) before AddIn receives it.
		findBySonar1 = (GameObject)Instantiate(pref, new Vector3(0,1,0), Quaternion.identity);
		signPocket.AddIn(findBySonar1);
		
		pref = (GameObject)Resources.Load("Ships/ShipStatus/FoundOn2");
		findBySonar2 = (GameObject)Instantiate(pref,new Vector3(0,1,0), Quaternion.identity);
		signPocket.AddIn(findBySonar2);
		
		pref = (GameObject)Resources.Load("Ships/ShipStatus/FoundOn3");
		findBySonar3 = (GameObject)Instantiate(pref,new Vector3(0,1,0), Quaternion.identity);
		signPocket.AddIn(findBySonar3);
		
		pref = (GameObject)Resources.Load("Ships/ShipStatus/FoundOn4");
		findBySonar4 = (GameObject)Instantiate(pref,new Vector3(0,1,0), Quaternion.identity);
		signPocket.AddIn(findBySonar4);
		
		pref = (GameObject)Resources.Load("Ships/ShipStatus/PassiveFound");
		findByBuoy = (GameObject)Instantiate(pref,new Vector3(0,1,0), Quaternion.identity);
		signPocket.AddIn(findByBuoy);
		
		// All five markers start hidden; AniPlay and ReconnectionInit turn on at most the one that
		// matches how the ship was found.
		findByBuoy.SetActiveRecursively(false);
		findBySonar1.SetActiveRecursively(false);
		findBySonar2.SetActiveRecursively(false);
		findBySonar3.SetActiveRecursively(false);
		findBySonar4.SetActiveRecursively(false);
		
		skillList = new Dictionary<string, int>();
	}
	
	private GameGUI _gameGUI;
	private ShipManager _shipMag;
	
	/// <summary>
	/// Must follow Awake; the ship id is narrowed to int, and ShipManager supplies the display
	/// anchor, the display prefab and the three team colors.
	/// </summary>
	public void init(GameGUI gameGui, ShipManager shipMag, long playId, long shipid, string nickName) 
	{
		_gameGUI = gameGui;
		_shipMag = shipMag;
		
		_playId = playId;
		shipId = (int)shipid;
		shipName = nickName;
		
		// shipType is read here, so setSignColor, the sign choice and AddWarFlogLamp below all
		// depend on this line running first.
		shipType = Game.getGame().getShipInfo(shipId)._shipType;
	
		//实例化血蓝量模块
		piDis = NGUITools.AddChild(_shipMag.motherAnchor, _shipMag.disPrefab).GetComponent<ShipInforDisplayer>();
		
		GameObject refer = null;
		// Only the local player's own ship gets the selfcircle_mine variant.
		if(Game.getGame().playid == _playId)
		{
			refer = (GameObject)Instantiate(judgeCircle_Mine, new Vector3(0,0.3f,0), Quaternion.identity);
		}
		else
		{
			refer = (GameObject)Instantiate(judgeCircle, new Vector3(0,0.3f,0), Quaternion.identity);
		}
		signPocket.AddIn(refer);
		
		// jCircle must be assigned before setSignColor, which skips coloring while it is null.
		jCircle = refer.GetComponent<JudgeCircle>();
		jCircle.setRadius( Game.getGame().getShipInfo(shipId)._shipRadius );
		
		//小地图指标
		setSignColor();
		
		//头上的指标
		
		if(Game.getGame().playid == _playId)
		{
			// The overhead sign is chosen by the same three-way split as the circle color, and
			// each choice uses a different height.
			refer = Resources.Load("mini_map/SignSelf") as GameObject;
			sign = (GameObject)Instantiate(refer, new Vector3(0,8,0),  Quaternion.identity);
		}
		else
		{
			// Merchant ships get yellow at height 6, ships of the local player's type get green at
			// 8, and the rest get red at 10; for example, if the local player has a submarine, a
			// warship here gets red.
			if(shipType==(int)enumShipType.SHIPTYPE_MERCHANTSHIP)
			{
				refer = Resources.Load("mini_map/SignYellow") as GameObject;
				sign = (GameObject)Instantiate(refer, new Vector3(0,6,0),  Quaternion.identity);	
			}
			else if(Game.getGame().shipType == shipType )
			{
				refer = Resources.Load("mini_map/SignGreen") as GameObject;
				sign = (GameObject)Instantiate(refer, new Vector3(0,8,0),  Quaternion.identity);
			}
			else
			{
				refer = Resources.Load("mini_map/SignRed") as GameObject;
				sign = (GameObject)Instantiate(refer, new Vector3(0,10,0),  Quaternion.identity);
			}
		}
		// Fallback for when refer ended null: a yellow sign is created at the prefab's own
		// position.
		if(refer == null){
			refer = Resources.Load("mini_map/SignYellow") as GameObject;
			sign = (GameObject)Instantiate(refer);
		}
		signPocket.AddIn(sign);
		
		// Runs after the ship's children exist, so every MeshRenderer gets the Visibility
		// component that setVisible later drives.
		addFade();
		
		AddWarFlogLamp();
		
		//初始化血蓝条
		if(Game.getGame().getShipType(shipId) != (int)enumShipType.SHIPTYPE_MERCHANTSHIP)
			piDis.setName(shipName);
		// The bars start full: both current and maximum are set to the table maxima.
		initDis();
	}
	
	/// <summary>
	/// Returns early without a display; otherwise it binds the display to this ship, fills both
	/// bars to their maximum and passes the maxima and the display to ShipHealth.
	/// </summary>
	private void initDis()
	{
		if(piDis == null)
		{
			return;
		}
		    
		int maxHp = Game.getGame().getShipInfo(shipId)._shipMaxHP;
		int maxOp = Game.getGame().getShipInfo(shipId)._shipMaxOP;
		piDis.setTarget(myTransform);
		if(Game.getGame().getShipType(shipId) != (int)enumShipType.SHIPTYPE_MERCHANTSHIP)
		{
			piDis.setName(shipName);
		}
		
		piDis.setMyGroup(Game.getGame().isMyGroup(_playId));
		piDis.setEnergyBar(maxOp,maxOp);
		piDis.setHealthBar(maxHp,maxHp);
		// Submarines show the onWater state on the display from the start.
		if(shipType == (int)enumShipType.SHIPTYPE_SUBMARINE)
		{
			piDis.setState(State.onWater);
		}
		shipHealthCom.initData(this, maxHp, maxOp, piDis);
	}
	
	//用于船体淡出
	private void addFade()
	{
		// Adds only the components that are missing, so a second call adds no duplicates.
		foreach(MeshRenderer mesh in GetComponentsInChildren<MeshRenderer>())
		{
			if( mesh.GetComponent<Visibility>() == null ) 
			{
				mesh.gameObject.AddComponent<Visibility>();
			}
			if( mesh.GetComponent<FadeShape>() == null ) 
			{ 
				mesh.gameObject.AddComponent<FadeShape>();
			}
		}	
	}
	
	/// <summary>
	/// Uses the same merchant, same-type and other split as the overhead sign; the color goes only
	/// to the judge circle.
	/// </summary>
	private void setSignColor()
	{	
		Color color = Color.black;
		
		if(shipType==(int)enumShipType.SHIPTYPE_MERCHANTSHIP)
		{
			color = _shipMag.neutralColor;
		}
		else if(Game.getGame().shipType == shipType )
		{
			color = _shipMag.friendColor;
		}
		else
		{
			color = _shipMag.enermyColor; 
		}
		
		if(jCircle!=null)
		{
			jCircle.setColor(color);
		}
	}
	
	
	public bool isDie()
	{
		if(_isDie == 1)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public float moveSpeed()
	{
		return Game.getGame().getShipStateInfo(shipId,(int)shipState)._shipStateMoveSpeed;
	}
	
	/// <summary>
	/// Gives degrees per second as 180 divided by the wheel time, so a wheel time of 4 gives 45; a
	/// wheel time of 0 gives float infinity.
	/// </summary>
	public float rotateSpeed()
	{ 
		return 180f/Game.getGame().getShipStateInfo(shipId,(int)shipState)._shipStateWhellTime;
	}
	
	public int getCurHp(){
		return shipHealthCom.CurHp;
	}
	
	public int getCurOp(){
		return shipHealthCom.CurOp;
	}
	
	public int getMaxOp(){
		return shipHealthCom.MaxOp;
	}
	
	public int getMaxHp(){
		return shipHealthCom.MaxHp;
	}
	
	public bool getVisible(){
		return isVisible;
	}
	
	/// <summary>
	/// Returns the raw wheel time, which AniPlay passes to ShipMoveComponent instead of the
	/// 180-based rate.
	/// </summary>
	public float rotateSpeedT()
	{ 
		return Game.getGame().getShipStateInfo(shipId,(int)shipState)._shipStateWhellTime;
	}

	public int ShipType()
	{
		return shipType;
	}
	
	//取得下一个事列表
	public bool NextProt5106Key(out sProt5106KeyList prot5106Key)
	{
		// Looks at the key after the current one without advancing _curAinIndex; at the end it
		// returns false together with a new default key object.
		if(_s5106list._keyList.Count > (_curAinIndex+1))
		{
			prot5106Key = (sProt5106KeyList)_s5106list._keyList[_curAinIndex+1];
			return true;
		}
		prot5106Key = new sProt5106KeyList();
		return false;
	}
	
	public void setMaterial(string matName)
	{
		if ( jCircle != null )
		{
			jCircle.setMaterial(matName);
		}
	}
	
	//取得船只状态
	public State getState()
	{
		return shipState;
	}	
		
	//改变船只状态
	public void setState(State st, bool animated)
	{
		// The dive-float component is told first, the submarine display second, and then any
		// OnShipStateChange handler on this GameObject; having no receiver is allowed.
		if(shipDFCom != null)
		{
			shipDFCom.setState(st, animated);
		}
		
		if(shipType == (int)enumShipType.SHIPTYPE_SUBMARINE) //潜艇
		{
			piDis.setState(st);
		}
		
		this.gameObject.SendMessage("OnShipStateChange", st, SendMessageOptions.DontRequireReceiver);
	}
	
	//被干扰干扰
	public void setDisturbed(int skillId)
	{
		// The countdown comes from the skill's _skillRunkey, or 2 if the skill is unknown; a
		// second call while the effect exists only resets the countdown.
		sProt5110SkillItem skill = Game.getGame().getSkillInfo(skillId);
		if(skill != null)
		{
			disturbFrames = skill._skillRunkey;
		}
		else
		{
			disturbFrames = 2;
		}
		
		if(curDisturb == null)
		{
			//特效
			string path = "Skills/Disturb/Effects/Disturb_Effect_0";
			curDisturb = (GameObject)Instantiate(Resources.Load(path));
			signPocket.AddIn(curDisturb);
			// Sits 5.5 units up inside the pocket.
			curDisturb.transform.localPosition = Vector3.up * 5.5f;
		}
	}
	
	//可见/不可见
	public void setVisible(bool visible, bool isAlive = true)
	{
		// The alive path fades the meshes over 2 seconds and keeps the object active; the other
		// path tears down the ship's view for good.
		isVisible = visible;
		
		if (isAlive)
		{
			piDis.setVisible(visible);		
			jCircle.setVisible(visible);
			
			Visibility[] visibles = GetComponentsInChildren<Visibility>();
			foreach(Visibility vb in visibles)
			{
				if (isAlive)
				{
					vb.setVisible(visible, 2.0f);			
				}
				else
				{
					vb.setVisible(visible, 0f);		
				}
			}
			sign.layer = 10;
		}
		else	//船死亡，销毁视野
		{
			// Dead path: the fog lamp is removed so the ship stops revealing fog.
			piDis.setVisible(visible);
			
			WarFogLamp lamp = gameObject.GetComponent<WarFogLamp>();
			if (lamp != null)
			{
				Destroy(lamp);
			}
			
			signPocket.gameObject.SetActiveRecursively(false);
			// Everything is deactivated recursively, then only the root is turned back on, so its
			// own scripts keep running while children stay off and the collider stops hits.
			gameObject.SetActiveRecursively(false);
			gameObject.active = true;
			gameObject.collider.enabled = false;
			
			// When the local player's ship dies, the whole skill bar is disabled.
			if(_playId == Game.getGame().playid)
			{
				Game.getGame().gameGUI.disableAllSkills();
			}
		}
	}
	
	public void blink()
	{
		 SignBlink signBlink = sign.GetComponentInChildren<SignBlink>();
		
		if(sign != null && signBlink != null)
		{
			signBlink.blink();
		}
	}
	
	public void ShipMoveNode()
	{
		if(_gameGUI != null)
		{
			_gameGUI.ShipMoveNode(_playId);
		}
	}
	
	public void showSmoke()
	{
		shipHealthCom.showSmoke();
	}
	
	public void hideSmoke()
	{
		shipHealthCom.hideSmoke();
	}
	
	/// <summary>
	/// A fog lamp is added only when this ship is in the same submarine or non-submarine class as
	/// the local player's ship; for example, a local warship gives lamps to warships and merchants
	/// but not to submarines.
	/// </summary>
	private void AddWarFlogLamp()
	{
		if(Game.getGame().shipType == (int)enumShipType.SHIPTYPE_SUBMARINE)
		{
			if(shipType != (int)enumShipType.SHIPTYPE_SUBMARINE)
			{
				return;
			}
		}
		else
		{
			if(shipType == (int)enumShipType.SHIPTYPE_SUBMARINE)
			{
				return;
			}
		}
		
		WarFogLamp lamp = gameObject.AddComponent<WarFogLamp>();
		// The sight range comes from the first entry of the ship's state list.
		sProt5109StateList roleStateInfo = (sProt5109StateList)Game.getGame().getShipInfo(shipId)._shipStateList[0];
		lamp.SightRange = roleStateInfo._shipBasalScope;
	}
	
	/// <summary>
	/// Predicts where the target ship will be timeDelay seconds into its own key at the same index;
	/// if that key is missing or is not a move, targetPos is returned unchanged.
	/// </summary>
	private Vector3 CalcMoveAfterHitPos(long roquestPlayerId, int curAniIndex, Vector3 targetPos, float timeDelay)
	{

		sProt5106List s5106 = _shipMag.GetShip5106List(roquestPlayerId);	
		if(s5106!=null && s5106._keyList != null)
		{
			sProt5106KeyList list5106Key = null;
			if(curAniIndex < s5106._keyList.Count)
			{
				list5106Key = (sProt5106KeyList)s5106._keyList[curAniIndex];
			}	
			
			if(list5106Key!=null)
			{
				sProt5110SkillItem skill = Game.getGame().getSkillInfo(list5106Key._keyType);
				if(skill != null && skill._skillWay == (int)enumKeyType.KeyType_Move)
				{
					//get speed
					float shipStateMoveSpeed = Game.getGame().getShipStateInfo(s5106._shipId, list5106Key._shipstate)._shipStateMoveSpeed;
					float rotateSpeed = 180f/Game.getGame().getShipStateInfo(s5106._shipId,list5106Key._shipstate)._shipStateWhellTime;
					if(list5106Key._pathPointNumList != null)
					{
						ArrayList arrayList = new ArrayList(list5106Key._pathPointNumList.Count);
						for(int i=0; i<list5106Key._pathPointNumList.Count; i++)
						{
							
							Vector2 point = (Vector2)list5106Key._pathPointNumList[i];
							// The path's 2D y becomes world z on the water plane.
							Vector3	newPoint = new Vector3(point.x, 0, point.y);
							arrayList.Add(newPoint);
						}
						
						//----run-------------------
						return UsefulMath.CalcNeedTimeToPoint(arrayList, shipStateMoveSpeed, rotateSpeed, timeDelay);						
					}
				}
			}
		}
		
		return targetPos;
	}
	
	/// <summary>
	/// Resets the index to -1 so the AniPlay call below plays key 0; _playId is overwritten with
	/// the list's owner.
	/// </summary>
	public void AniBegin(sProt5106List list)
	{
		_s5106list = list;
		_curAinIndex = -1;
		_playId = list._playId;
		
		AniPlay();
	}
	
	/// <summary>
	/// Stores aniIndex minus one so AniPlay's increment lands on aniIndex; for example, 3 is stored
	/// as 2 and key 3 plays.
	/// </summary>
	public void ContinueAniBegin(sProt5106List list, int aniIndex)
	{
		_s5106list = list;
		_curAinIndex = aniIndex - 1;
		_playId = list._playId;
		
		AniPlay();
	}
		
	/// <summary>
	/// Plays exactly one key per call; the order below (countdown, end check, death, position and
	/// HP, visibility, state, skill action, damage log) matters because later steps read values set
	/// by earlier ones.
	/// </summary>
	public void AniPlay()
	{
		// Cleared every step; only the own ship or a findType 0 key sets it again.
		isFindType = false;
		_curAinIndex++;
		// With disturbFrames at 2, two steps count it down to 0 and the third destroys the effect
		// and clears the reference, so setDisturbed can create a new one.
		if(disturbFrames > 0)
		{
			disturbFrames--;
		}
		else
		{
			Destroy(curDisturb);
			curDisturb = null;
		}
		AniStop();
		// Past the last key the index stays beyond the end and nothing else happens.
		if(_curAinIndex >= _s5106list._keyList.Count)
		{
			AniStop();
			return;
		}
		if(_s5106list._keyList.Count <= 0)
		{
			return;
		}
		
		sProt5106KeyList curKey = (sProt5106KeyList)_s5106list._keyList[_curAinIndex];
		// A ship that was already dead and is still dead gets no position, HP or effect update.
		if(_isDie == 1 && curKey._isDie == 1)
		{
			return;
		}
		_isDie = curKey._isDie;
		// A death key schedules a kill report 8 seconds later that names the killer as Unknown.
		if(_isDie == 1 && curKey._keyType == -1)
		{
			StartCoroutine(PlayDieBattleReport(8f, Localization.instance.Get("Unknown")));
		}
		
		if(_playId == Game.getGame().playid)
		{
			Game.getGame().gameGUI.csMgr.updateSkills(curKey._continueSkillList);
		}
		
		// A death key hides the sign and every marker, then fades the ship through the alive path
		// of setVisible instead of tearing it down.
		if(curKey._keyType == -1)//表明当前船只在此回合的船被打死了
		{
			sign.gameObject.SetActiveRecursively(false);
			findByBuoy.SetActiveRecursively(false);
			findBySonar1.SetActiveRecursively(false);
			findBySonar2.SetActiveRecursively(false);
			findBySonar3.SetActiveRecursively(false);
			findBySonar4.SetActiveRecursively(false);
			
			setVisible(false, true);
			return;
		}

		//直接跳到下一个关键路点
		myTransform.position = new Vector3(curKey._keyPointX,myTransform.position.y, curKey._keyPointY);
		//当前血蓝
		shipHealthCom.JustSetHp(curKey._oldHp);
		// The pre-step values are loaded here; the damage log at the end compares them with the
		// key's post-step _hp and _op.
		shipHealthCom.JustSetOp(curKey._oldOp);

		//找到发现对方阶段
		if(_playId != Game.getGame().playid)
		{
			//被对方发现
			if(curKey._findType == 1)
			{
				// findType 1 on another ship: a FoundBy effect spawns, the sign shows and blinks,
				// one marker for the key's dive state lights and the body is hidden.
				GameObject fd = (GameObject)Resources.Load("TinyMapSigns/FoundBy");
				Instantiate(fd,myTransform.position,Quaternion.identity);
				
				sign.gameObject.SetActiveRecursively(true);
				
				//小地图 屑屑闪
				blink();
				
				findByBuoy.SetActiveRecursively(false);
				findBySonar1.SetActiveRecursively(false);
				findBySonar2.SetActiveRecursively(false);
				findBySonar3.SetActiveRecursively(false);
				findBySonar4.SetActiveRecursively(false);
				
				// Each of the four states lights its own marker; any other state value leaves all
				// four off.
				if(curKey._shipstate==(int)State.onWater)
				{
					findBySonar1.SetActiveRecursively(true);
				}
				else if(curKey._shipstate==(int)State.underWater)
				{
					findBySonar2.SetActiveRecursively(true);
				}
				else if(curKey._shipstate==(int)State.shallowDive)
				{
					findBySonar3.SetActiveRecursively(true);
				}
				else if(curKey._shipstate==(int)State.deepDive)
				{
					findBySonar4.SetActiveRecursively(true);
				}
				setVisible(false);
			}
			else if(curKey._findType == 2)
			{
				// findType 2: only the buoy marker shows and the ship stays hidden.
				sign.gameObject.SetActiveRecursively(false);
				findByBuoy.SetActiveRecursively(true);
				
				findBySonar1.SetActiveRecursively(false);
				findBySonar2.SetActiveRecursively(false);
				findBySonar3.SetActiveRecursively(false);
				findBySonar4.SetActiveRecursively(false);
				
				setVisible(false);
			}
			else if(curKey._findType == 0)
			{
				// findType 0: the ship is in plain view, so the sign shows, all markers go off and
				// isFindType is set.
				sign.gameObject.SetActiveRecursively(true);
				findByBuoy.SetActiveRecursively(false);
				findBySonar1.SetActiveRecursively(false);
				findBySonar2.SetActiveRecursively(false);
				findBySonar3.SetActiveRecursively(false);
				findBySonar4.SetActiveRecursively(false);
				isFindType = true;
				
				//设置船朝向
				if(!isVisible)
				{
					// Only when coming out of hiding: the ship is aimed along the key's direction
					// and the bars are set to the key's _hp plus this step's attack damage, so
					// they show the pre-attack value; for example, hp 60 with attacks of 15 and 10
					// shows 85.
					Vector3 dir = new Vector3(curKey._directionX,0,curKey._directionY);
					myTransform.LookAt(myTransform.position + dir);
					
					//设置血蓝量
					int attHpSum = 0;
					int attOpSum = 0;
					foreach(sProt5106Attack my_att in curKey._attackList)
					{
						attHpSum = attHpSum + my_att._hp;
						attOpSum = attOpSum + my_att._op;
					}
								
					int maxHp = Game.getGame().getShipInfo(shipId)._shipMaxHP;
					int maxOp = Game.getGame().getShipInfo(shipId)._shipMaxOP;
					
					piDis.setHealthBar(curKey._hp+attHpSum, maxHp);
					piDis.setEnergyBar(curKey._op+attOpSum, maxOp);
					
				}
				setVisible(true);
			}
		}
		else
		{
			//是自己时，直接显示
			isFindType = true;
		}
		
		// An unknown skill ends the step before any state change or skill action.
		sProt5110SkillItem skill = Game.getGame().getSkillInfo(curKey._keyType );

		if(skill == null)
		{
			return;
		}
		
		//技能显示
		enumKeyType keyType = (enumKeyType)skill._skillWay;
		
		if(this._playId == Game.getGame().playid)
		{
			Game.getGame().gameGUI.popASkillSign(keyType);
		}

		//设置状态
		if(keyType==enumKeyType.KeyType_Dive || keyType==enumKeyType.KeyType_Float || keyType==enumKeyType.KeyType_UrgencyDive ) //潜浮过渡
		{
			// Dive steps first snap to the state value one below the key's and then animate up to
			// it, and floats snap to the value one above; for example, a Dive key with state 2
			// snaps to 1 and animates to 2.
			if(keyType==enumKeyType.KeyType_Dive || keyType==enumKeyType.KeyType_UrgencyDive)
			{
				setState((State)(curKey._shipstate-1), false);
			}
			else if( keyType==enumKeyType.KeyType_Float)
			{
				setState((State)(curKey._shipstate+1), false);	
			}
			setState((State)(curKey._shipstate), true );
		}
		else
		{
			setState((State)(curKey._shipstate), false );
		}

		System.Collections.ArrayList pathPointNode = curKey._pathPointNumList;
		
		if(_playId != Game.getGame().playid)
		{
			// An enemy seen only by buoy shows just move, weapon and disturb actions; other skills
			// stop here, after the state was set.
			if(curKey._findType == 2)
			{
				if(skill._skillWay != (int)enumKeyType.KeyType_Move && skill._skillWay != (int)enumKeyType.KeyType_Torpedo && skill._skillWay != (int)enumKeyType.KeyType_Disturb && skill._skillWay != (int)enumKeyType.KeyType_WGun && skill._skillWay != (int)enumKeyType.KeyType_SGun && skill._skillWay != (int)enumKeyType.KeyType_DeepBomb100 && skill._skillWay != (int)enumKeyType.KeyType_DeepBomb50)
				{
					return;
				}
			}
		}

		switch( (enumKeyType)skill._skillWay )
		{
		case enumKeyType.KeyType_Move:
			{
				// The move sound depends on ship type and, for submarines, on whether the current
				// state is onWater.
				if(shipType==(int)enumShipType.SHIPTYPE_SUBMARINE)
				{
					if( shipState == State.onWater )
					{
						Game.getGame().playSound(audio, enumSound.submarineMove);
					}
					else
					{
						Game.getGame().playSound(audio, enumSound.submarineDownMove);
					}
				}
				else if(shipType == (int)enumShipType.SHIPTYPE_WARSHIP)
				{
					Game.getGame().playSound(audio, enumSound.warShipMove);
				}
				
				ShipMoveComponent shipMoveCom = this.gameObject.GetComponent<ShipMoveComponent>();
				// A camera feature type of 1 is passed to readyForMoving as true.
				if(curKey._gameWinnerInfo._cameraFeatureType == 1)
				{
					shipMoveCom.readyForMoving(pathPointNode, moveSpeed(), rotateSpeedT(), true);
				}
				else
				{
					shipMoveCom.readyForMoving(pathPointNode, moveSpeed(), rotateSpeedT(), false);
				}
			}
			break;
		case enumKeyType.KeyType_WGun: //炮
		case enumKeyType.KeyType_Torpedo: //鱼雷
		case enumKeyType.KeyType_DeepBomb100:
		case enumKeyType.KeyType_DeepBomb50:
		case enumKeyType.KeyType_SGun:
		{
			
			float speed = skill._speed;
			Vector3 roquetPoint = new Vector3(curKey._roquetX,0,curKey._roquetY);
			// For a tracking shot the travel time is distance divided by skill speed, and the
			// target is predicted at 2 + 1 + travel seconds; for example, 30 units at speed 10
			// predicts 6 seconds ahead.
			float hitDelayTime = 2.0f;
			bool  isRoquet = false;
			if(curKey._isRoquet == 0)//不跟踪
			{
				isRoquet = false;
			}
			else//跟踪
			{
				isRoquet = true;
				Vector3 shipPoint = new Vector3(myTransform.position.x, 0f, myTransform.position.z);
				float dis = Vector3.Distance(roquetPoint, shipPoint);
				float needTime = dis/speed;
				roquetPoint = CalcMoveAfterHitPos(curKey._roquetPlayerID, _curAinIndex,  roquetPoint, hitDelayTime+1f+needTime);
				
				// If the target's key at the same index is a death key, a hit report is scheduled
				// for when the shot lands.
				sProt5106KeyList trullyAttackList = _shipMag.GetShip5106ListItem(curKey._roquetPlayerID, _curAinIndex);
				if(trullyAttackList != null && trullyAttackList._keyType == -1)
				{
					StartCoroutine(PlayBattleReport(hitDelayTime + 1f + needTime, curKey._roquetPlayerID));
				}
			}
			
			// For an enemy seen only by buoy, tracking shots are not shown at all and straight
			// shots play with no fire effect and the last flag false.
			if(_playId != Game.getGame().playid && curKey._findType == 2)//被对方发现, 不跟踪
			{
				if(isRoquet)	//跟踪不做鱼雷发射了
				{
					return;
				}
				else
				{
					if(shipFireCom != null)
					{
						shipFireCom.readyForFiring(curKey._keyType, roquetPoint, hitDelayTime, speed, skill._skillWay, isRoquet, skill._effectId, false, false);
					}
				}
				return;
			}
			
		    // With an empty _killSelfList, the fire effect turns on when an enemy's shot kills the
		    // local player or when the own ship's shot kills anyone; camera feature type 0 always
		    // turns it on.
		    bool isFireEffect = false;
			if(curKey._killSelfList.Count == 0)
			{
				if(_playId != Game.getGame().playid)
				{
					
					//对方船被打死，检测list
					foreach( sProt5106KillInfo info in curKey._killOtherPlayerList)
					{
						if(info._playerId==Game.getGame().playid)
						{
							isFireEffect = true;
						}
					}
				}
				else
				{
					if(curKey._killOtherPlayerList.Count>0)
					{
						isFireEffect = true;
					}
				}

			}
			
			if(curKey._gameWinnerInfo._cameraFeatureType == 0)
			{
				isFireEffect = true;
			}
		
			//播放开炮或鱼雷动画
			if(shipFireCom!=null)
			{
				shipFireCom.readyForFiring(curKey._keyType, roquetPoint, hitDelayTime, speed, skill._skillWay, isRoquet,skill._effectId, isFireEffect, true);
			}
		}
		break;
		case enumKeyType.KeyType_Float:	//上浮
		case enumKeyType.KeyType_Dive:		//下潜
		case enumKeyType.KeyType_UrgencyDive: //紧急下潜
		{
			if(skill._skillWay == (int)enumKeyType.KeyType_Float)
			{
				Game.getGame().playSound(audio, enumSound.submarineFloat);
			}
			else if(skill._skillWay == (int)enumKeyType.KeyType_Dive)
			{
				Game.getGame().playSound(audio, enumSound.submarineDive);
			}
			else if(skill._skillWay == (int)enumKeyType.KeyType_UrgencyDive)
			{
				Game.getGame().playSound(audio, enumSound.submarineDive);
			}
		}
		break;
		case enumKeyType.KeyType_Sonar:
		case enumKeyType.KeyType_FogBall:
		{
			//声纳效果显示,只显示效果，船还在继续移动

			string path = "Skills/Sonar/effects_sonar_" + skill._effectId;
			GameObject sonarPrefab = (GameObject)Resources.Load(path);
			
			// The sonar or fog effect appears at the key point, just above the water.
			Instantiate(sonarPrefab, new Vector3(curKey._keyPointX,0.1f,curKey._keyPointY),Quaternion.identity);
			Game.getGame().playSound(audio, enumSound.sonarSpread);
		}
		break;
		case enumKeyType.KeyType_Cover:
		{
			//重创模块
			string path = "Skills/Cover/Cover_" + skill._effectId;
			GameObject coverPrefab = (GameObject)Resources.Load(path);
			
			sProt5110SkillItem cover = Game.getGame().getSkillInfo( skill._skillId );
			if(skill != null)
			{
				float cover_radius = cover._skillAtkRadius;	
				// Scale grows linearly with attack radius; for example, radius 30 gives about 2.0.
				float scaleRatio = 0.0665f*cover_radius;
				
				GameObject ob = (GameObject)Instantiate(coverPrefab, new Vector3(curKey._keyPointX,0.1f,curKey._keyPointY), Quaternion.identity);
				ob.transform.localScale = Vector3.one*scaleRatio;
				Game.getGame().playSound(audio, enumSound.coverSet);
			}
		}
		break;
		case enumKeyType.KeyType_Disturb:
		{
			//废物场
			string path = "Skills/Disturb/Disturb_" + skill._effectId;
			GameObject pre = (GameObject)Resources.Load(path);
			
			Vector3 roquetPoint = new Vector3(curKey._roquetX,0,curKey._roquetY);
			if(curKey._isRoquet != 0)
			{
				// A tracking disturb field is moved to the target's position 2 seconds into its
				// move and spawned 8 units up.
				roquetPoint = CalcMoveAfterHitPos(curKey._roquetPlayerID, _curAinIndex,  roquetPoint, 2f);
			}
			
			GameObject ob = (GameObject)Instantiate(pre,new Vector3(roquetPoint.x, 8,roquetPoint.z),Quaternion.identity);
			DisturbController disturbComponent = ob.GetComponent<DisturbController>();
			disturbComponent.initDisturb(curKey._keyType);
		}
		break;
		case enumKeyType.KeyType_Repair:
		{
			//维修模块
			string path = "Skills/Repair/Repair_" + skill._effectId;
			GameObject pre = (GameObject)Resources.Load(path);
			
			Vector3 roquetPoint = new Vector3(curKey._roquetX,0,curKey._roquetY);
			if(curKey._isRoquet != 0)
			{
				// Repair uses the same 2-second prediction, spawns 18 units up and passes the
				// tracking flag on.
				roquetPoint = CalcMoveAfterHitPos(curKey._roquetPlayerID, _curAinIndex,  roquetPoint, 2f);
			}
			
			GameObject ob = (GameObject)Instantiate(pre,new Vector3(roquetPoint.x, 18,roquetPoint.z),Quaternion.identity);
			RepairController repairComponent = ob.GetComponent<RepairController>();
			bool isRoquet = false;
			if(curKey._isRoquet == 0)//不跟踪
			{
				isRoquet = false;
			}
			else//跟踪
			{
				isRoquet = true;
			}
			repairComponent.initRepair(isRoquet, curKey._keyType);
		}
		break;
		case enumKeyType.KeyType_AddO2:
		{
			GameObject ob = (GameObject)Instantiate(AddO2Effect,new Vector3(curKey._keyPointX, 0.1f,  curKey._keyPointY), Quaternion.identity);
			// Parented to the ship so the bubbles move with it.
			ob.transform.parent = transform; 
			Game.getGame().playSound(audio, enumSound.sonarSpread);
		}
		break;
		case enumKeyType.KeyType_Buoy:
		{
		}
		break;
		case enumKeyType.KeyType_FindAre:
		{
		}
		break;
		case enumKeyType.KeyType_Stop:
		{
		}
		break;
		}
		
		int attackHpSum = 0;
		// One log entry per attack whose skill is known; a player id of 0 or less is shown as
		// Unknown, and skill way 14 entries vanish after 0.5 seconds while others last 6.
		foreach(sProt5106Attack attack in curKey._attackList)
		{
			sProt5110SkillItem attackSkill = Game.getGame().getSkillInfo(attack._skillId);
			if(attackSkill==null)
			{
				continue;
			}
			
			//伤害日志
			HitInfo info = new HitInfo();
			info._hitSkillId = attack._skillId;
			info._hitPlayerId = attack._playerId;
			if(attack._playerId <= 0)//自已
			{
				info._hitPlayerName = Localization.instance.Get("Unknown");
			}
			else
			{
				info._hitPlayerName = Game.getGame().getPlayerNickname(attack._playerId);
			}
			info._hitOffHP = attack._hp;
			info._hitOffOP = 0;
			info._hitTypeInfo = new HitTypeInfo();
			info._hitTypeInfo._isBaoJi = attack._baoJi == 0? false : true;
			info._hitTypeInfo._isHeJi = attack._heJi == 0? false : true;
			info._hitTypeInfo._value = attack._hp;
			if(attackSkill._skillWay == 14)//隐身
			{
				info._autoDestroyTime = 0.5f;
			}
			else
			{
				info._autoDestroyTime = 6;
			}
			
			Debug.Log("att_skill._skillWay................" + attackSkill._skillWay + "    " + attack._playerId + "  " + attack._skillId);
			
			if(shipHealthCom != null)
			{
				shipHealthCom.AddHitInit(info);
			}
			attackHpSum += attack._hp;
		}
		// The expected end HP is the pre-step HP minus the logged damage, and hpDiff is that value
		// minus the server's end HP; for example, 100 - 30 = 70 against a server 60 gives an extra
		// entry of 10.
		int att_end_hp = shipHealthCom.CurHp - attackHpSum;			//结束血量
		int hpDiff = att_end_hp - curKey._hp;
		
		// The extra entry is added when the expected HP lies in [0, max), or lies below 0 with a
		// negative diff, or lies at or above max with a positive diff; inside the range it is
		// added even when the diff is 0.
		if((att_end_hp < 0 && hpDiff < 0) || (att_end_hp >= shipHealthCom.MaxHp && hpDiff > 0) || (att_end_hp >= 0 && att_end_hp < shipHealthCom.MaxHp))
		{
			HitInfo hpInfo = new HitInfo();
			hpInfo._hitSkillId = 0;
			hpInfo._hitPlayerId = 0;
			hpInfo._hitPlayerName = Localization.instance.Get("Unknown");
			hpInfo._hitOffHP = shipHealthCom.CurHp - attackHpSum - curKey._hp;
			hpInfo._hitOffOP = 0;
			hpInfo._hitTypeInfo = new HitTypeInfo();
			hpInfo._hitTypeInfo._isBaoJi = false;
			hpInfo._hitTypeInfo._isHeJi = false;
			hpInfo._hitTypeInfo._value = shipHealthCom.CurHp - attackHpSum - curKey._hp;
			hpInfo._autoDestroyTime = 0.5f;
			
			if(shipHealthCom != null)
			{
				shipHealthCom.AddHitInit(hpInfo);
			}
		}
		
		// OP changes get no per-attack entries, so any gap between the pre-step and post-step OP
		// is logged once; for example, 50 to 35 logs 15.
		if(shipHealthCom.CurOp != curKey._op)
		{
			HitInfo opInfo = new HitInfo();
			opInfo._hitSkillId = 0;
			opInfo._hitPlayerId = 0;
			opInfo._hitPlayerName = Localization.instance.Get("Unknown");
			opInfo._hitOffHP = 0;
			opInfo._hitOffOP = shipHealthCom.CurOp - curKey._op;
			opInfo._hitTypeInfo = new HitTypeInfo();
			opInfo._hitTypeInfo._isBaoJi = false;
			opInfo._hitTypeInfo._isHeJi = false;
			opInfo._hitTypeInfo._value = 0;
			opInfo._autoDestroyTime = 0.5f;
			
			if(shipHealthCom != null)
			{
				shipHealthCom.AddHitInit(opInfo);
			}
		}
	}
	
	public void AniStop()
	{
	}
	
	/// <summary>
	/// Marks the ship dead, passes false to setDie and tears down its view through the dead path of
	/// setVisible.
	/// </summary>
	public void ReconnectionNodfiyDie()
	{
		_isDie = 1;
		shipHealthCom.setDie(false);
		setVisible(false, false);
	}
	
	/// <summary>
	/// Restores one key at once after a reconnect, with no fade or movement animation; a dead key
	/// tears the view down immediately.
	/// </summary>
	public void ReconnectionInit(sProt5106KeyList list)
	{
		_isDie = list._isDie;
		if(_isDie == 1)
		{
			Debug.Log("ReconnectionInit playId ==" + _playId + " die!!!");
			shipHealthCom.setDie(false);
			setVisible(false, false);
			return ;
		}

		if(list._keyType == -1)
		{
			sign.gameObject.SetActiveRecursively(false);
			findByBuoy.SetActiveRecursively(false);
			findBySonar1.SetActiveRecursively(false);
			findBySonar2.SetActiveRecursively(false);
			findBySonar3.SetActiveRecursively(false);
			findBySonar4.SetActiveRecursively(false);
			
			 setVisible(false, true);
			return;
		}
		//直接跳到下一个关键路点
		myTransform.position = new Vector3(list._keyPointX, myTransform.position.y, list._keyPointY);
				
		// For the own ship, the player's panel display, not piDis, gets the bars, and the
		// continuous skills are refreshed.
		if(_playId == Game.getGame().playid)
		{
			//设置船朝向
			Vector3 dir = new Vector3(list._directionX,0,list._directionY);
			myTransform.LookAt(myTransform.position + dir);
			
			int maxHp = Game.getGame().getShipInfo(shipId)._shipMaxHP;
			int maxOp = Game.getGame().getShipInfo(shipId)._shipMaxOP;
			Game.getGame().gameGUI.shipMgr.curPlayerDis.setHealthBar(list._hp, maxHp);
			Game.getGame().gameGUI.shipMgr.curPlayerDis.setEnergyBar(list._op, maxOp);
			
			Game.getGame().gameGUI.csMgr.updateSkills(list._continueSkillList);
		}
		
		//被对方发现
		if(_playId != Game.getGame().playid)
		{
			if(list._findType == 1)
			{
				GameObject fd = (GameObject)Resources.Load("TinyMapSigns/FoundBy");
				Instantiate(fd,myTransform.position,Quaternion.identity);
				
				sign.gameObject.SetActiveRecursively(true);
				
				//小地图 屑屑闪
				blink();
				
				findByBuoy.SetActiveRecursively(false);
				findBySonar1.SetActiveRecursively(false);
				findBySonar2.SetActiveRecursively(false);
				findBySonar3.SetActiveRecursively(false);
				findBySonar4.SetActiveRecursively(false);
				
				if(list._shipstate==(int)State.onWater)
				{
					findBySonar1.SetActiveRecursively(true);
				}
				else if(list._shipstate==(int)State.underWater)
				{
					findBySonar2.SetActiveRecursively(true);
				}
				else if(list._shipstate==(int)State.shallowDive)
				{
					findBySonar3.SetActiveRecursively(true);
				}
				else if(list._shipstate==(int)State.deepDive)
				{
					findBySonar4.SetActiveRecursively(true);
				}
				// Same marker logic as AniPlay, but with setVisible called with isAlive given
				// explicitly.
				setVisible(false, true);
			}
			else if(list._findType == 2)
			{
				sign.gameObject.SetActiveRecursively(false);
				findByBuoy.SetActiveRecursively(true);
				
				findBySonar1.SetActiveRecursively(false);
				findBySonar2.SetActiveRecursively(false);
				findBySonar3.SetActiveRecursively(false);
				findBySonar4.SetActiveRecursively(false);
				
				setVisible(false, true);
			}
			else if(list._findType == 0)
			{
				sign.gameObject.SetActiveRecursively(true);
				findByBuoy.SetActiveRecursively(false);
				findBySonar1.SetActiveRecursively(false);
				findBySonar2.SetActiveRecursively(false);
				findBySonar3.SetActiveRecursively(false);
				findBySonar4.SetActiveRecursively(false);
				
				// A visible enemy is aimed at once, with no bar refresh.
				Vector3 dir = new Vector3(list._directionX,0,list._directionY);
				myTransform.LookAt(myTransform.position + dir);
			}
		}
		
		sProt5110SkillItem skill = Game.getGame().getSkillInfo( list._keyType );

		if(skill == null)
		{
			return;
		}
		
		
		//设置状态
		if(skill._skillWay==(int)enumKeyType.KeyType_Dive || skill._skillWay==(int)enumKeyType.KeyType_Float || skill._skillWay== (int)enumKeyType.KeyType_UrgencyDive ) //潜浮过渡
		{
			// Dive and float only snap to the neighbouring state here; the message below carries
			// the key's own state to any listener.
			if(skill._skillWay== (int)enumKeyType.KeyType_Dive || skill._skillWay== (int)enumKeyType.KeyType_UrgencyDive)
			{
				setState((State)(list._shipstate-1), false);
			}
			else if( skill._skillWay== (int)enumKeyType.KeyType_Float)
			{
				setState((State)(list._shipstate+1), false);	
			}
		}
		else
		{
			setState((State)(list._shipstate),false);
		}

		//当前血蓝
		shipHealthCom.JustSetHp(list._hp);
		shipHealthCom.JustSetOp(list._op);
		
		this.gameObject.SendMessage("OnReconnectionInitShipStateChange", (State)(list._shipstate), SendMessageOptions.DontRequireReceiver);
		
		
		//对方发现我方 并且为移动位置时 退出
		if(_playId != Game.getGame().playid)
		{
			if(list._findType == 2)
			{
				if(skill._skillWay != (int)enumKeyType.KeyType_Move && skill._skillWay != (int)enumKeyType.KeyType_Torpedo && skill._skillWay != (int)enumKeyType.KeyType_Disturb && skill._skillWay != (int)enumKeyType.KeyType_WGun && skill._skillWay != (int)enumKeyType.KeyType_SGun && skill._skillWay != (int)enumKeyType.KeyType_DeepBomb100 && skill._skillWay != (int)enumKeyType.KeyType_DeepBomb50)
				{
					return;
				}
			}
		}
		
		switch( (enumKeyType)skill._skillWay )
		{
		case enumKeyType.KeyType_Move:
			{
				//设置船到最后一个点的位置，不再播放动画了
				if(list._pathPointNumList.Count > 1)
				{
					// A move with at least two path points jumps to the last point and faces along
					// the last segment; a shorter path leaves the ship at the key point.
					Vector2 lastPos = (Vector2)list._pathPointNumList[list._pathPointNumList.Count-1];
					Vector2 lastBfPos = (Vector2)list._pathPointNumList[list._pathPointNumList.Count-2];
					
					Vector3 lastPos3 = new Vector3(lastPos.x, myTransform.position.y, lastPos.y);
					Vector3 lastBfPos3 = new Vector3(lastBfPos.x, myTransform.position.y, lastBfPos.y);
					Vector3 lastDir = (lastPos3-lastBfPos3);
						
					myTransform.position = new Vector3(lastPos.x, myTransform.position.y, lastPos.y);
					
					myTransform.LookAt(myTransform.position + lastDir);
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// After the delay it posts a hit message; the NGUI color tags on the two names swap depending
	/// on whether the target belongs to the local player's group.
	/// </summary>
	private IEnumerator PlayBattleReport(float delayTime, long roquestPlayerId)
   	{
		yield return new WaitForSeconds(delayTime);
		string hitPlayerName = Game.getGame().getPlayerNickname(roquestPlayerId);
		if( Game.getGame().isMyGroup(roquestPlayerId) )
		{
			//被干掉了
			Game.getGame().AddBattleMsg("[ff6666]" + shipName + "[fffac8]", "[9bff6f]" + hitPlayerName + "[fffac8]", Localization.instance.Get("InGame_Hit"));
		}
		else
		{
			//攻击了
			Game.getGame().AddBattleMsg("[9bff6f]" + shipName + "[fffac8]", "[ff6666]" + hitPlayerName + "[fffac8]", Localization.instance.Get("InGame_Hit"));
		}
	}
	
	//播放底层击杀播报
	private IEnumerator PlayDieBattleReport(float delayTime, string hitPlayerName)
   	{
		// Posts the kill message after the delay, with the tag order chosen by whether this ship
		// belongs to the local player's group.
		yield return new WaitForSeconds(delayTime);
		if( Game.getGame().isMyGroup(_playId) )
		{
			//被干掉了
			Game.getGame().AddBattleMsg("[ff6666]" + hitPlayerName + "[fffac8]", "[9bff6f]" + shipName + "[fffac8]", Localization.instance.Get("InGame_Destroy"));
		}
		else
		{
			//攻击了
			Game.getGame().AddBattleMsg("[9bff6f]" + hitPlayerName + "[fffac8]", "[ff6666]" + shipName + "[fffac8]", Localization.instance.Get("InGame_Destroy"));
		}		
	}
}

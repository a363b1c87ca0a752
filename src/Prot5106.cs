/*
 * Parses a battle playback message into nested data. An sProt5106 holds the winner, the end frame
 * and one sProt5106List per unit, and each unit holds one sProt5106KeyList per entry of its
 * results array. Buoys are read for every key frame; the combat fields, hit list and position are
 * read only when skillId is not -1. Which further fields follow depends on the skill's _skillWay
 * from Game.getGame().getSkillInfo, so skill data must be loaded before parsing. Positions use
 * Game.IntToFloat, except path points, which use Game.IntToFloat100.
 */
using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// Top level of the parsed message; _time is filled from the aniTime field, and _playerList holds
/// sProt5106List entries.
/// </summary>
public class sProt5106
{
	public int _playerCount;
    public long _time;
    public int _gamewinner;
    public int _overFrame; //结束帧  只有战斗结束的时候大于0。当为0的时候，表示后端本场没有任何信息，客户端直接播放当前的最后的一个动画，然后请求结束协议，当大于0是，
    //表示最后结束的小关键帧播放，后端播放4秒的演出效果
    public ArrayList _playerList;
}

/// <summary>
/// One unit from the units array; _keyList holds its sProt5106KeyList frames in message order, and
/// _keyNum is their count.
/// </summary>
public class sProt5106List
{
	public long _playId;
	public int _shipId;
	public byte _shipType;
	public int _keyNum;
	public ArrayList _keyList;
}


public class sProt5106Sound
{
	public int _soundid;
	public int _soundS;
	public int _soundDelayS;
}

/// <summary>
/// One buoy entry. _timeCount comes from lastTime and _timeLeft from duration, and _playId is set
/// only when _state is 2.
/// </summary>
public class sProt5106ContinueSkill
{
	public int _flagId;
	public int _skillId;
	public byte _state;
	public int _timeCount;
	public int _timeLeft;
    public long _playId;
    public float _x;
    public float _y;
}

/// <summary>
/// One hit from the wasHit array; _op comes from the oxygen field, and _baoJi and _heJi are
/// narrowed to byte flags.
/// </summary>
public class sProt5106Attack
{
	public Int64 _playerId;
	public int _distance;
	public int _skillId;
	public int _hp;
	public int _op;
    public int _otherHp;
	public byte _baoJi;
	public byte _heJi;
}

/// <summary>
/// One key frame of a unit. _keyType holds the frame's skillId, and -1 marks a frame whose hp, op,
/// hit list and position are never read, so they stay zero or null. _pathPointNumList holds boxed
/// Vector2 points and is built only for skill ways 0 and 12; the rocket fields are read only for
/// other skills.
/// </summary>
public class sProt5106KeyList
{
	public int _keyType;
	public byte _isDie;
	public int _soundNum;
	public ArrayList _soundList;
	public int _continueSkillNum;
	public ArrayList _continueSkillList;
	public int _hp;
	public int _op;
    public int _oldHp;
    public int _oldOp;
	public int _attackNum;
	public ArrayList _attackList;
	public int _findType;
	public byte _shipstate;
	public float _keyPointX;
	public float _keyPointY;
	public float _directionX;
	public float _directionY;
    public float _buffMoveV;
    public int _pathPointNum;
    public ArrayList _pathPointNumList;
    public int _skillState;
    public int _isRoquet;
    public Int64 _roquetPlayerID;
    public float _roquetX;
    public float _roquetY;

    public ArrayList _killSelfList;
    public ArrayList _killOtherPlayerList;

    public sProt5106GameWinnerInfo _gameWinnerInfo;

}

public class sProt5106GameWinnerInfo
{
    /// <summary>
    /// Starts at -1; doProtocol5106 only allocates this object, so the value stays -1 after
    /// parsing.
    /// </summary>
    public int _cameraFeatureType = -1;
}

public class sProt5106KillInfo
{
    public long _playerId;
    public int _skillId;
    public int _hp;
}

public class Prot5106 : MonoBehaviour
{

	public Prot5106 ()
	{
	}

    //玩家操作信息协议 返回动作关键帧数集
    static public sProt5106 doProtocol5106(JSONObject json, int code)
    {
        sProt5106 info = new sProt5106();
        info._playerCount = json.GetField("playerCount", JSONObject.Type.NULL).n;
        info._time = json.GetField("aniTime", JSONObject.Type.LONG).ln;
        info._gamewinner = json.GetField("winner", JSONObject.Type.NULL).n;
        info._overFrame = json.GetField("overFrame", JSONObject.Type.NULL).n;

        JSONObject units = json.GetField("units", JSONObject.Type.NULL);
        info._playerList = new ArrayList(units.list.Count);
	    foreach (JSONObject playerJson in units.list)
	    {
            sProt5106List player = new sProt5106List();
		    player._playId = playerJson.GetField("playerId",JSONObject.Type.LONG).ln;
            player._shipId = playerJson.GetField("shipId",JSONObject.Type.NULL).n;
		    player._shipType = (byte)playerJson.GetField("shipType",JSONObject.Type.NULL).n;

            JSONObject results = playerJson.GetField("results", JSONObject.Type.NULL);
		    player._keyNum = results.list.Count;
            player._keyList = new ArrayList(player._keyNum);
            foreach (JSONObject resultJson in results.list)
            {
			    sProt5106KeyList klist = new sProt5106KeyList();
                // Both kill lists and the winner info are created for every frame, so readers can
                // use them without null checks even though this parser adds nothing to them.
                klist._killSelfList = new ArrayList();
                klist._killOtherPlayerList = new ArrayList();
                klist._gameWinnerInfo = new sProt5106GameWinnerInfo();
                klist._keyType = resultJson.GetField("skillId", JSONObject.Type.NULL).n;
                klist._isDie = (byte)resultJson.GetField("isDie", JSONObject.Type.NULL).n;
		        
				// 持续技能
				JSONObject continueSkill = resultJson.GetField("buoys", JSONObject.Type.NULL);
				// Buoys are parsed for every frame, including frames whose skillId is -1.
				klist._continueSkillNum = continueSkill.list.Count;
				klist._continueSkillList = new ArrayList(klist._continueSkillNum);
                foreach (JSONObject csl in continueSkill.list)
                {

					sProt5106ContinueSkill cslist = new sProt5106ContinueSkill();
					cslist._flagId = csl.GetField("flagId",JSONObject.Type.NULL).n;
					cslist._skillId = csl.GetField("skillId",JSONObject.Type.NULL).n;
					cslist._state = (byte)csl.GetField("state", JSONObject.Type.NULL).n;
					cslist._timeCount = csl.GetField("lastTime", JSONObject.Type.NULL).n;
                    cslist._timeLeft = csl.GetField("duration", JSONObject.Type.NULL).n;
                    // playerId is read only for state 2 entries; any other state leaves _playId at
                    // 0.
                    if (cslist._state == 2)
                    {
                        cslist._playId = csl.GetField("playerId", JSONObject.Type.LONG).ln;
                    }
                    cslist._x = Game.IntToFloat(csl.GetField("x", JSONObject.Type.NULL).n);
                    cslist._y = Game.IntToFloat(csl.GetField("y", JSONObject.Type.NULL).n);
					klist._continueSkillList.Add(cslist);
				}
                // A skillId of -1 skips every remaining field, so such a frame carries only its
                // death flag and buoys.
                if (klist._keyType != -1)
                {
                    klist._hp = resultJson.GetField("hp", JSONObject.Type.NULL).n;
                    klist._op = resultJson.GetField("op", JSONObject.Type.NULL).n;
                    klist._oldHp = resultJson.GetField("oldHp", JSONObject.Type.NULL).n;
                    klist._oldOp = resultJson.GetField("oldOp", JSONObject.Type.NULL).n;
                    JSONObject hits = resultJson.GetField("wasHit", JSONObject.Type.NULL);
                    klist._attackNum = hits.list.Count;
                    klist._attackList = new ArrayList(klist._attackNum);
                    foreach (JSONObject hitJson in hits.list)
                    {
                        sProt5106Attack attack = new sProt5106Attack();
                        attack._playerId = hitJson.GetField("playerId", JSONObject.Type.LONG).ln;
                        attack._distance = hitJson.GetField("distance", JSONObject.Type.NULL).n;
                        attack._skillId = hitJson.GetField("skillId", JSONObject.Type.NULL).n;
                        attack._hp = hitJson.GetField("hp", JSONObject.Type.NULL).n;
                        attack._op = hitJson.GetField("oxygen", JSONObject.Type.NULL).n;
                        attack._otherHp = hitJson.GetField("otherHp", JSONObject.Type.NULL).n;
                        attack._baoJi = (byte)hitJson.GetField("baoJi", JSONObject.Type.NULL).n;
                        attack._heJi = (byte)hitJson.GetField("heJi", JSONObject.Type.NULL).n;
                        klist._attackList.Add(attack);
                    }
                    klist._findType = resultJson.GetField("findType", JSONObject.Type.NULL).n;
                    klist._shipstate = (byte)resultJson.GetField("curshipState", JSONObject.Type.NULL).n;
                    klist._keyPointX = Game.IntToFloat(resultJson.GetField("pointX", JSONObject.Type.NULL).n);
                    klist._keyPointY = Game.IntToFloat(resultJson.GetField("pointY", JSONObject.Type.NULL).n);
                    klist._directionX = Game.IntToFloat(resultJson.GetField("directionX", JSONObject.Type.NULL).n);
                    klist._directionY = Game.IntToFloat(resultJson.GetField("directionY", JSONObject.Type.NULL).n);
                    // The skill config decides the shape of the rest. For example, a frame whose
                    // skill has _skillWay 12 reads speed and moveArray, while one with _skillWay 3
                    // reads state and the rocket fields instead.
                    sProt5110SkillItem skCfg = Game.getGame().getSkillInfo(klist._keyType);
                    if (skCfg._skillWay == 0 || skCfg._skillWay == 12)//水炸弹，机雷
                    {
                        klist._buffMoveV = Game.IntToFloat(resultJson.GetField("speed", JSONObject.Type.NULL).n);
                        JSONObject moveJOSN = resultJson.GetField("moveArray", JSONObject.Type.NULL);
                        klist._pathPointNum = moveJOSN.list.Count;
                        klist._pathPointNumList = new ArrayList(klist._pathPointNum);
                        foreach (JSONObject pointjson in moveJOSN.list)
                        {
                            Vector2 point;
                            // Path points use IntToFloat100, a different conversion from the
                            // IntToFloat used for the other positions here.
                            point.x = Game.IntToFloat100(pointjson.GetField("x", JSONObject.Type.NULL).n);
                            point.y = Game.IntToFloat100(pointjson.GetField("y", JSONObject.Type.NULL).n);
                            klist._pathPointNumList.Add(point);
                        }
                    }
                    else if(klist._keyType!=-1)
                    {
                        // 火箭炮/鱼雷
                        {
                            klist._skillState = resultJson.GetField("state", JSONObject.Type.NULL).n;
                            // isHit, x and y are read only in state 1, and playerId only when
                            // isHit is also 1; otherwise _roquetPlayerID stays 0.
                            if (klist._skillState == 1)
                            {
                                klist._isRoquet = resultJson.GetField("isHit", JSONObject.Type.NULL).n;
                                if (klist._isRoquet == 1)
                                {
                                    klist._roquetPlayerID = resultJson.GetField("playerId", JSONObject.Type.LONG).ln;
                                }
                                klist._roquetX = Game.IntToFloat(resultJson.GetField("x", JSONObject.Type.NULL).n);
                                klist._roquetY = Game.IntToFloat(resultJson.GetField("y", JSONObject.Type.NULL).n);
                            }
                            
                        }
                    }
                }

                player._keyList.Add(klist);
		    }
		    info._playerList.Add(player);
	    }
        // print is the static logger inherited from MonoBehaviour, which Prot5106 derives from.
        print("doProtocol5106 finish!");
        return info;
    }
}

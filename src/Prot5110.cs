/*
 * Parses the skill table reply into an sProt5110 whose _skillList holds one sProt5110SkillItem per
 * entry of "skillArray". Each item gets ids, two description texts, four attack values, key costs,
 * and a flat list of state numbers. Its attack radius, hurt radius and speed pass through
 * Game.IntToFloat. It also gets a list of sProt5110SkillBuffItem records read from
 * "buffSkillArray". sProt5110SkillCDkey is declared alongside to track CD and buff key counts per
 * skill, but this parser never produces it.
 */
using UnityEngine;
using System;
using System.Collections;

public class sProt5110 
{
	public int _skillNum;
	public ArrayList _skillList;
	public sProt5110(){}
	
}

public class sProt5110SkillItem
{
	public int _skillId;
	public int _skillRelation;
	public int _stateNum;
	public ArrayList _skillStateList;
	public int _skillWay;
	public int _skillType;
	public string _skillName;
	public string _skillDes;
    public string _skillDes2;
	public int _skillAtk;
    public int _skillAtk1;
    public int _skillAtk2;
    public int _skillAtk3;
	public float _skillAtkRadius;
	public float _hurtRadius;
    //获得技能所需按键消耗数量
	public int _keyNum;
	public float _speed;
    //释放时CD按键
	public int  _skillRunkey;
    //充满技能CD按键
	public int _skillCDKey;
	public int _skillImageId;
	public int _effectId;
	public int _toolId;
    //技能消耗类型
	public int _specialType;
    //BUFF列表
    public int _skillBuffNum;
    public ArrayList _skillBuffList;
	public sProt5110SkillItem(){}
}

public class sProt5110SkillBuffItem
{
    public int _skillId;
    public int _buffKey;
    public int _skillWay;
}

//技能CD按键消耗数量
public class sProt5110SkillCDkey
{
    /// <summary>
    /// Each total key count has a matching _skillCur field beside it, which holds the current
    /// progress toward that total.
    /// </summary>
    public int _skillID;
    public int _skillCDkeyNum;
	public int _skillCurCDkeyNum;
    public int _skillBuffKeyNum;
    public int _skillCurBuffKeyNum;
}
public class Prot5110 
{
	
	public Prot5110()
	{
		
	}
	
	/// <summary>
	/// Runs as a single static pass. _skillList follows the order of skillArray, and _skillNum
	/// equals its length.
	/// </summary>
	public static sProt5110 doProtocol5110(JSONObject json, int code)
	{
		sProt5110 prot = new sProt5110();
		JSONObject array = json.GetField("skillArray",JSONObject.Type.NULL);
		prot._skillNum = array.list.Count;
		prot._skillList = new ArrayList(prot._skillNum);

		for(int i = 0; i < prot._skillNum; i++){
			sProt5110SkillItem item = new sProt5110SkillItem();
			JSONObject temJson = array.list[i];
			item._skillId = temJson.GetField("skillId",JSONObject.Type.NULL).n;
            item._skillRelation = temJson.GetField("skillRelation", JSONObject.Type.NULL).n;
			JSONObject arrayState = temJson.GetField("stateArray",JSONObject.Type.NULL);
			// stateArray holds bare numbers, which are copied as boxed ints into _skillStateList;
			// _stateNum is their count.
			item._stateNum = arrayState.list.Count;
			item._skillStateList = new ArrayList(item._stateNum);		
			foreach(JSONObject js in arrayState.list){
				item._skillStateList.Add(js.n);
			}
			item._skillWay = temJson.GetField("skillWay",JSONObject.Type.NULL).n;
			item._skillType = temJson.GetField("skillType",JSONObject.Type.NULL).n;
			item._skillName = temJson.GetField("skillName",JSONObject.Type.NULL).str;
			// "des" fills _skillDes and "skillDes" fills _skillDes2, so the two descriptions come
			// from different keys despite the similar names.
			item._skillDes = temJson.GetField("des",JSONObject.Type.NULL).str;
			item._skillDes2 = temJson.GetField("skillDes",JSONObject.Type.NULL).str;
            //获取攻击力
			
            item._skillAtk = temJson.GetField("skillAtk", JSONObject.Type.NULL).n;
            item._skillAtk1 = temJson.GetField("skillAtk1",JSONObject.Type.NULL).n;
			item._skillAtk2 = temJson.GetField("skillAtk2",JSONObject.Type.NULL).n;
			item._skillAtk3 = temJson.GetField("skillAtk3",JSONObject.Type.NULL).n;


			item._skillAtkRadius = Game.IntToFloat(temJson.GetField("skillAtkRadius",JSONObject.Type.NULL).n);
			item._hurtRadius = Game.IntToFloat(temJson.GetField("hurtRadius",JSONObject.Type.NULL).n);
			item._keyNum = temJson.GetField("keyNum",JSONObject.Type.NULL).n;
			item._speed = Game.IntToFloat(temJson.GetField("speed",JSONObject.Type.NULL).n);
			item._skillRunkey  = temJson.GetField("skillRunKey",JSONObject.Type.NULL).n;
			item._skillCDKey  = temJson.GetField("skillCDKey",JSONObject.Type.NULL).n;
			item._skillImageId =  temJson.GetField("imageId",JSONObject.Type.NULL).n;
			item._effectId = temJson.GetField("effectId",JSONObject.Type.NULL).n;
			
			// _toolId is read only when payType is 1. For any other pay type it stays 0, so check
			// _specialType before using _toolId.
			item._specialType = temJson.GetField("payType",JSONObject.Type.NULL).n;
			if(item._specialType == 1){
				item._toolId = temJson.GetField("itemId",JSONObject.Type.NULL).n;
			}
            //添加BUFF列表
            JSONObject arrayBuff = temJson.GetField("buffSkillArray", JSONObject.Type.NULL);
            // _skillBuffNum matches the number of buff records added: one per array element, even
            // when that element has none of its keys.
            item._skillBuffNum = arrayBuff.list.Count;
            item._skillBuffList = new ArrayList(item._skillBuffNum);
            foreach (JSONObject js in arrayBuff.list)
            {
                sProt5110SkillBuffItem buff;
                buff = new sProt5110SkillBuffItem();
                // Each buff key is checked for null before it is read, so a buff entry lacking
                // skillId, buffKey or skillWay leaves that field at 0.
                if (js.GetField("skillId", JSONObject.Type.NULL) != null)
                {
                    buff._skillId = js.GetField("skillId", JSONObject.Type.NULL).n;
                }
                if (js.GetField("buffKey", JSONObject.Type.NULL) != null)
                {
                    buff._buffKey = js.GetField("buffKey", JSONObject.Type.NULL).n;
                }
                if (js.GetField("skillWay", JSONObject.Type.NULL) != null)
                {
                    buff._skillWay = js.GetField("skillWay", JSONObject.Type.NULL).n;
                }
                item._skillBuffList.Add(buff);
            }
			prot._skillList.Add(item);
		}
		return prot;
	}
}

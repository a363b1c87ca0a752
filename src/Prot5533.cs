using System;

// 商战结束结果
public class sProt5533
{
	public int _battleId; // 战斗Id INT 单次商战战斗唯一标识
	public int _result;// 战斗结果	INT 0：战败 1：战胜
	public int _mapId; // 战斗场景	INT 
	public int _armId; // 使用船只	INT 
	public int _exp; // 经验	INT 
	public int _money; // 收益	INT 
	/// <summary>
	/// _date keeps the TIME value as raw text; nothing parses it here.
	/// </summary>
	public string _date;// 结束时间	TIME 
}

public class Prot5533

{

	public Prot5533 ()
	{
	}



	//协议类型
	public static sProt5533 doProtocol5533(JSONObject json, int code)

	{

		// Each wire key maps to the field of the same name, without its underscore.
		return new sProt5533 () {
			_battleId = json.GetField ("battleId", JSONObject.Type.NULL).n,
			_result = json.GetField ("result", JSONObject.Type.NULL).n,
			_mapId = json.GetField ("mapId", JSONObject.Type.NULL).n,
			_armId = json.GetField ("armId", JSONObject.Type.NULL).n,
			_exp = json.GetField ("exp", JSONObject.Type.NULL).n,
			_money = json.GetField ("money", JSONObject.Type.NULL).n,
			_date = json.GetField ("date", JSONObject.Type.NULL).str,


		};

	}
}

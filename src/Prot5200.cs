/*
 * Copies the player profile reply into an sProt5200 in one flat pass with no nested arrays. It
 * reads the nickname, avatar, currencies, overall and per-class battle and win counts, experience,
 * level, league, two boost deadlines, two ranks and squad membership. The method is static, and
 * the MonoBehaviour base plays no part in parsing.
 */
using UnityEngine;
using System;

[AddComponentMenu("Game/Protocol/Prot5200")]

public class Prot5200 : MonoBehaviour{
	//玩家基本信息

	public Prot5200(){}
	public static sProt5200 doProtocol5200(JSONObject json,int code){
		sProt5200 prot = new sProt5200();
		prot._nickname = json.GetField("nickname",JSONObject.Type.NULL).str;
		// The avatar arrives under "gravatar" and is stored as _headImageId, the same key that
		// Prot5400 and Prot5402 read.
		prot._headImageId = json.GetField("gravatar",JSONObject.Type.NULL).n;

		prot._reputation = json.GetField("reputation",JSONObject.Type.NULL).n;
		prot._money = json.GetField("money",JSONObject.Type.NULL).n;
		
		prot._gem = json.GetField("gem",JSONObject.Type.NULL).n;
		prot._battleCount = json.GetField("battleCount",JSONObject.Type.NULL).n;
		
		prot._winCount = json.GetField("winCount",JSONObject.Type.NULL).n;
		prot._escapeCount = json.GetField("escapeCount",JSONObject.Type.NULL).n;
		
		prot._destroyerBattleCount = json.GetField("destroyerBattleCount",JSONObject.Type.NULL).n;
		prot._destroyerWinCount = json.GetField("destroyerWinCount",JSONObject.Type.NULL).n;
		
		prot._submarineBattleCount = json.GetField("submarineBattleCount",JSONObject.Type.NULL).n;
		prot._submarineWinCount = json.GetField("submarineWinCount",JSONObject.Type.NULL).n;
		
		prot._empiricalCount = json.GetField("empiricalCount",JSONObject.Type.NULL).n;
		
        prot._empirical = json.GetField("empirical", JSONObject.Type.NULL).n;
		prot._level = json.GetField("level",JSONObject.Type.NULL).n;
		
		prot._leagueId = json.GetField("leagueId",JSONObject.Type.NULL).n;
		prot._leagueName = json.GetField("leagueName",JSONObject.Type.NULL).str;
		
		// goldQuicken and expQuicken are kept as strings via .str, so any date or time parsing is
		// left to the caller.
		prot._moneyDeadline = json.GetField("goldQuicken",JSONObject.Type.NULL).str;
		prot._expDeadline = json.GetField("expQuicken",JSONObject.Type.NULL).str;

        // Both ranks are read as LONG via .ln. The "dRank" key fills _wRank, and "sRank" fills
        // _sRank.
        prot._wRank = json.GetField("dRank", JSONObject.Type.LONG).ln;
        prot._sRank = json.GetField("sRank", JSONObject.Type.LONG).ln;

        // _isHaveSquad is stored as an int flag, not a bool, and _squadId is read whatever that
        // flag holds.
        prot._isHaveSquad = json.GetField("isHaveSquad", JSONObject.Type.NULL).n;
        prot._squadId = json.GetField("squadId", JSONObject.Type.NULL).n;
		return prot;
	}
	
}

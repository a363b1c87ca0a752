/*
 * Parses one chat message into an sProt5400 with its channel, sender id, avatar, nickname, text
 * and message type. On private and voice-private channels it also reads the target player id. The
 * target's nickname is not in the reply; the TargetPlayerNickName property fetches it from Game on
 * first read and caches it.
 */
using UnityEngine;
using System;

//<5400 聊天>
public class sProt5400
{
	/// <summary>
	/// _chatIndex, _time and the voice fields are not set by doProtocol5400 and keep their defaults
	/// until other code assigns them.
	/// </summary>
	public int _chatIndex;
	public int _channelId;
	public long _playerId;
	public int _headImageId;
	public string _playerNickName;
	public long _time;
	public int _messageType; 
	public string _message;
	public string _voiceURL;
    public byte[] _voiceData;
    public float _voicePeriod;
	public long _targetPlayerId;
	private string _targetPlayerNickName;
	public string TargetPlayerNickName
	{
		get{
			// The lookup runs only while the cache is null or empty, so an empty result is fetched
			// again on the next read. Assigning a value through the setter bypasses the lookup.
			if(string.IsNullOrEmpty(_targetPlayerNickName)){
				_targetPlayerNickName = Game.getGame().getPlayerNickname(_targetPlayerId);
			}
			
			return _targetPlayerNickName;
		}
		set{
			_targetPlayerNickName = value;
		}
	}
	public sProt5400(){}
}

public class Prot5400
{
	public  Prot5400()
	{
		
	}
	
    public static sProt5400 doProtocol5400(JSONObject json, int code)
	{
		sProt5400 prot;
		prot = new sProt5400();
		prot._channelId = json.GetField("channelId",JSONObject.Type.NULL).n;
		prot._playerId = json.GetField("playerId",JSONObject.Type.LONG).ln;
		prot._headImageId = json.GetField("gravatar",JSONObject.Type.NULL).n;
		prot._playerNickName = json.GetField("nickName",JSONObject.Type.NULL).str;
		prot._message = json.GetField("message",JSONObject.Type.NULL).str;
		prot._messageType = json.GetField("messageType",JSONObject.Type.NULL).n;
		// On every other channel, _targetPlayerId stays 0.
		if(prot._channelId == (int)enumChannelId.cPrivate || prot._channelId == (int)enumChannelId.cVoicePrivate){
		prot._targetPlayerId = json.GetField("targetId",JSONObject.Type.LONG).ln;
		}else if(prot._channelId == (int)enumChannelId.cTeam){
		}
        Debug.Log("5400 finish!!!!!!");
		return prot;
	}
}

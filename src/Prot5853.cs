/*
 * Fills an sProt5853 with an object initializer and renames keys on the way: squadId goes to
 * _roomId and armId goes to _shipId.
 */
using UnityEngine;

public class Prot5853 : MonoBehaviour
{
    public static sProt5853 doProtocol5853(JSONObject json, int code)
    {
        // armType is cast to byte, so in the default unchecked context a value above 255 keeps
        // only its low 8 bits; for example, 257 becomes 1.
        return new sProt5853
        {
            _roomId = json.GetField("squadId").n,
            _leaderId = json.GetField("leaderId", JSONObject.Type.LONG).ln,
            _mapId = json.GetField("mapId").n,
            _playerId = json.GetField("playerId", JSONObject.Type.LONG).ln,
            _nickName = json.GetField("nickName").str,
            _shipId = json.GetField("armId").n,
            _shipType = (byte)(json.GetField("armType").n),
            _prepare = json.GetField("prepare").n,
            _level = json.GetField("level").n,
        };
    }
}

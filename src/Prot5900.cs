/*
 * Parses a JSON message into an sProt5900 with a 64-bit battle id, a map id and two lists of
 * sProt5900ShipItem. destroyerList fills _warShipList and submarineList fills _submarineList. Both
 * loops read the same six keys per entry, so a change to one key has to be made in both.
 */
using System.Collections;

public class sProt5900
{
    public long _battleId;
    public int _mapId;
    public ArrayList _warShipList;
    public ArrayList _submarineList;
}

public class Prot5900
{
    public static sProt5900 doProtocol5900(JSONObject json, int code)
    {
        var msg = new sProt5900();
        msg._battleId = json.GetField("battleId", JSONObject.Type.LONG).ln;
        msg._mapId = json.GetField("mapId").n;
        var shipList = json.GetField("destroyerList");
        // ArrayList capacity is preset to the entry count, entries keep array order, and an empty
        // array gives an empty list.
        msg._warShipList = new ArrayList(shipList.list.Count);
        for (int i = 0; i < shipList.list.Count; i++) {
            var item = new sProt5900ShipItem();
            var jsonItem = shipList.list[i];
            item._playerId = jsonItem.GetField("playerId", JSONObject.Type.LONG).ln;
            // armId is stored as _shipId, and winCount and battleCount are kept as separate ints
            // with no ratio worked out here.
            item._shipId = jsonItem.GetField("armId").n;
            item._nickName = jsonItem.GetField("nickName").str;
            item._level = jsonItem.GetField("level").n;
            item._winCount = jsonItem.GetField("winCount").n;
            item._battleCount = jsonItem.GetField("battleCount").n;
            msg._warShipList.Add(item);
        }

        var subList = json.GetField("submarineList");
        // This list is built the same way as the destroyer list, but from the submarineList key.
        msg._submarineList = new ArrayList(subList.list.Count);
        for (int i = 0; i < subList.list.Count; i++) {
            var item = new sProt5900ShipItem();
            var jsonItem = subList.list[i];
            item._playerId = jsonItem.GetField("playerId", JSONObject.Type.LONG).ln;
            item._shipId = jsonItem.GetField("armId").n;
            item._nickName = jsonItem.GetField("nickName").str;
            item._level = jsonItem.GetField("level").n;
            item._winCount = jsonItem.GetField("winCount").n;
            item._battleCount = jsonItem.GetField("battleCount").n;
            msg._submarineList.Add(item);
        }

        return msg;
    }
}

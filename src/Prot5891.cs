/*
 * Parses a JSON message into sProt5891: a 64-bit time goes into _timeLeft, subList fills
 * _submarineList and desList fills _shipList. Both lists share one ParseItem, which keeps only
 * each entry's 64-bit player id and int state.
 */
using System.Collections;

public class sProt5891
{
    public long _timeLeft;
    public ArrayList _shipList;
    public ArrayList _submarineList;
}

public class Prot5891
{
    public static sProt5891 doProtocol5891(JSONObject json, int code)
    {
        var msg = new sProt5891();
        msg._timeLeft = json.GetField("time", JSONObject.Type.LONG).ln;
        var subList = json.GetField("subList");
        // Capacity is preset to the entry count, and an empty array yields an empty ArrayList
        // rather than null.
        msg._submarineList = new ArrayList(subList.list.Count);
        for (int i = 0; i < subList.list.Count; i++) {
            msg._submarineList.Add(ParseItem(subList.list[i]));
        }
        var desList = json.GetField("desList");
        // desList entries have the same shape as subList entries, so the same ParseItem serves
        // both.
        msg._shipList = new ArrayList(desList.list.Count);
        for (int i = 0; i < desList.list.Count; i++) {
            msg._shipList.Add(ParseItem(desList.list[i]));
        }
        return msg;
    }

    private static sProt5891Item ParseItem(object obj)
    {
        var item = new sProt5891Item();
        var json = (JSONObject)obj;
        item._playerId = json.GetField("playerId", JSONObject.Type.LONG).ln;
        item._state = json.GetField("state").n;
        return item;
    }
}

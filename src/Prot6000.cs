/*
 * Parses a JSON message into an sProt6000 holding a type, a text message and a list of reward
 * items; the reward list is filled only when the type equals enumToolType.treasure.
 */
using System.Collections;

public class sProt6000Item
{
    public int _toolId;
    public int _toolNum;
}

public class Prot6000
{
    public static sProt6000 doProtocol6000(JSONObject json, int code)
    {
        var msg = new sProt6000();
        msg._type = json.GetField("type").n;
        msg._message = json.GetField("msg").str;
        // The list is created before the type check, so other types still get an empty, non-null
        // list.
        msg._treasure = new ArrayList();

        if (msg._type == (int)enumToolType.treasure) {
            var treasureList = json.GetField("treasure");
            for (int i = 0; i < treasureList.list.Count; i++) {
                var item = treasureList.list[i];
                sProt6000Item toolInfo = new sProt6000Item();
                // propId becomes _toolId and count becomes _toolNum.
                toolInfo._toolId = item.GetField("propId").n;
                toolInfo._toolNum = item.GetField("count").n;

                msg._treasure.Add(toolInfo);
            }
        }

        return msg;
    }
}

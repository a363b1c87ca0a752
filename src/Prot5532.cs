/*
 * Collects battlefield broadcast texts: each element of "msgs" becomes one sProt5532Item holding
 * the order, info text, type and repeat flag.
 */
using System;
using System.Collections;

// 战场广播信息
public class sProt5532
{
public ArrayList _informations;
}

public class sProt5532Item
{
	public int _order;				//	显示顺序	INT	
public string _information;			//	广播文本	INT	
public int _type;					//	广播类型	INT	0：蔷薇海域1文本1：蔷薇海域2文本2：死斗海域文本
public int _repeat;					//	是否末尾重复	INT	0：不重复 1：重复
}

public class Prot5532
{
	public Prot5532 ()
	{
	}

	public static sProt5532 doProtocol5532(JSONObject json, int code)

	{

		sProt5532	protItem = new sProt5532 ();
		// The list is created before the loop, so an empty "msgs" array yields an empty, non-null
		// list.
		protItem._informations = new ArrayList();
        JSONObject msgs = json.GetField("msgs", JSONObject.Type.NULL);
        for (int i = 0; i < msgs.list.Count; i++)
        {
            JSONObject itemJson = msgs.list[i];
            sProt5532Item item = new sProt5532Item();

            item._order = itemJson.GetField("order", JSONObject.Type.NULL).n;
            item._information = itemJson.GetField("info", JSONObject.Type.NULL).str;
            item._type = itemJson.GetField("type", JSONObject.Type.NULL).n;
            item._repeat = itemJson.GetField("repeat", JSONObject.Type.NULL).n;
            // Items stay in JSON order; the _order value is stored but not used to sort them.
            protItem._informations.Add(item);
        }
		return protItem;

	}

}

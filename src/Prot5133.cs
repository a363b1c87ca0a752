/*
 * Parses the medal definition list into an sProt5133. Each entry of "propList" becomes a
 * MedalItemBase with an id, type, name and description. Unlike most sibling parsers it stores them
 * in a typed List, so callers need no casts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//勋章列表
public class sProt5133
{
    public int _count;
    public List<MedalItemBase> _medalList;
}

public class MedalItemBase
{
    public int _medalId;
    public int _medalType;
    public string _medalName;
    public string _medalDes;
}

public class Prot5133
{
    public Prot5133()
	{
	}

    public static sProt5133 doProtocol5133(JSONObject json, int code)
	{
        sProt5133 prot = new sProt5133();
        // _count is set from the array before filling, so it equals _medalList.Count after the
        // loop.
        JSONObject propList = json.GetField("propList", JSONObject.Type.NULL);
        prot._count = propList.list.Count;
        prot._medalList = new List<MedalItemBase>(prot._count);
        for (int i = 0; i < propList.list.Count; i++)
        {
            JSONObject item = propList.list[i];
            MedalItemBase temNode = new MedalItemBase();
            temNode._medalId = item.GetField("medalId", JSONObject.Type.NULL).n;
            temNode._medalType = item.GetField("medalType", JSONObject.Type.NULL).n;
            temNode._medalName = item.GetField("medalName", JSONObject.Type.NULL).str;
            temNode._medalDes = item.GetField("medalDes", JSONObject.Type.NULL).str;
            prot._medalList.Add(temNode);
        }

        return prot;
	}

}

/*
 * Reads "msg" and raises an SDK alert with it before returning the parsed result.
 */
using System;
using UnityEngine;

/** 服务器通知 */

public class sProt5510

{

	public string _message;		//updNote文本内容	STRING		如内容为空，即当前无任何说明
 

}



public class Prot5510 : MonoBehaviour

{



public Prot5510 ()
{
}

public static sProt5510 doProtocol5510(JSONObject json, int code)

{

	sProt5510	protItem = new sProt5510 ();


	protItem._message = json.GetField ("msg", JSONObject.Type.NULL).str;

	

		// The same text is passed as both of the last two arguments.
		SDK.CreateAlert ("Main Camera","AlertBackCall",protItem._message,protItem._message);

		return protItem;
}

}

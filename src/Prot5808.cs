/*
 * Returns an sProt5808 with no fields and reads neither argument.
 */
using UnityEngine;

// 队伍聊天广播
public class sProt5808
{
	
}

public class Prot5808 : MonoBehaviour

{



public Prot5808 ()
{
}

public static sProt5808  doProtocol5808(JSONObject json, int code)

{	sProt5808 protItem = new sProt5808 ();



	return protItem;

}


}

/*
 * Returns an empty sProt5807 without reading the JSON or the code.
 */
using UnityEngine;

// 队伍战开始广播 
public class sProt5807
{

}

public class Prot5807 : MonoBehaviour

{



public Prot5807 ()
{
}

public static sProt5807  doProtocol5807(JSONObject json, int code)

{	sProt5807 protItem = new sProt5807 ();


	return protItem;
}

}

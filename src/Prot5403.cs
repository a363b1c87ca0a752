/*
 * Returns a new, empty sProt5403 for every reply and reads nothing from the JSON.
 */
using UnityEngine;

public class sProt5403{}


public class Prot5403
{
	public Prot5403()
	{
	}
	
    public static sProt5403 doProtocol5403(JSONObject json, int code)
	{
		sProt5403 prot;
		prot = new sProt5403();
		return prot;
	}	
}

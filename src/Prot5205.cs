/*
 * Ignores both json and code and returns a new default sProt5205 for every reply.
 */
using UnityEngine;

public class Prot5205{
    public Prot5205() { }

	public static sProt5205 doProtocol5205(JSONObject json,int code){
        return new sProt5205();
	}
	
}

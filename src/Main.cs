/*
 * Draws two IMGUI test buttons that open native alerts through SDK, naming "Main Camera" and
 * "AlertBackCall" as the object and method to report back to.
 */
using UnityEngine;

public class Main : MonoBehaviour {
	public Texture Button0;
	public Texture Button1;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI()
	{
		if(GUI.Button(new Rect(0,44,120,120),Button0))
		{
			SDK.CreateAlert2("Main Camera", "AlertBackCall", "vvvvv000", "ccccc000");
		}
		
		if (GUI.Button(new Rect(200, 44, 120, 120), Button1))
		{
			SDK.CreateAlert3("Main Camera", "AlertBackCall", "vvvvv11111", "ccccc1111");
		}
	}

	/// <summary>
	/// int.Parse throws on non-numeric text, and a reply of "0" opens a further alert that uses the
	/// same callback.
	/// </summary>
	private void AlertBackCall(string str)
	{
		Debug.Log("alertbackcall===="+str);
		int num = int.Parse(str);
		if (num == 0)
		{
			SDK.CreateAlert3("Main Camera", "AlertBackCall", "vvvvv66666", "ccccc6666");
		}
	}
}

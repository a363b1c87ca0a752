using UnityEngine;

public class signupCom : MonoBehaviour {
	public UILabel label;
	// Use this for initialization
	void Start () {
		
	}
	
	public void SetLabel(string name)
	{
		if (label != null)
		{
			label.text = name;
			label.gameObject.layer = 12;
		}
	}
	// Update is called once per frame
	void Update () {
		if (Game.getGame().getOpCamT() != null)
		{
			// Copies the camera's rotation each frame so the label faces the view.
			label.transform.rotation = Game.getGame().getOpCamT().rotation;
		}
	}
}

using UnityEngine;

// The second half of flagController: the flag buttons of the map (one per flag of 5120, named by its flag id,
// as GetFlagButton looks them up). Its camera, opCam, is OperateComponent's.
public partial class flagController
{
	void InitFlagButton()
	{
		isInit = true;
		if(flags == null)
			return;
		if(Game.getGame().info5120._flagsList != null) {
			int i = 0;
			foreach(sProt5120Item item in Game.getGame().info5120._flagsList) {
				if(GetFlagButton(item._flagId) == null) {
					GameObject button = new GameObject(item._flagId.ToString());
					button.layer = flags.layer;
					button.transform.parent = flags.transform;
					button.transform.localPosition = new Vector3(i * 80f, 0f, 0f);
					button.transform.localScale = Vector3.one;
					button.AddComponent<UIButtonMessage>();
					GameObject background = new GameObject("Background");
					background.layer = flags.layer;
					background.transform.parent = button.transform;
					background.transform.localPosition = Vector3.zero;
					background.transform.localScale = Vector3.one;
					background.AddComponent<UISlicedSprite>().spriteName = mFlagImgName + item._flagId;
				}
				i++;
			}
		}
		foreach(UIButtonMessage button in flags.GetComponentsInChildren<UIButtonMessage>()) {
			button.target = gameObject;
			button.functionName = "OnClickFlag";
			button.message = button.gameObject.name;
		}
		if(Resources.Load("UI/CDProgressBar") != null)
			InitCDProgressBar();
	}
}

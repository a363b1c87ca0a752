using UnityEngine;

//教程场景的总控(挂在tag为GameController的物体上): 教程步骤、关键帧栏、设置窗口、回大厅
public class TutorialController : MonoBehaviour
{
	public const int MAX_FRAMES = 4;

	public bool PopWindow = false;		//弹出窗口(设置)时为true, 教程脚本暂停响应触摸
	public UISprite[] _frameSigns;		//关键帧栏的4个格子
	public NotifyObjects[] _steps;		//教程步骤, 每步由"NextStep"消息推进
	public GameObject _settingPrefab;	//设置窗口(TutorialSetting)
	public GameObject _windowParent;

	int _frameCount = 0;
	int _step = -1;
	TutorialMoniter _moniter;

	void Start()
	{
		_moniter = (TutorialMoniter)FindObjectOfType(typeof(TutorialMoniter));
		ClearFrames();
		NextStep();
	}

	//关键帧栏加一个技能图标, 满了就开始新的一轮
	void AddFrame(string iconName)
	{
		if (_frameCount >= MAX_FRAMES)
		{
			ClearFrames();
		}
		if (_frameSigns != null && _frameCount < _frameSigns.Length && _frameSigns[_frameCount] != null)
		{
			_frameSigns[_frameCount].spriteName = iconName;
			_frameSigns[_frameCount].enabled = true;
		}
		_frameCount++;
		if (audio != null)
		{
			Game.getGame().playSound(audio, enumSound.addFrame);
		}
		Debug.Log("Tutorial frame " + _frameCount + ": " + iconName);
	}

	void ClearFrames()
	{
		_frameCount = 0;
		if (_frameSigns == null)
		{
			return;
		}
		foreach (UISprite s in _frameSigns)
		{
			if (s != null)
			{
				s.enabled = false;
			}
		}
	}

	//下一步; 步骤做完就回大厅
	void NextStep()
	{
		_step++;
		if (_moniter != null)
		{
			_moniter.Record(_step);
		}
		if (_steps == null || _step >= _steps.Length)
		{
			if (_steps != null && _steps.Length > 0)
			{
				Exit();
			}
			return;
		}
		Debug.Log("Tutorial step " + _step);
		if (_steps[_step] != null)
		{
			_steps[_step].Notify();
		}
	}

	void OpenSetting()
	{
		if (PopWindow)
		{
			return;
		}
		GameObject prefab = _settingPrefab != null ? _settingPrefab : Resources.Load("UI/Tutorial/TutorialSetting") as GameObject;
		if (prefab == null)
		{
			return;
		}
		PopWindow = true;
		GameObject parent = _windowParent != null ? _windowParent : GameObject.FindGameObjectWithTag("UIRoot");
		NGUITools.AddChild(parent, prefab);
	}

	//回大厅
	void Exit()
	{
		PopWindow = true;
		Game.getGame()._openScreenUserInfoType = OpenScreenUserInfoType.OPEN_SCREENUSERINFO_TYPE_TUTORIAL_BACK;
		Application.LoadLevel("ScreenUserInfo");
	}
}

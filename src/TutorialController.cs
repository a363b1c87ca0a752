/*
 * Runs a scripted tutorial from text steps. Each step sends a message to a scene object found by
 * name, then either moves on at once or waits for a NotifyObjects field, rewired by reflection, to
 * send NextStep back. A step aimed at a TutorialGirl waits for onWordEnd of the story section
 * named by its argument, which is added if missing. When the steps run out, ScreenUserInfo loads.
 * The frame bar fills its slots with icons and clears when full.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;

//教程场景的总控(挂在tag为GameController的物体上): 教程步骤、关键帧栏、设置窗口、回大厅
public class TutorialController : MonoBehaviour
{
	public const int MAX_FRAMES = 4;

	public bool PopWindow = false;		//弹出窗口(设置)时为true, 教程脚本暂停响应触摸
	public UISprite[] _frameSigns;		//关键帧栏的4个格子
	//教程步骤, 每步 "物体 消息 [参数] [@事件]": 给场景里的物体发消息; 有@事件的步骤等该事件(NotifyObjects)回来"NextStep"再走下一步
	//女孩的"Play 剧情id"等该段剧情的onWordEnd
	public string[] _steps;
	public GameObject _settingPrefab;	//设置窗口(TutorialSetting)
	public GameObject _windowParent;

	int _frameCount = 0;
	int _step = -1;
	TutorialMoniter _moniter;

	//第一步在场景里所有物体Start之后
	IEnumerator Start()
	{
		_moniter = (TutorialMoniter)FindObjectOfType(typeof(TutorialMoniter));
		ClearFrames();
		// Waiting one frame lets every other object's Start run before the first step addresses
		// it.
		yield return null;
		NextStep();
	}

	public int CurrentStep
	{
		get { return _step; }
	}

	//关键帧栏加一个技能图标, 满了就开始新的一轮
	void AddFrame(string iconName)
	{
		if (_frameCount >= MAX_FRAMES)
		{
			// A fifth frame clears the bar first and then lands in slot 0.
			ClearFrames();
		}
		if (_frameSigns != null && _frameCount < _frameSigns.Length && _frameSigns[_frameCount] != null)
		{
			_frameSigns[_frameCount].spriteName = iconName;
			_frameSigns[_frameCount].enabled = true;
		}
		_frameCount++;
		Game.getGame().playSound(audio, enumSound.addFrame);
	}

	void ClearFrames()
	{
		_frameCount = 0;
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
		// Record receives the new index before the end check, so after the last step it also gets
		// the value _steps.Length.
		_step++;
		if (_moniter != null)
		{
			_moniter.Record(_step);
		}
		if (_steps == null || _step >= _steps.Length)
		{
			Exit();
			return;
		}
		Debug.Log("Tutorial step " + _step + ": " + _steps[_step]);
		string[] parts = _steps[_step].Split(' ');
		GameObject actor = GameObject.Find(parts[0]);
		// Example: "Boat Move 3 @onArrive" sends Move("3") to Boat and waits for its onArrive
		// field; in "Boat Show @onDone" the third word starts with @, so there is no argument.
		string argument = parts.Length > 2 && !parts[2].StartsWith("@") ? parts[2] : null;
		string waitFor = parts[parts.Length - 1].StartsWith("@") ? parts[parts.Length - 1].Substring(1) : null;
		TutorialGirl girl = actor == null ? null : actor.GetComponent<TutorialGirl>();
		if (girl != null)
		{
			HookEvent(Section(girl, argument), "onWordEnd");
		}
		else if (waitFor != null && actor != null)
		{
			foreach (MonoBehaviour mb in actor.GetComponents<MonoBehaviour>())
			{
				HookEvent(mb, waitFor);
			}
		}
		if (actor == null)
		{
			Debug.LogError("Tutorial step " + _step + ": no object " + parts[0]);
		}
		else if (argument != null)
		{
			actor.SendMessage(parts[1], argument);
		}
		else
		{
			actor.SendMessage(parts[1]);
		}
		// A step with nothing to wait for recurses straight into the next one.
		if (girl == null && waitFor == null)
		{
			NextStep();
		}
	}

	//场景里设置的事件(Inspector里的NotifyObjects)指回本物体的NextStep
	void HookEvent(object owner, string field)
	{
		FieldInfo f = owner.GetType().GetField(field);
		// Only a public field of exactly type NotifyObjects is replaced, with one that targets
		// this object's NextStep.
		if (f != null && f.FieldType == typeof(NotifyObjects))
		{
			NotifyObjects back = new NotifyObjects();
			back.targets = new GameObject[] { gameObject };
			back.functionName = "NextStep";
			f.SetValue(owner, back);
		}
	}

	//女孩的一段剧情(没有就加上)
	TutorialGirl.StorySection Section(TutorialGirl girl, string storyId)
	{
		int n = girl._sections == null ? 0 : girl._sections.Length;
		for (int i = 0; i < n; i++)
		{
			if (girl._sections[i].storyId == storyId)
			{
				return girl._sections[i];
			}
		}
		TutorialGirl.StorySection[] sections = new TutorialGirl.StorySection[n + 1];
		for (int i = 0; i < n; i++)
		{
			sections[i] = girl._sections[i];
		}
		sections[n] = new TutorialGirl.StorySection();
		sections[n].storyId = storyId;
		girl._sections = sections;
		return sections[n];
	}

	void OpenSetting()
	{
		if (PopWindow)
		{
			return;
		}
		PopWindow = true;
		NGUITools.AddChild(_windowParent, _settingPrefab);
	}

	//回大厅
	void Exit()
	{
		PopWindow = true;
		Game.getGame()._openScreenUserInfoType = OpenScreenUserInfoType.OPEN_SCREENUSERINFO_TYPE_TUTORIAL_BACK;
		Application.LoadLevel("ScreenUserInfo");
	}
}

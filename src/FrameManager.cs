/*
 * Holds the turn's planned key frames, at most four, with one sign id per frame drawn into
 * frameSigns. Each insertAFrame also advances the temporary skill CD and use counters kept in
 * Game, and first saves a snapshot of them, so cancelAKeyFrame can pop the last frame and roll
 * back exactly that step. After submit no frame can be added or cancelled. updataTempCDSkill and
 * cleanUp restore the first snapshot, which holds the values from before any frame was planned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//一个回合里玩家的关键帧(最多4个), 关键帧栏上的技能标志, 以及计划时随关键帧临时变化的技能CD/限量次数
public class FrameManager : MonoBehaviour
{
	public const int MAX_KEYFRAMES = 4;

	public OperateComponent frameListener;	//撤销关键帧时通知的操作组件
	public UISprite[] frameSigns;			//关键帧栏的4个格子
	[HideInInspector]
	public FrameInf canceledFrame;			//最近一次被撤销的关键帧

	ArrayList keyFrames = new ArrayList();
	List<int> signIds = new List<int>();	//每个关键帧的技能图标
	/// <summary>
	/// -1 means none; a pending sign shows only in the slot right after the last key frame.
	/// </summary>
	int pendingSign = -1;					//正在瞄准的技能图标
	bool submitted = false;

	//插入关键帧前的CD/次数, 撤销时恢复
	class SkillSnapshot
	{
		public int skillId;
		public int curCDkey;
		public int curUse;
	}
	/// <summary>
	/// One snapshot per key frame, in the same order as keyFrames; undo[0] holds the values from
	/// before the first frame.
	/// </summary>
	List<List<SkillSnapshot>> undo = new List<List<SkillSnapshot>>();

	public int keyFrameCount()
	{
		return keyFrames.Count;
	}

	public ArrayList getKeyframes()
	{
		return keyFrames;
	}

	public FrameInf getLastKeyFrame()
	{
		if (keyFrames.Count == 0)
		{
			return null;
		}
		return (FrameInf)keyFrames[keyFrames.Count - 1];
	}

	public void insertAFrame(FrameInf fi)
	{
		// A null frame, a submitted plan or a full bar of four is ignored without error.
		if (fi == null || submitted || keyFrames.Count >= MAX_KEYFRAMES)
		{
			return;
		}
		undo.Add(applySkillKey(fi.skillID));
		keyFrames.Add(fi);
		// A sign set by signAFrame wins; otherwise the skill's image id is used, or 0 when the
		// skill is unknown.
		int img = pendingSign;
		if (img < 0)
		{
			sProt5110SkillItem info = Game.getGame().getSkillInfo(fi.skillID);
			img = info != null ? info._skillImageId : 0;
		}
		signIds.Add(img);
		pendingSign = -1;
		refreshSigns();
		Debug.Log("FrameManager: key frame " + keyFrames.Count + " " + fi.keyType + " skill " + fi.skillID);
	}

	//开始瞄准一个技能: 关键帧栏上先显示它的图标
	public void signAFrame(int imageId)
	{
		pendingSign = imageId;
		refreshSigns();
	}

	public void cancelAFrameSign()
	{
		pendingSign = -1;
		refreshSigns();
	}

	//撤销最后一个关键帧, 恢复CD, 通知frameListener
	public void cancelAKeyFrame()
	{
		canceledFrame = null;
		if (!submitted && keyFrames.Count > 0)
		{
			canceledFrame = (FrameInf)keyFrames[keyFrames.Count - 1];
			keyFrames.RemoveAt(keyFrames.Count - 1);
			signIds.RemoveAt(signIds.Count - 1);
			restore(undo[undo.Count - 1]);
			undo.RemoveAt(undo.Count - 1);
			refreshSigns();
		}
		// The listener is told even when no frame was removed, and is cleared afterwards, so each
		// listener gets one call.
		if (frameListener != null)
		{
			frameListener.doCancel();
		}
		frameListener = null;
	}

	public void submit()
	{
		submitted = true;
		pendingSign = -1;
		refreshSigns();
	}

	//提交后: 计划中临时改的CD/次数恢复到回合开始时, 由服务器的回放(5106)正式推进
	public void updataTempCDSkill()
	{
		restoreTurnStart();
	}

	//回放中失去了一个关键帧(船被击沉/技能失效)
	public void PopLostkeyFrame()
	{
		if (keyFrames.Count > 0)
		{
			// A lost frame comes off the front, the earliest planned one, together with its sign.
			keyFrames.RemoveAt(0);
			signIds.RemoveAt(0);
			refreshSigns();
		}
	}

	public void cleanUp()
	{
		restoreTurnStart();
		keyFrames.Clear();
		signIds.Clear();
		undo.Clear();
		pendingSign = -1;
		canceledFrame = null;
		submitted = false;
		refreshSigns();
	}

	//计划中的一个关键帧: 用掉的技能CD清零、限量次数加一, 其余技能CD加一(与Game处理5106的规则相同)
	List<SkillSnapshot> applySkillKey(int usedSkillId)
	{
		List<SkillSnapshot> snap = new List<SkillSnapshot>();
		Game game = Game.getGame();
		sProt5104List me = game.getPlayInfo(game.playid);
		if (me._armList == null)
		{
			return snap;
		}
		foreach (sProt5104ArmList arm in me._armList)
		{
			sProt5110SkillCDkey cd = game.getTempSkillCDkey(arm._armId);
			LimitSkillUse use = game.getTempLimitSkillUse(arm._armId);
			SkillSnapshot s = new SkillSnapshot();
			s.skillId = arm._armId;
			s.curCDkey = cd != null ? cd._skillCurCDkeyNum : 0;
			s.curUse = use != null ? use._curUseCount : 0;
			snap.Add(s);
			// For example, with CD 3 the used skill drops from 3 to 0, but only when _skillWay
			// isn't 0, and another skill at 1 rises to 2; counters already at their maximum stay.
			if (arm._armId == usedSkillId)
			{
				sProt5110SkillItem info = game.getSkillInfo(usedSkillId);
				if (cd != null && info != null && info._skillWay != 0)
				{
					cd._skillCurCDkeyNum = 0;
				}
				if (use != null && info != null && info._specialType == 1)
				{
					use._curUseCount++;
				}
			}
			else if (cd != null && cd._skillCurCDkeyNum < cd._skillCDkeyNum)
			{
				cd._skillCurCDkeyNum++;
			}
		}
		return snap;
	}

	void restoreTurnStart()
	{
		// The first snapshot holds the values from before any planned frame, so restoring it
		// undoes the whole plan.
		if (undo.Count > 0)
		{
			restore(undo[0]);
		}
		undo.Clear();
	}

	void restore(List<SkillSnapshot> snap)
	{
		Game game = Game.getGame();
		foreach (SkillSnapshot s in snap)
		{
			sProt5110SkillCDkey cd = game.getTempSkillCDkey(s.skillId);
			if (cd != null)
			{
				cd._skillCurCDkeyNum = s.curCDkey;
			}
			LimitSkillUse use = game.getTempLimitSkillUse(s.skillId);
			if (use != null)
			{
				use._curUseCount = s.curUse;
			}
		}
	}

	void refreshSigns()
	{
		if (frameSigns == null)
		{
			return;
		}
		for (int i = 0; i < frameSigns.Length; i++)
		{
			if (frameSigns[i] == null)
			{
				continue;
			}
			// Slots up to the frame count show their frames' signs, the next slot shows the
			// pending sign, and the rest are hidden.
			int img = -1;
			if (i < signIds.Count)
			{
				img = signIds[i];
			}
			else if (i == signIds.Count)
			{
				img = pendingSign;
			}
			frameSigns[i].enabled = img >= 0;
			if (img >= 0)
			{
				frameSigns[i].spriteName = "SkillSign_" + img;
			}
		}
	}
}

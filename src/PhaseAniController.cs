/*
 * Begin stops any playback in progress and starts a coroutine that shows a sprite named after the
 * phase. With the scale type, the sprite shrinks from 3x to 1x over 0.3 s. After aniTime the
 * coroutine hides the sprite and calls back gui with the phase, and playing is true in between.
 */
using UnityEngine;
using System.Collections;

//阶段动画(回合开始/胜负): 标题图缩放出现, 播完回调GameGUI.PhaseAniCallBack
public class PhaseAniController : MonoBehaviour
{
	public enum PhaseAni
	{
		ANIBEGIN,
		OPERATEBEGIN,
		WARSUCCESS,
		WARFAIL,
		SUBMARINESUCCESS,
		SUBMARINEFAIL,
	}

	public enum AniType
	{
		ANITYPE_SCALE,
	}

	public UISprite _sprite;
	public float aniTime = 3f;
	[HideInInspector]
	public bool playing = false;
	[HideInInspector]
	public PhaseAni current;

	public void Begin(GameGUI gui, PhaseAni type, AniType aniType)
	{
		current = type;
		// A new Begin cuts the previous playback short, and that playback's callback never fires.
		StopAllCoroutines();
		StartCoroutine(Play(gui, type, aniType));
	}

	IEnumerator Play(GameGUI gui, PhaseAni type, AniType aniType)
	{
		playing = true;
		Debug.Log("PhaseAni " + type);
		if (_sprite != null)
		{
			// The sprite name comes from the enum name, so WARSUCCESS gives "PhaseAni_WARSUCCESS".
			_sprite.spriteName = "PhaseAni_" + type;
			_sprite.enabled = true;
			if (aniType == AniType.ANITYPE_SCALE)
			{
				_sprite.transform.localScale = Vector3.one * 3;
				TweenScale.Begin(_sprite.gameObject, 0.3f, Vector3.one);
			}
		}
		yield return new WaitForSeconds(aniTime);
		if (_sprite != null)
		{
			_sprite.enabled = false;
		}
		playing = false;
		if (gui != null)
		{
			gui.PhaseAniCallBack(type);
		}
	}
}

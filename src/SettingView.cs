/*
 * Settings panel with music and sound volume sliders from 0 to 1. Each change updates both percent
 * labels and raises musicEvent or soundEvent. In battle an exit button passes the exit request to
 * the battle GUI.
 */
using UnityEngine;

//设置界面：音乐、音效音量；战斗中可退出战斗
public class SettingView : UIViewBase
{
	public UISlider musicSlider;
	public UISlider soundSlider;
	public UILabel musicLabel;
	public UILabel soundLabel;
	public GameObject exitBtn;		//退出战斗（只在战斗中）

	public event OnEventWithFloat musicEvent;
	public event OnEventWithFloat soundEvent;

	private bool isInGame;
	private bool isDead;

	/// <param name="music">音乐音量 0-1</param>
	/// <param name="sound">音效音量 0-1</param>
	/// <param name="inGame">是否在战斗中</param>
	/// <param name="dead">战斗中自己的船是否已被击沉</param>
	public void initSettingView(float music, float sound, bool inGame, bool dead)
	{
		isInGame = inGame;
		isDead = dead;
		musicSlider.sliderValue = music;
		soundSlider.sliderValue = sound;
		showValues();
		NGUITools.SetActive(exitBtn, inGame);
		transform.localPosition = new Vector3(0f, 0f, -1500f);
	}

	private void showValues()
	{
		// A value of 0.456 shows as 46%.
		musicLabel.text = Mathf.RoundToInt(musicSlider.sliderValue * 100f) + "%";
		soundLabel.text = Mathf.RoundToInt(soundSlider.sliderValue * 100f) + "%";
	}

	//音乐滑条改变
	public void OnMusicChange()
	{
		showValues();
		if (musicEvent != null)
			musicEvent(musicSlider.sliderValue);
	}

	//音效滑条改变
	public void OnSoundChange()
	{
		showValues();
		if (soundEvent != null)
			soundEvent(soundSlider.sliderValue);
	}

	//直接设定音乐音量（0-1）
	public void setMusic(string val)
	{
		float v;
		// Parses with the invariant culture so "0.5" works in any device locale. Unparsable text
		// is ignored and out-of-range values are clamped, so "1.5" sets 1.
		if (float.TryParse(val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
		{
			musicSlider.sliderValue = Mathf.Clamp01(v);
			OnMusicChange();
		}
	}

	//直接设定音效音量（0-1）
	public void setSound(string val)
	{
		float v;
		if (float.TryParse(val, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v))
		{
			soundSlider.sliderValue = Mathf.Clamp01(v);
			OnSoundChange();
		}
	}

	//退出战斗：交给战斗界面确认
	public void exitBattle()
	{
		if (!isInGame || Game.getGame().gameGUI == null)
			return;
		// A player whose ship has sunk gets openExit and others get sureExit. No receiver is
		// required, and the panel closes either way.
		Game.getGame().gameGUI.SendMessage(isDead ? "openExit" : "sureExit", SendMessageOptions.DontRequireReceiver);
		close();
	}

	public void close()
	{
		Destroy(gameObject);
	}
}

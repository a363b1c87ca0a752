using UnityEngine;

/// <summary>
/// Tutorial text jumper.
/// </summary>
public class TutorialTextJumper : MonoBehaviour {
	/// <summary>
	/// The jump text anchor.
	/// </summary>
	public UIAnchor _jumpTextAnchor;
	/// <summary>
	/// The label.
	/// </summary>
	public UILabel _label;
	/// <summary>
	/// The slider.
	/// </summary>
	public UIFilledSprite _slider;
	/// <summary>
	/// value of slider
	/// </summary>
	float _value;
	/// <summary>
	/// The max value of slider.
	/// </summary>
	public float _sliderMax = 300;

	void Start()
	{
		_value = _sliderMax;
		if (_label != null)
		{
			_label.text = _value + "/" + _sliderMax;
		}
	}

	void JumpHp(int hp)
	{
		GameObject go = (GameObject)Resources.Load("UI/JumpText");
		JumpText jump = NGUITools.AddChild(_jumpTextAnchor.gameObject, go).GetComponent<JumpText>();
		jump.ShowText(hp.ToString(), Color.red, transform.position, true);
		if (_slider != null)
		{
			// Float division gives the fill change as a fraction of _sliderMax. For example, -30 /
			// 300 = -0.1.
			float d = hp / _sliderMax;
			_slider.fillAmount += d;
		}
		if (_label != null)
		{
			// The label keeps a running total that starts full at _sliderMax.
			_value += hp;
			_label.text = _value + "/" + _sliderMax;
		}
	}
}

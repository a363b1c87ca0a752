// Stand-in for NGUI 2.x UISlider: a 0..1 value shown by its foreground; changes go to eventReceiver.functionName.
using UnityEngine;

/// <summary>
/// Holds a 0..1 value, rounded to numberOfSteps when above one, shows it by filling or scaling the
/// foreground, and reports each change; unlike NGUI's slider, no press or drag sets it in this
/// stub.
/// </summary>
public class UISlider : MonoBehaviour
{
	public enum Direction { Horizontal, Vertical }
	public delegate void OnValueChange(float val);

	public static UISlider current;

	public Transform foreground;
	public Direction direction = Direction.Horizontal;
	[HideInInspector] public GameObject eventReceiver;   // optional (wiring leaves it to the code)
	public string functionName = "OnSliderChange";
	public OnValueChange onValueChange;
	public int numberOfSteps = 0;

	float rawValue = 1f;
	Vector2 mSize = Vector2.zero;
	bool mInit = false;

	public float sliderValue
	{
		get
		{
			float val = rawValue;
			if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return val;
		}
		set { Set(value, false); }
	}

	void Init()
	{
		if (mInit) return;
		mInit = true;
		if (foreground != null) mSize = foreground.localScale;
	}

	void Awake() { Init(); }

	void Start() { Set(rawValue, true); }

	void Set(float input, bool force)
	{
		Init();
		float val = Mathf.Clamp01(input);
		if (val < 0.001f) val = 0f;
		float prev = sliderValue;
		rawValue = val;
		float next = sliderValue;
		if (!force && prev == next) return;

		if (foreground != null)
		{
			UIFilledSprite filled = foreground.GetComponent<UIFilledSprite>();
			if (filled != null) filled.fillAmount = next;
			else if (direction == Direction.Horizontal) foreground.localScale = new Vector3(mSize.x * next, mSize.y, 1f);
			else foreground.localScale = new Vector3(mSize.x, mSize.y * next, 1f);
		}

		current = this;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, next, SendMessageOptions.DontRequireReceiver);
		if (onValueChange != null) onValueChange(next);
		current = null;
	}

	public override string Describe() { return "slider " + sliderValue.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture); }
}

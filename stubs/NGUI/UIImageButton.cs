// Stand-in for NGUI 2.x UIImageButton (project-modified: setImageName, setFixed): swaps its sprite on hover and press.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	[HideInInspector] public UISprite target;   // null: the sprite under it (wiring leaves it to the code)
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	bool mFixed = false;
	Vector2 mFixedSize;

	void Awake()
	{
		if (target == null) target = GetComponentInChildren<UISprite>();
	}

	void OnEnable() { Show(normalSprite); }

	void OnHover(bool isOver)
	{
		if (enabled) Show(isOver ? hoverSprite : normalSprite);
	}

	void OnPress(bool pressed)
	{
		if (enabled) Show(pressed ? pressedSprite : normalSprite);
	}

	// Project addition: the normal sprite and the pressed one (also shown on hover), applied at once.
	public void setImageName(string normal, string pressed)
	{
		normalSprite = normal;
		hoverSprite = pressed;
		pressedSprite = pressed;
		Show(normalSprite);
	}

	// Project addition: keep the sprite at a fixed size instead of its pixel size after each swap.
	public void setFixed(bool isFixed, Vector2 size)
	{
		mFixed = isFixed;
		mFixedSize = size;
		if (mFixed && target != null) target.transform.localScale = new Vector3(size.x, size.y, 1f);
	}

	void Show(string sprite)
	{
		if (target == null || string.IsNullOrEmpty(sprite)) return;
		target.spriteName = sprite;
		target.MakePixelPerfect();
		if (mFixed) target.transform.localScale = new Vector3(mFixedSize.x, mFixedSize.y, 1f);
	}
}

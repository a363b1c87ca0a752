/*
 * Overhead label for a ship, with its name, HP and oxygen bars and a water-layer sprite. Each
 * frame it is placed at the screen point 5 units above the target.
 */
using UnityEngine;

//船头上的名字、血条、氧气条和水层标志
public class ShipInforDisplayer : MonoBehaviour
{
	public UILabel _name;
	public UISlider _hpBar;
	public UISlider _opBar;
	public UISprite _waterState;

	[HideInInspector]
	public Transform target;
	[HideInInspector]
	public bool isMyGroup;
	[HideInInspector]
	public bool isVisible = true;
	[HideInInspector]
	public int hp, maxHp, op, maxOp;
	[HideInInspector]
	public State state = State.onWater;

	public void setTarget(Transform t)
	{
		target = t;
	}

	public void setName(string n)
	{
		if (_name != null)
		{
			_name.text = n;
		}
	}

	public void setMyGroup(bool mine)
	{
		isMyGroup = mine;
		if (_name != null)
		{
			// Names in the player's own group are green, others red.
			_name.color = mine ? new Color(0.6f, 1f, 0.44f, 1f) : new Color(1f, 0.4f, 0.4f, 1f);
		}
	}

	public void setHealthBar(int cur, int max)
	{
		hp = cur;
		maxHp = max;
		if (_hpBar != null)
		{
			// A zero or negative max shows an empty bar; 30 of 120 gives 0.25.
			_hpBar.sliderValue = max > 0 ? Mathf.Clamp01((float)cur / max) : 0;
		}
	}

	public void setEnergyBar(int cur, int max)
	{
		op = cur;
		maxOp = max;
		if (_opBar != null)
		{
			_opBar.sliderValue = max > 0 ? Mathf.Clamp01((float)cur / max) : 0;
		}
	}

	public void setState(State st)
	{
		state = st;
		if (_waterState != null)
		{
			// The sprite name uses the State's numeric value.
			_waterState.spriteName = "WaterState_" + (int)st;
		}
	}

	//潜浮过程中的水层变化
	public void setWaterState(State st)
	{
		setState(st);
	}

	public void setVisible(bool v)
	{
		isVisible = v;
		// Deactivating the object also stops LateUpdate from positioning it.
		gameObject.SetActiveRecursively(v);
	}

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		Camera cam = Camera.main;
		if (cam != null)
		{
			Vector3 sp = cam.WorldToScreenPoint(target.position + Vector3.up * 5);
			// Screen coordinates are shifted so the centre of the screen is the origin.
			transform.localPosition = new Vector3(sp.x - Screen.width * 0.5f, sp.y - Screen.height * 0.5f, 0);
		}
	}
}

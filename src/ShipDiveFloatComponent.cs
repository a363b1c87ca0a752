/*
 * Moves a ship between the four depth states it handles: on water, under water, shallow dive and
 * deep dive. It sets position, scale, hull and gun colour, smoke and surface effects for each
 * state. setState either snaps straight to the target pose, or starts effects and four-second
 * colour tweens and lets act run each frame. act slides and scales the transform for actionTime
 * seconds, then calls setState again without animation using the stored state, so the ship ends on
 * exact values. The current state lives in the ShipController fetched in Start, which both methods
 * read and write.
 */
using UnityEngine;

public class ShipDiveFloatComponent : MonoBehaviour
{
	public GameObject staySign;
	public GameObject effect_2_1;
	public GameObject LV1Effect;
	public GameObject LV2Effect;
	/// <summary>
	/// Depth below zero used for the underWater pose; it also sets how fast the first two
	/// transitions move.
	/// </summary>
	public float lv2Height;
	public GameObject u_boat;
	public Renderer gun;

	/// <summary>
	/// Target colours for hull and gun, one per depth state from on water to deep dive.
	/// </summary>
	public Color lv1Color = Color.white;
	public Color lv2Color = new Color(149f/255, 156f/255, 175f/255, 1);
	public Color lv3Color = new Color(0.5f, 0.5f, 0.5f, 1);
	public Color lv4Color = new Color(0.1f, 0.1f, 0.1f, 1);

	private bool actionStart = false;
	private int actionDir;
	/// <summary>
	/// Seconds left in the running transition; it starts at 4 to match the four-second colour
	/// tweens and is reset to 4 when one ends.
	/// </summary>
	private float actionTime = 4;
	private ShipController curShipCtl = null;
	private Transform myTransform;

	/// <summary>
	/// LatherSwitcher switched on for the transition in progress, kept so it can be switched off
	/// when the transition ends or another one begins.
	/// </summary>
	private LatherSwitcher lsw;
	private float speed;
	private float scaleFactor;

	void Awake ()
	{
	}

	// Use this for initialization
	void Start ()
	{
		curShipCtl = GetComponent<ShipController> ();
		myTransform = gameObject.transform;

		// The hull always starts with the on-water colour, whatever the state; only the effects
		// follow the state.
		u_boat.renderer.material.color = lv1Color;

		if (curShipCtl.shipState == State.onWater) {
			LV1Effect.GetComponent<ParticleRenderer> ().enabled = true;
			LV2Effect.GetComponent<FoamController> ().active = false;
		} else if (curShipCtl.shipState == State.underWater) {
			LV1Effect.GetComponent<ParticleRenderer> ().enabled = false;
			LV2Effect.GetComponent<FoamController> ().active = true;
		} else {
			LV1Effect.GetComponent<ParticleRenderer> ().enabled = false;
			LV2Effect.GetComponent<FoamController> ().active = false;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (actionStart) {
			act ();
		}		
	}

	public void setState (State st, bool animated)
	{
		// Specular colour returns to white on every call; only a deep dive sets it to lv4Color
		// below.
		u_boat.renderer.material.SetColor ("_SpecColor", Color.white);
		gun.material.SetColor ("_SpecColor", Color.white);

		if (animated) {
			int oldState = (int)curShipCtl.shipState;
			int newState = (int)st;

			if(curShipCtl._playId == Game.getGame().playid)
			{
				Game.getGame().gameGUI.shipMgr.curPlayerDis.setWaterState(st);
			}
			// Direction comes from the state's integer value: a lower target value moves up (+1)
			// and a higher one moves down (-1). Equal values leave actionDir as it was.
			if (newState < oldState) {
				actionDir = 1;
			} else if (newState > oldState) {
				actionDir = -1;
			}

			if (st == State.onWater) {
				LV1Effect.GetComponent<ParticleRenderer> ().enabled = true;

				LV2Effect.GetComponent<FoamController> ().active = false;

				iTween.ColorTo (u_boat, iTween.Hash ("color", lv1Color, "time", 4));
				iTween.ColorTo (gun.gameObject, iTween.Hash ("color", lv1Color, "time", 4));

				if (staySign != null && curShipCtl.isFindType) {
					staySign.GetComponent<Visibility> ().setVisible (true, 2);
				}

			} else if (st == State.underWater) {
				LV1Effect.GetComponent<ParticleRenderer> ().enabled = false;
				LV2Effect.GetComponent<FoamController> ().active = true;

				iTween.ColorTo (u_boat, iTween.Hash ("color", lv2Color, "time", 4));
				iTween.ColorTo (gun.gameObject, iTween.Hash ("color", lv2Color, "time", 4));

				if (staySign != null && curShipCtl.isFindType) {
					staySign.GetComponent<Visibility> ().setVisible (false, 2);
				}
			} else {
				LV1Effect.GetComponent<ParticleRenderer> ().enabled = false;
				LV2Effect.GetComponent<FoamController> ().active = false;

				if (st == State.shallowDive) {
					iTween.ColorTo (u_boat, iTween.Hash ("color", lv3Color, "time", 4));
					iTween.ColorTo (gun.gameObject, iTween.Hash ("color", lv3Color, "time", 4));
				} else if (st == State.deepDive) {
					iTween.ColorTo (u_boat, iTween.Hash ("color", lv4Color, "time", 4));
					iTween.ColorTo (gun.gameObject, iTween.Hash ("color", lv4Color, "time", 4));

					u_boat.renderer.material.SetColor ("_SpecColor", lv4Color);
					gun.material.SetColor ("_SpecColor", lv4Color);
				}
			}

			// Any switcher left from an earlier transition is turned off before a new one may be
			// assigned.
			actionStart = true;
			if (lsw != null) {
				lsw.switchLather (false);
			}

			// Speeds cover each depth gap in four seconds. onWater↔underWater moves lv2Height at
			// lv2Height/4. underWater↔shallowDive moves from -lv2Height to -3.
			// shallowDive↔deepDive moves 0.75*4 = 3, from -3 to -6. For scale, 0.025*4 = 0.1 (1 to
			// 0.9) and 0.05*4 = 0.2 (0.9 to 0.7, 0.7 to 0.5). Any other pair of states keeps the
			// previous speed and scaleFactor.
			if (curShipCtl.shipState == State.onWater && st== State.underWater
				|| curShipCtl.shipState == State.underWater && st == State.onWater) {

				lsw = effect_2_1.GetComponent<LatherSwitcher> ();
				lsw.switchLather (true);
				speed = lv2Height / 4;
				scaleFactor = 0.025f;
			} else if (curShipCtl.shipState == State.underWater && st == State.shallowDive
				|| curShipCtl.shipState == State.shallowDive && st == State.underWater) {
				lsw = effect_2_1.GetComponent<LatherSwitcher> ();
				lsw.switchLather (true);
				speed = (3 - lv2Height) / 4;
				scaleFactor = 0.05f;
			} else if (curShipCtl.shipState == State.shallowDive && st == State.deepDive
				|| curShipCtl.shipState == State.deepDive && st == State.shallowDive) {
				lsw = effect_2_1.GetComponent<LatherSwitcher> ();
				lsw.switchLather (true);
				speed = (0.75f);
				scaleFactor = 0.05f;
			}
			
			// The state is stored only after the branches above have compared the old state with
			// the new one.
			curShipCtl.shipState = st;
			
		} else {
			curShipCtl.shipState = st;
			
			Color c=lv1Color;
			float y=0;
			
			if (st == State.onWater) {
				curShipCtl.showSmoke ();
				y = 0;
				myTransform.localScale = new Vector3(1, 1, 1);
				c = lv1Color;

				if (staySign != null && curShipCtl.isFindType) {
					staySign.GetComponent<Visibility> ().setVisible (true, 2);
				}
			} else if (st == State.underWater) {
				curShipCtl.hideSmoke ();
				y = -lv2Height;
				myTransform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
				c = lv2Color;

				if (staySign != null && curShipCtl.isFindType) {
					staySign.GetComponent<Visibility> ().setVisible (false, 2);
				}
			} else if (st == State.shallowDive) {
				curShipCtl.hideSmoke ();
				y = -3;
				myTransform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
				c = lv3Color;
			} else if (st == State.deepDive) {
				curShipCtl.hideSmoke ();
				y = -6;
				myTransform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				c = lv4Color;
			}
			// Only the height changes; x and z keep the ship's current position.
			myTransform.position = new Vector3 (myTransform.position.x, y, myTransform.position.z);
		}
	}

	void act ()
	{
		// Translate works along the local y axis, and the same per-frame delta drives the move,
		// the scale step and the countdown.
		myTransform.Translate (0, CTimer.getDeltaTime () * speed * actionDir, 0);
		float f = CTimer.getDeltaTime () * scaleFactor * actionDir;
		myTransform.localScale = myTransform.localScale + new Vector3 (f, f, f);
		actionTime -= CTimer.getDeltaTime ();
		// Snapping with setState(…, false) replaces the position and scale built up frame by frame
		// with the exact values for the state.
		if (actionTime < 0) {
			setState (curShipCtl.shipState, false);
			actionStart = false;
			if (lsw != null) {
				lsw.switchLather (false);
				lsw = null;
			}
			actionTime = 4;
		}
	}
}

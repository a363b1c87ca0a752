/*
 * A plain data holder for a flag's ownership, state, cooldown, scene objects and sProt5401 item.
 */
using UnityEngine;

public class sProtFlag {
	public bool						_isMy;
	public int						_state;
	public float					_cd;
	public GameObject				_flagMode;
	public GameObject				_flagGui;
	public bool						_isflagGuiShow;
	public sProt5401				_flagItem;
	public GameObject				_flagButton;
}

/*
 * Component for one row of war info, exposing its add-friend button, its name, ship, state, kill
 * and HP labels, and texts for ship types and alive states as fields.
 */
using UnityEngine;

public class WarInfItem : MonoBehaviour {

	public UIButtonMessage addFriendBtn;

	public UILabel nameLabel;
	public UILabel shipLabel;
	public UILabel stateLabel;
	public UILabel killLabel;
	public UILabel hpLabel;

	public string warShipStr;
	public string submarineStr;
	public string deadStr;
	public string fightStr;

	// Use this for initialization
	void Awake () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void initData (bool isFriend, string nickname, int shipId, bool isAlive, int killCount, int hp, int maxHp) {
		
	}
}

/*
 * Lets the player page through their own ships in a room, starting at the current ship. It raises
 * sureEvent with the chosen ship id before closing.
 */
using UnityEngine;
using System.Collections.Generic;

//房间中换船：在自己拥有的船之间切换，确定后通知房间
public class ShipChooseView : UIViewBase
{
	public UISprite shipIcon;
	public UILabel shipName;
	public UILabel shipTypeName;
	public UILabel pageLabel;		//当前/总数

	public event OnEventWithInt sureEvent;

	private List<WSShipInfo> ships;
	private int current;

	public void initShipChooseView(int curShipId)
	{
		ships = Game.getGame()._wsPlayerInfo._shipList;
		current = 0;
		// If curShipId is not in the list, the view starts at the first ship.
		for (int i = 0; i < ships.Count; i++)
		{
			if (ships[i]._shipId == curShipId)
				current = i;
		}
		transform.localPosition = new Vector3(0f, 0f, -500f);
		show();
	}

	private void show()
	{
		if (ships == null || ships.Count == 0)
		{
			shipName.text = string.Empty;
			shipTypeName.text = string.Empty;
			pageLabel.text = "0/0";
			return;
		}
		sProt5109List ship = Game.getGame().getShipInfo(ships[current]._shipId);
		shipIcon.spriteName = "ship_icon_" + ship._shipModelId;
		shipName.text = ship._shipName;
		shipTypeName.text = Game.GetShipTwoType(ship._shipTwoType);
		pageLabel.text = (current + 1) + "/" + ships.Count;
	}

	public void lastShip()
	{
		if (ships == null || ships.Count == 0)
			return;
		// Adding Count before the modulo keeps the index non-negative: from 0 with 3 ships it
		// wraps to 2.
		current = (current + ships.Count - 1) % ships.Count;
		show();
	}

	public void nextShip()
	{
		if (ships == null || ships.Count == 0)
			return;
		current = (current + 1) % ships.Count;
		show();
	}

	public void sure()
	{
		// With no ships nothing is sent, but the view still closes.
		if (ships != null && ships.Count > 0 && sureEvent != null)
			sureEvent(ships[current]._shipId);
		close();
	}

	public void autoClose()
	{
		close();
	}

	public void close()
	{
		Destroy(gameObject);
	}
}

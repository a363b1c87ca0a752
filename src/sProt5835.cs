/*
 * Declares a holder for sProt5835Item entries; nothing here fills it.
 */
using System.Collections.Generic;
using UnityEngine;

// 房间战斗前同步
public class sProt5835
{
	public List<sProt5835Item> _playerList;
}

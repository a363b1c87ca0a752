/*
 * Holds a ship count and an untyped ArrayList of ships.
 */
using System.Collections;
using UnityEngine;

public class sProt5109
{
	public int _shipNum;
	public ArrayList _shipList;
}

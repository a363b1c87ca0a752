using UnityEngine;

// Leaves the lobby for a battle: a tutorial scene, or the combat scene of the sea that 5900 names
// (map 101 is the hot sea, any other the ice sea, as GameGUI picks its music).
public static class WaitingRoom
{
	public const int HOT_MAP_ID = 101;

	public static void LoadTutorial(string sceneName)
	{
		Application.LoadLevel(sceneName);
	}

	public static void LoadCombat()
	{
		if(Game.getGame().info5900._mapId == HOT_MAP_ID)
			Application.LoadLevel("Combat_Hot");
		else
			Application.LoadLevel("Combat_Ice");
	}
}

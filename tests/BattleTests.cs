using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// The battle: turns, moves and skills, flags, war information, exit and the settlement, through the combat scene and the server stand-in.
public class BattleTests
{
	// A battle of the player (on this ship) against a stand-in opponent, started as match-making starts it; then the combat scene.
	static GameServer.Player Start (Harness h, string name, int ship, int botShip)
	{
		h.LoginToLobby (name);
		h.Server.KeyTime = 1000;
		GameServer.Player me = h.Server.World.ByName [name];
		lock (h.Server.World) {
			GameServer.Player bot = h.Server.World.Login ("Bot_" + name);
			bot.Bot = true;
			bot.BattleShip = botShip;
			me.BattleShip = ship;
			typeof(GameServer.Server).GetMethod ("StartBattle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke (h.Server, new object[] { new List<GameServer.Player> { me, bot }, 1, 0 });
		}
		JSONObject back = new JSONObject (JSONObject.Type.OBJECT);
		back.AddField ("cmd", 5530);
		Game.getGame ().getRequest ().SendGet (back);
		Assert.True (h.RunUntil (() => Application.loadedLevelName == "Combat_Ice", 5f));
		Operate (h);
		return me;
	}

	static void Operate (Harness h)
	{
		Assert.True (h.RunUntil (() => Game.getGame ().gameState == GameStateType.GAME_STATE_TYPE_OPERATE, 20f));
		h.RunUntil (() => false, 0.3f);
	}

	// A finger on the sea at a world point, as the main camera shows it.
	static void Touch (Harness h, string phase, Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint (world);
		h.Do ("touch " + phase + " " + p.x + " " + p.y);
	}

	static GameObject Ship (Harness h, string name)
	{
		return Engine.Find ("Ship_" + h.Server.World.ByName [name].Id);
	}

	static GameServer.BattleUnit Unit (Harness h, string name)
	{
		foreach (GameServer.Battle b in h.Server.Battles.Values)
			foreach (GameServer.BattleUnit u in b.Units)
				if (u.P.UserName == name)
					return u;
		return null;
	}

	static void DrawPath (Harness h, Vector3 from, Vector3 step, int steps)
	{
		Touch (h, "began", from);
		for (int i = 1; i <= steps; i++)
			{ Touch (h, "moved", from + step * i); System.Console.WriteLine ("DBG " + i + " " + Game.getGame ().gameGUI.frameMgr.keyFrameCount () + " " + Game.getGame ().gameGUI.drawLineCom.IsSurplusMoveKey () + " " + Input.touchCount); }
		Touch (h, "ended", from + step * steps);
	}

	// A skill of the pie menu, by its name.
	static UIButtonMessage SkillButton (string skill)
	{
		foreach (UILabel l in Engine.Find ("UIRoot/BottomRight/Skills").GetComponentsInChildren<UILabel> ())
			if (l.text == skill && l.name == "Name")
				return l.transform.parent.GetComponent<UIButtonMessage> ();
		return null;
	}

	static void UseSkill (Harness h, string skill)
	{
		SkillButton (skill).SendMessage ("OnClick");
		h.RunUntil (() => false, 0.1f);
	}

	static void SubmitAndReplay (Harness h)
	{
		sProt5106 before = Game.getGame ().info5106;
		h.Do ("send UIRoot/BottomRight/Submit OnClick");
		((TipView)Object.FindObjectOfType (typeof(TipView))).SendMessage ("sure");
		Assert.True (h.RunUntil (() => Game.getGame ().info5106 != before, 5f));
		h.RunUntil (() => false, 0.2f * Game.getGame ().info5106._time / 1000f);
	}

	[Fact]
	public void APathDrawnByTouchMovesTheShipInTheReplay ()
	{
		using (Harness h = new Harness ()) {
			Start (h, "Cap", 1001, 2001);
			GameObject ship = Ship (h, "Cap");
			Vector3 start = ship.transform.position;
			System.Console.WriteLine ("DBG ship " + start + " cam " + Camera.main.transform.position + " " + Camera.main.transform.eulerAngles + " cp " + Game.getGame ().gameGUI.drawLineCom.controlPoint.transform.position + " scr " + Camera.main.WorldToScreenPoint (start));
			DrawPath (h, start, new Vector3 (0, 0, 2), 4);
			Assert.Equal (1, Game.getGame ().gameGUI.frameMgr.keyFrameCount ());
			SubmitAndReplay (h);
			Assert.Equal (start.z + 8, Unit (h, "Cap").Y, 1);
			Assert.True (h.RunUntil (() => Vector3.Distance (ship.transform.position, start + new Vector3 (0, 0, 8)) < 0.5f, 5f));
		}
	}

	[Fact]
	public void ATorpedoAimedAtAnOpponentInRangeDamagesIt ()
	{
		using (Harness h = new Harness ()) {
			Start (h, "Sub", 2001, 1001);
			UseSkill (h, "Torpedo");
			Vector3 target = Ship (h, "Bot_Sub").transform.position;
			Touch (h, "began", target);
			Touch (h, "ended", target);
			h.Do ("send UIRoot/BottomRight/Sure OnClick");
			SubmitAndReplay (h);
			Assert.Equal (600, Unit (h, "Bot_Sub").Hp);
			ShipHealth health = Ship (h, "Bot_Sub").GetComponent<ShipHealth> ();
			Assert.True (h.RunUntil (() => health.CurHp == 600, 5f));
		}
	}

	[Fact]
	public void ADiveTakesTheSubmarineDown ()
	{
		using (Harness h = new Harness ()) {
			Start (h, "Diver", 2001, 1001);
			UseSkill (h, "Dive");
			SubmitAndReplay (h);
			Assert.Equal (1, Unit (h, "Diver").State);
			Assert.True (h.RunUntil (() => Ship (h, "Diver").GetComponent<ShipController> ().shipState == State.underWater, 5f));
		}
	}
}

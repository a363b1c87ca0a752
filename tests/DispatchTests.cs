/*
 * Exercises Game's handling of the server's replies over a real socket: delegates set per cmd,
 * cancelling one of them, an error reply and the server stopping. Each test boots ServerChoose,
 * connects, sends raw commands and watches the call counters, the info fields and the UI tree.
 */
using UnityEngine;
using Xunit;

// Game's dispatch of the server's replies: delegates, errors and a lost connection.
public class DispatchTests
{
	/// <summary>
	/// Call counters that the delegates A and B raise, read by the tests' conditions.
	/// </summary>
	int _a, _b;
	void A () { _a++; }
	void B () { _b++; }

	static void Send (int cmd, string field = null, string value = null)
	{
		JSONObject json = new JSONObject (JSONObject.Type.OBJECT);
		json.AddField ("cmd", cmd);
		if (field != null)
			json.AddField (field, value);
		Game.getGame ().getRequest ().SendGet (json);
	}

	static Harness Connected ()
	{
		Harness h = new Harness ();
		h.Boot ("ServerChoose");
		Game.getGame ().CreateConnectionsSocket ("127.0.0.1", 1);
		return h;
	}

	[Fact]
	public void EveryDelegateOfACmdIsCalledUntilCancelled ()
	{
		using (Harness h = Connected ()) {
			Game.getGame ().setDelegate (5500, new OnEventWithNoArgs (A));
			Game.getGame ().setDelegate (5500, new OnEventWithNoArgs (B));
			Send (5500, "username", "Dee");
			// Both delegates set for 5500 run once for one reply, and info5500 holds the server's
			// id for the player.
			Assert.True (h.RunUntil (() => _a == 1 && _b == 1));
			Assert.Equal (h.Server.World.ByName ["Dee"].Id, Game.getGame ().info5500._playerId);
			// A new delegate for the same method on the same object compares equal, so it cancels
			// B while A stays set.
			Game.getGame ().cancelDelegate (5500, new OnEventWithNoArgs (B));
			Send (5500, "username", "Dee");
			Assert.True (h.RunUntil (() => _a == 2));
			Assert.Equal (1, _b);
		}
	}

	[Fact]
	public void AnErrorReplyShowsItsMessageAndCallsNoDelegate ()
	{
		using (Harness h = Connected ()) {
			Game.getGame ().setDelegate (5200, new OnEventWithNoArgs (A));
			Send (5200);
			// A 5200 sent before any login returns an error; its text shows in the UI and the
			// delegate A is not called.
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("Log in first.")));
			Assert.Equal (0, _a);
		}
	}

	[Fact]
	public void ALostConnectionRaisesTheDisconnectionBox ()
	{
		using (Harness h = Connected ()) {
			Send (5500, "username", "Eve");
			Assert.True (h.RunUntil (() => Game.getGame ().info5500._playerId != 0));
			// Stopping the server must bring up the localized disconnection message.
			h.Server.Stop ();
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains (Localization.instance.Get ("Public_Disconnected"))));
		}
	}
}

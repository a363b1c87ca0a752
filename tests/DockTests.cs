/*
 * Covers the ship room and the charge view. Each test sets the player's money, gems and experience
 * on the server before logging in, opens the room from the lobby, acts through UI commands, then
 * checks the screen's labels and the server's Player fields. Choose switches the tab, picks a ship
 * and waits for its name, so later steps act on that ship. A refused purchase must leave the
 * ships, money and gems as they were; a paid charge credits gems once.
 */
using UnityEngine;
using Xunit;

// The ship dock (choose, buy) and the charge view (in-app purchase), through the player's scenes.
public class DockTests
{
	static GameServer.Player OpenDock (Harness h, string name, int money, int gem, int exp)
	{
		// The player is made on the server before the client logs in, so these values are the ones
		// the lobby loads.
		GameServer.Player p = h.Server.World.Login (name);
		p.Money = money;
		p.Gem = gem;
		p.Exp = exp;
		p.Welcomed = true;
		h.LoginToLobby (name);
		// Waits for both the ship button and a chosen ship id before opening the dock.
		Assert.True (h.RunUntil (() => Engine.Find ("UserInfo/_shipInfor/_button") != null && Game.getGame ().CurChooseShipId > 0));
		h.Do ("send UserInfo/_shipInfor/_button OnClick");
		Assert.True (h.RunUntil (() => Engine.Find ("ShipRoom/_shipListTable/table/Ship1001") != null));
		return p;
	}

	static string Label (string path)
	{
		return Engine.Find (path).GetComponent<UILabel> ().text;
	}

	static string Message (Harness h)
	{
		// Waits up to 5 s for the message box and returns its message text.
		Assert.True (h.RunUntil (() => GameObject.Find ("UIRoot/WSMessageBoxPrefab(Clone)") != null, 5f));
		return Label ("UIRoot/WSMessageBoxPrefab(Clone)/_lbMsg");
	}

	static void Choose (Harness h, string tab, int shipId)
	{
		h.Do ("send ShipRoom/_tabGroupController/" + tab + " OnClick");
		h.Do ("send ShipRoom/_shipListTable/table/Ship" + shipId + "/_button OnClick");
		// Waits until the room's name label matches the client's ship info, then 0.3 s more for
		// the room to settle.
		Assert.True (h.RunUntil (() => Label ("ShipRoom/_shipName") == Game.getGame ().getShipInfo (shipId)._shipName, 2f));
		h.RunUntil (() => false, 0.3f);
	}

	[Fact]
	public void DockShowsEachTabAndUseChangesTheLobbyShip ()
	{
		using (Harness h = new Harness ()) {
			// Gives ship 1001 a medal entry before login; the room must show medal_icon_1.
			h.Server.World.Login ("Ann").Ship (1001).Medals.Add (new long[] { 1, 0 });
			OpenDock (h, "Ann", 6000, 120, 0);
			Assert.True (h.RunUntil (() => Engine.Find ("ShipRoom/_medalListTable/table/Medal0") != null));
			Assert.Contains ("sprite medal_icon_1", h.Do ("tree"));
			h.Do ("send ShipRoom/InfoButton OnClick");
			Assert.Equal ("Fletcher", Label ("ShipRoom/_NGUI_Pater/ShipInforView(Clone)/shipName"));
			string[] tabs = { "Own", "All", "Sale", "Unown" };
			string[] ships = { "1001 2001", "1001 1002 1003 2001 2002", "1002", "1002 1003 2002" };
			for (int i = 0; i < tabs.Length; i++) {
				h.Do ("send ShipRoom/_tabGroupController/" + tabs [i] + " OnClick");
				h.RunUntil (() => false, 0.2f);
				string shown = "";
				// Children are named "Ship" plus an id, so Substring(4) leaves the id: "Ship1001"
				// gives "1001". The ids are joined with spaces in child order and compared with
				// the tab's expected list.
				foreach (Transform t in Engine.Find ("ShipRoom/_shipListTable/table").transform)
					shown += (shown.Length > 0 ? " " : "") + t.name.Substring (4);
				Assert.Equal (ships [i], shown);
			}
			Choose (h, "Own", 2001);
			Assert.NotNull (Engine.Find ("ShipRoom/_shipMondelPater/Submarine2001(Clone)"));
			Assert.Contains ("sprite SkillSign_26", h.Do ("tree"));
			// Use makes 2001 the chosen ship, and the lobby shows "Gato" after going back.
			h.Do ("send ShipRoom/_useButton OnClick");
			Assert.Equal (2001, Game.getGame ().CurChooseShipId);
			h.Do ("send ShipRoom/BackButton OnClick");
			Assert.True (h.RunUntil (() => Application.loadedLevelName == "ScreenUserInfo" && Engine.Find ("UserInfo/_shipInfor/_shipName") != null
				&& Label ("UserInfo/_shipInfor/_shipName") == "Gato"));
		}
	}

	[Theory]
	[InlineData (1003, "Unown", 0, 6000, 500, "shipRoom_BuyShip_NeedLV")]	// Atlanta needs level 5
	[InlineData (2002, "Unown", 0, 7999, 500, "ShipStore_NotEnoughMoney")]	// Balao: 8000 gold at level 3
	[InlineData (1002, "Sale", 0, 6000, 59, "ShipStore_NotEnoughDimond")]	// Gearing: 60 diamonds on sale
	[InlineData (1002, "Sale", 1, 5999, 500, "ShipStore_NotEnoughMoney")]	// Gearing: 6000 gold on sale
	public void BuyingAShipThePlayerCannotHaveShowsWhyAndChangesNothing (int shipId, string tab, int withMoney, int money, int gem, string reason)
	{
		using (Harness h = new Harness ()) {
			// Only the 2002 case gets experience 300; the other cases start at 0.
			GameServer.Player p = OpenDock (h, "Ann", money, gem, shipId == 2002 ? 300 : 0);
			Choose (h, tab, shipId);
			h.Do ("send ShipRoom/_useButton OnClick");
			// Buying 1002 first asks how to pay: _btn2 when withMoney is 1, _btn1 otherwise.
			if (shipId == 1002) {
				Message (h);
				h.Do ("send UIRoot/WSMessageBoxPrefab(Clone)/" + (withMoney == 1 ? "_btn2" : "_btn1") + " OnClick");
				h.RunUntil (() => false, 0.5f);
			}
			Assert.Equal (Localization.instance.Get (reason), Message (h));
			h.RunUntil (() => false, 0.5f);
			// Nothing changes: still 2 ships, and money and gems as set.
			Assert.Equal (2, p.Ships.Count);
			Assert.Equal (money, p.Money);
			Assert.Equal (gem, p.Gem);
		}
	}

	[Fact]
	public void BuyingAShipWithDiamondsAddsItAndTakesThePrice ()
	{
		using (Harness h = new Harness ()) {
			GameServer.Player p = OpenDock (h, "Ann", 6000, 120, 0);
			Choose (h, "Sale", 1002);
			h.Do ("send ShipRoom/_useButton OnClick");
			Message (h);
			// _btn1 pays in diamonds: 60 of the 120 are taken, and the client's player info must
			// show the ship and the new balance.
			h.Do ("send UIRoot/WSMessageBoxPrefab(Clone)/_btn1 OnClick");
			Assert.True (h.RunUntil (() => p.Ship (1002) != null));
			Assert.Equal ("The Gearing joins your fleet for 60 diamonds.", Message (h));
			Assert.Equal (60, p.Gem);
			Assert.True (h.RunUntil (() => Game.getGame ()._wsPlayerInfo.CheckHaveShip (1002) && Game.getGame ()._wsPlayerInfo._diamond == 60));
		}
	}

	// Each ship chosen sets the skill buttons again; a skill keeps one release message, so a release is answered once.
	[Fact]
	public void ChoosingAShipAgainKeepsOneReleaseMessageOnItsSkill ()
	{
		using (Harness h = new Harness ()) {
			OpenDock (h, "Ann", 6000, 120, 0);
			h.Do ("wait 0.3");
			Choose (h, "Own", 2001);
			Choose (h, "Own", 1001);
			Choose (h, "Own", 2001);
			// After choosing 2001, 1001 and 2001 in turn, pressing Skill0 shows its tip, and the
			// button holds exactly one OnRelease message component.
			h.Do ("send ShipRoom/_dynButtonsController/Skill0 OnPress true");
			Assert.Contains ("label \"Oxygen tank\"", h.Do ("tree"));
			Assert.Single (Engine.Find ("ShipRoom/_dynButtonsController/Skill0").GetComponents<UIButtonMessage1> (), m => m.trigger == UIButtonMessage1.Trigger.OnRelease);
		}
	}

	static void OpenCharge (Harness h)
	{
		// Opens the player info, then its diamond button, and waits until the catalogue's prices
		// are shown.
		h.Do ("send UserInfo/_playerInfor OnClick");
		h.Do ("send UserInfo/motherAnchor/PlayerInforView(Clone) dimondUp");
		Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("label \"$9.99\"")));
	}

	[Fact]
	public void ChargeViewListsTheCatalogueAndAPurchaseEndsUnpaid ()
	{
		using (Harness h = new Harness ()) {
			GameServer.Player p = OpenDockless (h);
			OpenCharge (h);
			string tree = h.Do ("tree");
			Assert.Contains ("label \"60\"", tree);
			Assert.Contains ("label \"$4.99\"", tree);
			Assert.Equal ("120", Label ("UserInfo/motherAnchor/ChargeView(Clone)/dimondNum"));
			// Buying without a paid purchase ends with the "not charged" message, 120 gems kept
			// and no acknowledged order.
			h.Do ("send UserInfo/motherAnchor/ChargeView(Clone)/chargeTable/table/ChargeCell(Clone) buy");
			Assert.Contains ("you were not charged", Message (h));
			h.RunUntil (() => false, 0.5f);
			Assert.Equal (120, p.Gem);
			Assert.Empty (h.Server.World.AcknowledgedOrders);
		}
	}

	[Fact]
	public void APaidPurchaseCreditsTheDiamondsOfTheItemBoughtOnce ()
	{
		using (Harness h = new Harness ()) {
			GameServer.Player p = OpenDockless (h);
			OpenCharge (h);
			// The next purchase is paid with the server's signature, so the server credits 60
			// gems, 120 to 180.
			GooglePlayBilling.PayNextPurchaseForTest (h.Server.SignPurchase);
			h.Do ("send UserInfo/motherAnchor/ChargeView(Clone)/chargeTable/table/ChargeCell(Clone) buy");
			Assert.Equal ("60 diamonds were credited.", Message (h));
			Assert.Equal (180, p.Gem);
			Assert.True (h.RunUntil (() => Label ("UserInfo/motherAnchor/ChargeView(Clone)/dimondNum") == "180"));
			h.Do ("send UIRoot/WSMessageBoxPrefab(Clone)/_btn1 OnClick");
			h.RunUntil (() => GameObject.Find ("UIRoot/WSMessageBoxPrefab(Clone)") == null, 2f);
			// A second purchase, not paid, credits nothing and leaves the gems at 180.
			h.Do ("send UserInfo/motherAnchor/ChargeView(Clone)/chargeTable/table/ChargeCell(Clone) buy");
			Assert.Contains ("you were not charged", Message (h));
			Assert.Equal (180, p.Gem);
		}
	}

	static GameServer.Player OpenDockless (Harness h)
	{
		GameServer.Player p = h.Server.World.Login ("Ann");
		p.Gem = 120;
		p.Welcomed = true;
		h.LoginToLobby ("Ann");
		// Waits until the lobby has the player info button and a non-empty charge list.
		Assert.True (h.RunUntil (() => Engine.Find ("UserInfo/_playerInfor") != null && Game.getGame ().chargeList.Count > 0));
		return p;
	}
}

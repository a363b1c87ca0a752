/*
 * Drives the lobby scene through the harness. Each test logs a named player in and dismisses the
 * welcome box, then sends clicks and typed text by object path and reads labels back. Those labels
 * are compared with the harness's server records and with PlayerPrefs. Enter, Text and Lv are
 * shared helpers, and paths under motherAnchor are the views the lobby opens. Several checks read
 * the server's Player object directly, so a purchase or rename is checked on the server's side as
 * well as on screen.
 */
using UnityEngine;
using Xunit;

// The lobby hub and the views its menu opens, through the player's scenes and the server stand-in.
public class LobbyTests
{
	const string Views = "UserInfo/motherAnchor/";

	// The test login up to the lobby, its welcome notice (6005) dismissed.
	static Harness Enter (string name)
	{
		Harness h = new Harness ();
		h.LoginToLobby (name);
		// Enter waits for the welcome text in the scene tree, presses the box's first button and
		// allows two seconds for the box to go. Every test here starts from a lobby with no box
		// open.
		Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("Welcome to the fleet, " + name)));
		h.Do ("send UIRoot/WSMessageBoxPrefab(Clone)/_btn1 OnClick");
		Assert.True (h.RunUntil (() => Engine.Find ("UIRoot/WSMessageBoxPrefab(Clone)") == null, 2f));
		return h;
	}

	static string Text (string path)
	{
		return Engine.Find (path).GetComponent<UILabel> ().text;
	}

	static string Lv (int level)
	{
		// Builds the level text from the localized PlayerInf_LV format, the same way the view
		// should, so the check does not depend on the language.
		return string.Format (Localization.instance.Get ("PlayerInf_LV"), level);
	}

	[Fact]
	public void HubShowsThePlayerTheShipAndRemembersTheModeChosen ()
	{
		using (Harness h = Enter ("Ann")) {
			GameServer.Player p = h.Server.World.ByName ["Ann"];
			Assert.Equal ("Ann", Text ("UserInfo/_playerInfor/_playerName"));
			Assert.Equal (string.Format (Localization.instance.Get ("PlayerInf_MoneyNew"), p.Money), Text ("UserInfo/_playerInfor/_money"));
			Assert.Equal (string.Format (Localization.instance.Get ("PlayerInf_DimondNew"), p.Gem), Text ("UserInfo/_playerInfor/_dimond"));
			Assert.Equal ("Fletcher", Text ("UserInfo/_shipInfor/_shipName"));
			Assert.Equal (1001, PlayerPrefs.GetInt ("lastChooseShipId"));
			// Mode2 is selected before starting, so the start stores the team battle type, which
			// is then read back from PlayerPrefs.
			h.Do ("send UserInfo/_chooseButtonController/Mode2 OnClick");
			Assert.Equal ("button_select2", Engine.Find ("UserInfo/_chooseButtonController/Mode2").GetComponent<UISprite> ().spriteName);
			h.Do ("send UserInfo/_chooseButtonController/_startButton OnClick");
			Assert.Equal ((int)BattleType.BATTLE_TYPE_TEAM, PlayerPrefs.GetInt ("lastChooseBattleType"));
		}
	}

	[Fact]
	public void FirstVisitShowsTheStartPanelAndTheHelpViewChoosesTheFirstShip ()
	{
		using (Harness h = Enter ("Amy")) {
			// The first-visit state is forced before the scene is reloaded: the tutorial step for
			// this player id is set to QF_Tutorial3 and the user-info flag is cleared.
			PlayerPrefs.SetInt ("FirstInGameStep_" + Game.getGame ().playid, (int)QuitFlag.QF_Tutorial3);
			PlayerPrefs.SetInt (UserInfo.FirstInUserInfoKey, 0);
			Application.LoadLevel ("ScreenUserInfo");
			// The wait also needs the player name back on the label, so the reloaded scene has its
			// player data before the panels are checked.
			Assert.True (h.RunUntil (() => Engine.Find (Views + "HelpView(Clone)") != null && Text ("UserInfo/_playerInfor/_playerName") == "Amy"));
			Assert.True (Engine.Find ("UserInfo/firstPanel").activeInHierarchy);
			h.Do ("send " + Views + "HelpView(Clone)/Submarine OnClick");
			Assert.True (h.RunUntil (() => Text ("UserInfo/_shipInfor/_shipName") == "Gato"));
		}
	}

	[Fact]
	public void PlayerDetailsShowTheFiguresAndTheirButtonsOpenTheShops ()
	{
		using (Harness h = Enter ("Ben")) {
			h.Do ("send UserInfo/_playerInfor OnClick");
			string view = Views + "PlayerInforView(Clone)/";
			Assert.Equal (Lv (1), Text (view + "levelLabel"));
			Assert.Equal ("0/100", Text (view + "expLabel"));
			h.Do ("send " + view + "MoneyUpButton OnClick");
			Assert.StartsWith ("> Double Gold", Text (Views + "FastToolView(Clone)/listLabel"));
		}
	}

	[Fact]
	public void RenameWithTheCardChangesTheNameShown ()
	{
		using (Harness h = Enter ("Cid")) {
			h.Do ("send UserInfo/_playerInfor OnClick");
			h.Do ("send " + Views + "PlayerInforView(Clone)/RenameButton OnClick");
			// A short wait lets the rename view appear before text is typed into it.
			h.Do ("wait 0.1");
			h.Do ("type " + Views + "RenameView(Clone)/_view/_inputNewName Captain_Cid");
			h.Do ("send " + Views + "RenameView(Clone)/_view/_btConfirm OnClick");
			Assert.True (h.RunUntil (() => Text ("UserInfo/_playerInfor/_playerName") == "Captain_Cid"));
			Assert.Equal ("Captain_Cid", h.Server.World.ByName ["Cid"].NickName);
			// The server's count of item 101 is expected to fall to 0 with the rename.
			Assert.Equal (0, h.Server.World.ByName ["Cid"].PropCount (101));
		}
	}

	[Theory]
	[InlineData ("")]
	[InlineData ("abc")]
	[InlineData ("a_name_far_too_long")]
	[InlineData ("bad name!")]
	public void RenameRefusesANameOutsideTheRules (string name)
	{
		using (Harness h = Enter ("Dan")) {
			// The rename view is opened by sending rename to UserInfo directly, not through the
			// player details.
			h.Do ("send UserInfo rename");
			h.Do ("wait 0.1");
			h.Do ("type " + Views + "RenameView(Clone)/_view/_inputNewName " + name);
			h.Do ("send " + Views + "RenameView(Clone)/_view/_btConfirm OnClick");
			Assert.Contains (Localization.instance.Get ("PlayerInf_ModifyNickInValid"), h.Do ("tree"));
			// A condition that never holds just runs frames for 0.3 seconds, giving any late
			// change time to show before the name is checked.
			h.RunUntil (() => false, 0.3f);
			Assert.Equal ("Dan", Text ("UserInfo/_playerInfor/_playerName"));
		}
	}

	[Fact]
	public void RenameWithoutACardBuysOneWithDiamondsFirst ()
	{
		using (Harness h = Enter ("Eve")) {
			GameServer.Player p = h.Server.World.ByName ["Eve"];
			// Item 101 is taken off the server's record and the depot is refreshed. The wait makes
			// sure the client also counts zero before the rename starts, so the rename must go
			// through the diamond purchase.
			p.Props.Remove (101);
			Game.getGame ().updateDepotInformation ();
			Assert.True (h.RunUntil (() => Game.getGame ()._wsPlayerInfo.GetDepotItemCount (101) == 0));
			int gem = p.Gem;
			h.Do ("send UserInfo rename");
			h.Do ("wait 0.1");
			h.Do ("type " + Views + "RenameView(Clone)/_view/_inputNewName Evelyn");
			h.Do ("send " + Views + "RenameView(Clone)/_view/_btConfirm OnClick");
			// The message box that follows the confirm is accepted with its first button; the test
			// then expects 50 diamonds spent and the name changed.
			h.Do ("send UIRoot/WSMessageBoxPrefab(Clone)/_btn1 OnClick");
			Assert.True (h.RunUntil (() => Text ("UserInfo/_playerInfor/_playerName") == "Evelyn"));
			Assert.Equal (gem - 50, p.Gem);
			// The diamond label is compared with the server's new balance, so the client must have
			// refreshed it after the purchase.
			Assert.True (h.RunUntil (() => Text ("UserInfo/_playerInfor/_dimond") == string.Format (Localization.instance.Get ("PlayerInf_DimondNew"), p.Gem)));
		}
	}

	[Fact]
	public void DepotListsTheItemsWithTheirNames ()
	{
		using (Harness h = Enter ("Fay")) {
			h.Do ("send UserInfo/_leftPopupButtonController/Depot OnClick");
			string list = Text (Views + "DepotView(Clone)/listLabel");
			Assert.Contains ("Rename Card x1", list);
			Assert.Contains ("Repair Kit x2", list);
			h.Do ("send " + Views + "DepotView(Clone)/ShopButton OnClick");
			Assert.Contains ("Oxygen Tank x3", Text (Views + "FastToolView(Clone)/listLabel"));
		}
	}

	[Fact]
	public void ShopPurchaseChangesTheMoneyShown ()
	{
		using (Harness h = Enter ("Gus")) {
			GameServer.Player p = h.Server.World.ByName ["Gus"];
			int money = p.Money;
			// The item store is opened through DragPanelClick rather than through a button path.
			h.Do ("send UserInfo DragPanelClick DRAGPANEL_FUNCTION_ITEMSTORE");
			Assert.Contains ("Repair Kit x3", Text (Views + "ShopView(Clone)/listLabel"));
			h.Do ("send " + Views + "ShopView(Clone) select 3");
			h.Do ("send " + Views + "ShopView(Clone)/BuyButton OnClick");
			string shown = string.Format (Localization.instance.Get ("PlayerInf_MoneyNew"), money - 300);
			Assert.True (h.RunUntil (() => Text ("UserInfo/_playerInfor/_money") == shown));
			Assert.Equal ((money - 300).ToString (), Text (Views + "ShopView(Clone)/moneyLabel"));
			// Item 201 goes from 2, the count the refusal test still sees, to 5.
			Assert.Equal (5, p.PropCount (201));
		}
	}

	[Fact]
	public void ShopRefusesWhenTheMoneyDoesNotSuffice ()
	{
		using (Harness h = Enter ("Hal")) {
			GameServer.Player p = h.Server.World.ByName ["Hal"];
			p.Money = 100;
			h.Do ("send UserInfo DragPanelClick DRAGPANEL_FUNCTION_ITEMSTORE");
			h.Do ("send " + Views + "ShopView(Clone) select 3");
			h.Do ("send " + Views + "ShopView(Clone)/BuyButton OnClick");
			// The refusal shows as the localized not-enough-money text in the scene tree, and the
			// server's money and item count stay as they were.
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains (Localization.instance.Get ("ShipStore_NotEnoughMoney"))));
			Assert.Equal (100, p.Money);
			Assert.Equal (2, p.PropCount (201));
		}
	}

	[Fact]
	public void SocialListsTheFriendAddedByName ()
	{
		using (Harness h = Enter ("Ida")) {
			// Jon must exist on the server before Ida can add him by name.
			h.Server.World.Login ("Jon");
			h.Do ("send UserInfo/SocialButton OnClick");
			h.Do ("type " + Views + "SocialView(Clone)/nameInput Jon");
			h.Do ("send " + Views + "SocialView(Clone)/AddButton OnClick");
			Assert.True (h.RunUntil (() => Text (Views + "SocialView(Clone)/listLabel").Contains ("Jon")));
			Assert.Equal ("1", Text (Views + "SocialView(Clone)/countLabel"));
			h.Do ("send " + Views + "SocialView(Clone) select 0");
			h.Do ("send " + Views + "SocialView(Clone)/chatBtn OnClick");
			Assert.Equal ("Jon", Text (Views + "ChatView(Clone)/channelLabel"));
		}
	}

	[Fact]
	public void SettingsChangeAndKeepTheVolumes ()
	{
		using (Harness h = Enter ("Kim")) {
			h.Do ("send UserInfo DragPanelClick DRAGPANEL_FUNCTION_SETTING");
			h.Do ("send " + Views + "SettingView(Clone) setMusic 0.3");
			h.Do ("send " + Views + "SettingView(Clone) setSound 0.6");
			// 0.3 on the music slider shows as 30%. Music is kept in PlayerPrefs and sound in
			// Game's SoundVolume.
			Assert.Equal ("30%", Text (Views + "SettingView(Clone)/musicLabel"));
			Assert.Equal (0.3f, PlayerPrefs.GetFloat ("MusicVolume"));
			Assert.Equal (0.6f, Game.getGame ().SoundVolume);
		}
	}

	[Fact]
	public void FeedbackSentComesBackWithTheServersMessage ()
	{
		using (Harness h = Enter ("Lea")) {
			h.Do ("send UserInfo/_leftPopupButtonController/Feedback OnClick");
			h.Do ("type " + Views + "feedback(Clone)/_input More maps please");
			h.Do ("send " + Views + "feedback(Clone)/SubmitButton OnClick");
			// The server's reply counts the text typed: More maps please has 16 characters.
			Assert.True (h.RunUntil (() => h.Do ("tree").Contains ("your feedback (16 letters) has been received")));
			// After sending, the counter is back to 0/1000.
			Assert.Equal ("0/1000", Text (Views + "feedback(Clone)/_numLabel"));
			Assert.Contains ("Lea: More maps please", h.Server.World.Feedback);
		}
	}

	[Fact]
	public void TutorialChosenInTheStageViewIsLoaded ()
	{
		using (Harness h = Enter ("Ned")) {
			h.Do ("send UserInfo/_leftPopupButtonController/Tutorial OnClick");
			h.Do ("send " + Views + "StageView(Clone)/Tutorial2 OnClick");
			Assert.True (h.RunUntil (() => Application.loadedLevelName.StartsWith ("Tutorial_02")));
		}
	}

	[Fact]
	public void NoticeBoardAndSquadRanksShowTheServersData ()
	{
		using (Harness h = Enter ("Max")) {
			h.Do ("send UserInfo/NoticeButton OnClick");
			Assert.Contains ("The Gearing is on sale", Text ("UserInfo/_noticeBoard/grid/listLabel"));
			h.Do ("send UserInfo/_leftPopupButtonController/SquadRank OnClick");
			// The squad rank list comes from the server, so its first line is waited for rather
			// than read at once.
			Assert.True (h.RunUntil (() => Text (Views + "SquadRankView(Clone)/listLabel").StartsWith ("1. Iron Wolves")));
		}
	}
}

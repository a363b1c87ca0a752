/*
 * Parses two server replies into JSONObject trees and feeds them to the protocol readers, then
 * checks the fields those readers fill. Each tree is then printed, the text parsed again and the
 * same fields checked, to show that printing and parsing keep long integers, doubles and escaped
 * strings intact. Check5106 holds the 5106 assertions so that both the first parse and the reparse
 * run through them.
 */
using Xunit;

public class JSONObjectTests
{
	// A turn result (5106) as the server sends it: units > results > buoys, longs beyond int.
	const string Reply5106 = "{\"cmd\":5106,\"codeState\":1,\"playerCount\":2,\"aniTime\":1700000000123,\"winner\":0,\"overFrame\":0," +
		"\"units\":[{\"playerId\":4294967297123,\"shipId\":7,\"shipType\":1,\"results\":[{\"skillId\":-1,\"isDie\":0," +
		"\"buoys\":[{\"flagId\":3,\"skillId\":12,\"state\":2,\"lastTime\":4,\"duration\":9,\"playerId\":-4294967297,\"x\":1234,\"y\":-560}]}]}," +
		"{\"playerId\":5,\"shipId\":8,\"shipType\":2,\"results\":[]}]}";

	// The shop's catalogue (6100): a double price, escaped strings.
	const string Reply6100 = "{\"cmd\":6100,\"codeState\":1,\"items\":[{\"itemId\":1,\"itemName\":\"gems.60\",\"price\":0.99," +
		"\"name\":\"60 \\u00e9 \\\"Gems\\\"\\n\",\"promotions\":2,\"diamondCount\":60,\"description\":\"a\\\\b\",\"order\":1,\"imgId\":\"img1\"}]}";

	[Fact]
	public void Parses5106AndPrintsItBack()
	{
		JSONObject json = new JSONObject(Reply5106);
		Check5106(Prot5106.doProtocol5106(json, 1));

		string printed = json.print();
		JSONObject again = new JSONObject(printed);
		Check5106(Prot5106.doProtocol5106(again, 1));
		// Printing the reparsed tree must give back the same text, so one more round trip changes
		// nothing.
		Assert.Equal(printed, again.print());
		Assert.Equal(JSONObject.Type.LONG, again.GetField("aniTime").type);
	}

	/// <summary>
	/// Units fill _playerList, each unit's results fill _keyList, and each result's buoys fill
	/// _continueSkillList. One result gives _keyNum 1, and the second unit's empty results give
	/// _keyNum 0.
	/// </summary>
	static void Check5106(sProt5106 info)
	{
		Assert.Equal(2, info._playerCount);
		Assert.Equal(1700000000123L, info._time);
		Assert.Equal(2, info._playerList.Count);
		sProt5106List unit = (sProt5106List)info._playerList[0];
		Assert.Equal(4294967297123L, unit._playId);
		Assert.Equal(7, unit._shipId);
		Assert.Equal(1, unit._keyNum);
		sProt5106KeyList key = (sProt5106KeyList)unit._keyList[0];
		Assert.Equal(-1, key._keyType);
		Assert.Equal(1, key._continueSkillNum);
		sProt5106ContinueSkill buoy = (sProt5106ContinueSkill)key._continueSkillList[0];
		Assert.Equal(12, buoy._skillId);
		Assert.Equal(2, buoy._state);
		Assert.Equal(-4294967297L, buoy._playId);
		Assert.Equal(Game.IntToFloat(1234), buoy._x);
		Assert.Equal(Game.IntToFloat(-560), buoy._y);
		Assert.Equal(0, ((sProt5106List)info._playerList[1])._keyNum);
	}

	[Fact]
	public void Parses6100AndPrintsItBack()
	{
		JSONObject json = new JSONObject(Reply6100);
		sProt6100 info = Prot6100.doProtocol6100(json, 1);
		sProt6100Item item = (sProt6100Item)info._itemList[0];
		Assert.Equal("gems.60", item._itemName);
		// The item's price is read as a float, while the reprinted tree below still holds 0.99 as
		// a double.
		Assert.Equal(0.99f, item._price);
		Assert.Equal("60 \u00e9 \"Gems\"\n", item._name);
		Assert.Equal("a\\b", item._description);
		Assert.Equal(60, item._diamondCount);

		JSONObject again = new JSONObject(json.print());
		sProt6100Item item2 = (sProt6100Item)Prot6100.doProtocol6100(again, 1)._itemList[0];
		Assert.Equal(item._name, item2._name);
		Assert.Equal(0.99, again.GetField("items").list[0].GetField("price").d);
		// A missing field, asked for as LONG, gives 0 in ln.
		Assert.Equal(0L, again.GetField("absent", JSONObject.Type.LONG).ln);
	}
}

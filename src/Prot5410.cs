/*
 * Parses a paged leaderboard into sProt5410 and picks the row class by rankType. rtWar or rtSub
 * rows become ShipRank, rtTeam rows become TeamRank and rtPersonal rows become PersonalRank. All
 * three derive from sProt5410Item, which holds the shared _rank, and all go into the untyped
 * _rankList. Prot5411 and Prot5412 route through this same method.
 */
using System;
using System.Collections;

// 个人船只排行榜响应
public class sProt5410Item
{
	public long _rank;		//排名	INT64
}



public class ShipRank : sProt5410Item
{
public long _playerId;
public string _nickName;
public long _battleCount;
public long _winCount;
public long _escapeCount;
}

public class TeamRank : sProt5410Item
{
public string _playerIds;	//队员Id列表	STRING		
public string _nickNames;	//队员昵称列表	STRING		
public long _integral;	//	积分	INT64	
public long _battleCount;	//战斗场次	INT64	
public long _winCount;	//胜利场次	INT64	
}

public class PersonalRank : sProt5410Item
{
public long _playerId;	//玩家Id	INT64	
public string _nickName;//昵称	STRING		
public int _exp;//个人经验	INT	
}




public class sProt5410

{

	public int _rankType; // 排行榜类型	INT	填业务层定义的数值
	public int _currentPage;	//当前显示页码	INT		
	public int _totalPage;	//总页数	INT		
	public long _count;	//总人数	INT64		
	/// <summary>
	/// The element type depends on _rankType, so readers must check it before casting each entry to
	/// ShipRank, TeamRank or PersonalRank.
	/// </summary>
	public ArrayList _rankList;	//排名列表	JSON数组	根据排行类型返回不同数据格式
}


public class Prot5410
{
	public  Prot5410()
	{
	}

	public static sProt5410 doProtocol5410(JSONObject json, int code)

	{

		sProt5410	protItem = new sProt5410();



		protItem._rankType = json.GetField ("rankType", JSONObject.Type.NULL).n;

		protItem._currentPage = json.GetField ("currPage", JSONObject.Type.NULL).n;

		protItem._totalPage = json.GetField ("totalPage", JSONObject.Type.NULL).n;

		protItem._count = json.GetField ("count", JSONObject.Type.LONG).ln;



		JSONObject array = json.GetField("rankList", JSONObject.Type.NULL);



		// The list is created before any branch runs, so on a normal return _rankList is never
		// null, even when no rows are added.
		protItem._rankList = new ArrayList (array.list.Count);



		//单船排行榜

		if (protItem._rankType == (int)RankType.rtWar || protItem._rankType == (int)RankType.rtSub) {



			// Rows are read only when the total count is nonzero; with count 0 the list stays
			// empty even if rankList has entries.
			if (protItem._count != 0) {



				for (int i = 0; i < array.list.Count; i++) {



					ShipRank	item = new ShipRank ();

		

					JSONObject itemJson = array .list [i];



					// Ship rows take their rank from "currRank" through .n, while team and
					// personal rows read "rank" through .ln.
					item._rank = itemJson .GetField ("currRank", JSONObject.Type.NULL).n;



					item._playerId = itemJson.GetField ("playerId", JSONObject.Type.LONG).ln;



					item._nickName = itemJson .GetField ("nickName", JSONObject.Type.NULL).str;

					item._battleCount = itemJson.GetField ("battleCount", JSONObject.Type.NULL).n;

					item._winCount = itemJson.GetField ("winCount", JSONObject.Type.NULL).n;

					item._escapeCount = itemJson.GetField ("escapeCount", JSONObject.Type.NULL).n;



					protItem._rankList.Add (item);



				}



			}



		} else if (protItem._rankType == (int)RankType.rtTeam) {



			//双人排行榜

			if (protItem._count != 0) {



				// Example: rankType rtTeam, count 5 and a two-element rankList give two TeamRank
				// rows; count is never compared with the array length.
				for (int i = 0; i < array.list.Count; i++) {



					TeamRank	item = new TeamRank();





					JSONObject itemJson = array.list [i];



					item._rank = itemJson .GetField ("rank", JSONObject.Type.LONG).ln;

					item._playerIds =  itemJson.GetField ("ids", JSONObject.Type.NULL).str;

					item._nickNames =  itemJson.GetField ("names", JSONObject.Type.NULL).str;



					item._integral =  itemJson.GetField ("integral", JSONObject.Type.NULL).n;

					item._battleCount = itemJson.GetField ("battleCount", JSONObject.Type.LONG).ln;

					item._winCount = itemJson.GetField ("winCount", JSONObject.Type.LONG).ln;





					protItem._rankList.Add (item);



				}



			}



		} else if (protItem._rankType == (int)RankType.rtPersonal) {



			//个人 pvp、pve排行榜

			if (protItem._count != 0) {



				for (int i = 0; i < array.list.Count; i++) {



					PersonalRank	item = new PersonalRank();





					JSONObject itemJson = array.list [i];



					item._rank = itemJson .GetField ("rank", JSONObject.Type.LONG).ln;

					item._playerId =  itemJson.GetField ("playerId", JSONObject.Type.LONG).ln;

					item._nickName =  itemJson.GetField ("nickName", JSONObject.Type.NULL).str;

					item._exp =  itemJson.GetField ("exp", JSONObject.Type.NULL).n;






					protItem._rankList.Add (item);



				}



			}



		}

		// A rankType that matches none of the four cases returns the header fields with an empty
		// _rankList.
		return protItem;

	}





}

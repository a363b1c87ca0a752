/*
 * Turns four ranking responses into the same SquadRankPage shape. Prot5420, Prot5421, Prot5422 and
 * Prot5423 read the same keys: currPage, totalPage, count, rankType (cast to RankCatalog) and a
 * rankList whose entries each become one SquadRankItem, kept in array order. They differ only in
 * the RankSearchType they stamp on the page: ByPage, ByRank, ByName and Myself. That stamp does
 * not come from the JSON. A change to the key layout has to be made in all four methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 商战积分排行榜响应

public class SquadRankItem

{

/// <summary>
/// The numeric fields start at 0 and _name stays null until a parser assigns them.
/// </summary>
public int _id = 0;	//ID	INT		
public int _rank = 0;	//当前排名	INT		
public string _name;	//名称	STRING		
public int _level = 0;	//等级	INT		
public int _win = 0;	//胜利	INT		
public int _lose = 0;	//失败	INT
}

public class SquadRankPage

{

/// <summary>
/// Records which of the four parsers built the page; it is not read from the JSON.
/// </summary>
public RankSearchType _searchType;

public int _currentPage = 0;	//当前显示页码	INT		
public int _totalPage = 0;	//总页数	INT		
/// <summary>
/// Read here as an int, not as a 64-bit value as the Prot5410 parser does.
/// </summary>
public int _count;	//总人数	INT		
/// <summary>
/// Cast straight from the integer, so a number that RankCatalog does not define still becomes an
/// enum value without error.
/// </summary>
public RankCatalog _rankType;	//排行榜类型	INT	填业务层定义的数值
public List<SquadRankItem> _rankList;	//排名列表

}

public class Prot5420

{

	public Prot5420 ()

	{

	}

	public static SquadRankPage doProtocol5420(JSONObject json, int code)

	{

		SquadRankPage	protItem = new SquadRankPage ();
		
		
		
	
		


		protItem._searchType = RankSearchType.ByPage;

		protItem._currentPage = json.GetField ("currPage", JSONObject.Type.NULL).n;

		protItem._totalPage = json.GetField ("totalPage", JSONObject.Type.NULL).n;

		protItem._count = json.GetField ("count", JSONObject.Type.NULL).n;

		protItem._rankType = (RankCatalog)(json.GetField ("rankType", JSONObject.Type.NULL).n);



		JSONObject array = json.GetField ("rankList", JSONObject.Type.NULL);



		// Unlike the Prot5410 parser, rows are added whatever count says; an empty rankList gives
		// an empty, non-null list.
		protItem._rankList = new List<SquadRankItem> ();



		// Each rankList element adds exactly one item, so three elements give three SquadRankItem
		// entries in the same order.
		for (int i = 0; i < array.list.Count; i++) {



			SquadRankItem	item = new SquadRankItem ();



			JSONObject itemJson = array .list [i];



			item._id = itemJson .GetField ("id", JSONObject.Type.NULL).n;

			item._rank = itemJson .GetField ("rank", JSONObject.Type.NULL).n;

			// The name is read as a string, while the other item fields use the integer accessor
			// .n.
			item._name = itemJson .GetField ("name", JSONObject.Type.NULL).str;

			item._level = itemJson .GetField ("level", JSONObject.Type.NULL).n;

			item._win = itemJson .GetField ("win", JSONObject.Type.NULL).n;

			item._lose = itemJson .GetField ("lose", JSONObject.Type.NULL).n;



			protItem._rankList.Add (item);



		}



		// Returns the fully built page; nothing here is cached between calls.
		return protItem;



	}

}



/// <summary>
/// Parses the same way as Prot5420; only the stamped search type differs.
/// </summary>
public class Prot5421

{

	public Prot5421 ()
	{

	}


	//协议类型
	public static SquadRankPage doProtocol5421(JSONObject json, int code)

	{

		SquadRankPage	protItem = new SquadRankPage ();
		
		
		
	
		


		// ByRank marks the pages produced from this response.
		protItem._searchType = RankSearchType.ByRank;

		protItem._currentPage = json.GetField ("currPage", JSONObject.Type.NULL).n;

		protItem._totalPage = json.GetField ("totalPage", JSONObject.Type.NULL).n;

		protItem._count = json.GetField ("count", JSONObject.Type.NULL).n;

		protItem._rankType = (RankCatalog)(json.GetField ("rankType", JSONObject.Type.NULL).n);





		JSONObject array = json.GetField ("rankList", JSONObject.Type.NULL);



		protItem._rankList = new List<SquadRankItem> ();



		for (int i = 0; i < array.list.Count; i++) {



			SquadRankItem	item = new SquadRankItem ();



			JSONObject itemJson = array .list [i];



			item._id = itemJson .GetField ("id", JSONObject.Type.NULL).n;

			item._rank = itemJson .GetField ("rank", JSONObject.Type.NULL).n;

			item._name = itemJson .GetField ("name", JSONObject.Type.NULL).str;

			item._level = itemJson .GetField ("level", JSONObject.Type.NULL).n;

			item._win = itemJson .GetField ("win", JSONObject.Type.NULL).n;

			item._lose = itemJson .GetField ("lose", JSONObject.Type.NULL).n;



			protItem._rankList.Add (item);



		}



		return protItem;



	}

}


/// <summary>
/// Parses the name-search variant into the shared SquadRankPage layout.
/// </summary>
public class Prot5422

{

	public Prot5422 ()

	{

	}



	//获取商战排行榜，根据名称搜索

	public static SquadRankPage doProtocol5422(JSONObject json, int code)

	{

		SquadRankPage	protItem = new SquadRankPage ();
		
		
		
	

		


		// ByName is the only field that tells this result apart from the output of the other three
		// parsers.
		protItem._searchType = RankSearchType.ByName;


		protItem._currentPage = json.GetField ("currPage", JSONObject.Type.NULL).n;

		protItem._totalPage = json.GetField ("totalPage", JSONObject.Type.NULL).n;

		protItem._count = json.GetField ("count", JSONObject.Type.NULL).n;

		protItem._rankType = (RankCatalog)(json.GetField ("rankType", JSONObject.Type.NULL).n);



		JSONObject array = json.GetField ("rankList", JSONObject.Type.NULL);



		protItem._rankList = new List<SquadRankItem> ();



		for (int i = 0; i < array.list.Count; i++) {



			SquadRankItem	item = new SquadRankItem ();



			JSONObject itemJson = array .list [i];



			item._id = itemJson .GetField ("id", JSONObject.Type.NULL).n;

			item._rank = itemJson .GetField ("rank", JSONObject.Type.NULL).n;

			item._name = itemJson .GetField ("name", JSONObject.Type.NULL).str;

			item._level = itemJson .GetField ("level", JSONObject.Type.NULL).n;

			item._win = itemJson .GetField ("win", JSONObject.Type.NULL).n;

			item._lose = itemJson .GetField ("lose", JSONObject.Type.NULL).n;



			protItem._rankList.Add (item);



		}



		return protItem;



	}

}



/// <summary>
/// Same layout again; this result is tagged with RankSearchType.Myself.
/// </summary>
public class Prot5423

{

	public Prot5423 ()

	{

	}



	//协议类型
	public static SquadRankPage doProtocol5423(JSONObject json, int code)

	{

		SquadRankPage	protItem = new SquadRankPage ();
			
			
			
		

		


		// Myself is stamped whatever the JSON contains.
		protItem._searchType = RankSearchType.Myself;

		protItem._currentPage = json.GetField ("currPage", JSONObject.Type.NULL).n;

		protItem._totalPage = json.GetField ("totalPage", JSONObject.Type.NULL).n;

		protItem._count = json.GetField ("count", JSONObject.Type.NULL).n;

		protItem._rankType = (RankCatalog)(json.GetField ("rankType", JSONObject.Type.NULL).n);



		JSONObject array = json.GetField ("rankList", JSONObject.Type.NULL);



		protItem._rankList = new List<SquadRankItem> ();



		for (int i = 0; i < array.list.Count; i++) {



			SquadRankItem	item = new SquadRankItem ();



			JSONObject itemJson = array .list [i];



			item._id = itemJson .GetField ("id", JSONObject.Type.NULL).n;

			item._rank = itemJson .GetField ("rank", JSONObject.Type.NULL).n;

			item._name = itemJson .GetField ("name", JSONObject.Type.NULL).str;

			item._level = itemJson .GetField ("level", JSONObject.Type.NULL).n;

			item._win = itemJson .GetField ("win", JSONObject.Type.NULL).n;

			item._lose = itemJson .GetField ("lose", JSONObject.Type.NULL).n;



			protItem._rankList.Add (item);



		}



		return protItem;



	}
}

/*
 * Shows a paged squad ranking fetched with request 5420. Each type change or page turn shows a
 * modal wait and sends the request. callBack5420 is registered only while the view is enabled; it
 * closes the wait, reads Game's info5420 and redraws the rows, the page label and the empty
 * notice. The page numbers from the server replace the local ones.
 */
using UnityEngine;

//军团排行榜：全部 / 战舰 / 潜艇，按页查看
public class SquadRankView : UIViewBase
{
	public UILabel titleLabel;
	public UILabel listLabel;		//排行，每行一个军团
	public UILabel pageLabel;
	public UILabel emptyLabel;

	private RankCatalog rankType = RankCatalog.All;
	private int currentPage = 1;
	private int totalPage = 1;
	private const int numPerPage = 15;

	void Awake()
	{
		titleLabel.text = Localization.instance.Get("SquadRank_Btn");
		emptyLabel.text = Localization.instance.Get("Rank_Empty");
		transform.localPosition = new Vector3(0f, 0f, -300f);
	}

	void OnEnable()
	{
		Game.getGame().setDelegate(5420, callBack5420);
		send5420();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		Game.getGame().cancelDelegate(5420, callBack5420);
	}

	//排行类型: "200" 全部, "201" 战舰, "202" 潜艇
	public void chooseType(string type)
	{
		int t;
		// A string that is not a number leaves the type and page unchanged and sends nothing.
		if (!int.TryParse(type, out t))
			return;
		rankType = (RankCatalog)t;
		currentPage = 1;
		send5420();
	}

	public void lastPage()
	{
		// The page only turns inside 1..totalPage, so a turn past either end sends no request.
		if (currentPage <= 1)
			return;
		currentPage--;
		send5420();
	}

	public void nextPage()
	{
		if (currentPage >= totalPage)
			return;
		currentPage++;
		send5420();
	}

	public void close()
	{
		Destroy(gameObject);
	}

	private void send5420()
	{
		WSLoadWaiting.DoModal(-1);
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("cmd", 5420);
		json.AddField("rankType", (int)rankType);
		json.AddField("itemCount", numPerPage);
		json.AddField("currPage", currentPage);
		Game.getGame().getRequest().SendGet(json, null);
	}

	private void callBack5420()
	{
		WSLoadWaiting.Close();
		SquadRankPage page = Game.getGame().info5420;
		currentPage = page._currentPage;
		// A reported total below 1 becomes 1, so an empty ranking reads 1/1 and nextPage does
		// nothing.
		totalPage = page._totalPage < 1 ? 1 : page._totalPage;
		string rows = string.Empty;
		foreach (SquadRankItem item in page._rankList)
		{
			if (rows.Length > 0)
				rows += "\n";
			// Example: rank 3 with 40 wins and 7 losses gives "3. <name>  <level text>  40-7".
			rows += item._rank + ". " + item._name + "  " + string.Format(Localization.instance.Get("PlayerInf_LV"), item._level) + "  " + item._win + "-" + item._lose;
		}
		listLabel.text = rows;
		NGUITools.SetActive(emptyLabel.gameObject, page._rankList.Count == 0);
		pageLabel.text = Localization.instance.Get("Rank_Page") + ":" + currentPage + "/" + totalPage;
	}
}

/*
 * Fills a two-row squad result panel from a sProt5118 message. A winning squad goes into row 0
 * with the success sprite, and any other into row 1 with the fail sprite.
 */
using UnityEngine;

public class WarSettlement_Tab_Squad : MonoBehaviour {
	public ItemInfo[] _list;
	[System.Serializable]
	public class ItemInfo
	{
		public UILabel _squadName;
		public UILabel _rank;
		public UILabel _lv1;
		public UILabel _lv2;
		public UILabel _lvAdd;
		public UISprite _result;
	}
	/// <summary>
	/// Each squad overwrites its row, so with several winners or losers the last one in list order
	/// is shown. A row with no matching squad keeps its old text, and _list needs at least two
	/// entries.
	/// </summary>
	public void Init(sProt5118 prot5118)
	{
		foreach (sProt5118Squad sq in prot5118._squadList)
		{
			if (sq._isWinner)
			{
				_list[0]._squadName.text = sq._squadName;
				_list[0]._rank.text = sq._squadRank + "";
				_list[0]._result.spriteName = Game.GetSpriteName("WarState_WarSucceed");
				_list[0]._lv1.text = sq._squadLevel + "";
				_list[0]._lvAdd.text = sq._squalLevelAdd + "";
				// Level after is base level plus gain, e.g. 5 and 2 show 7.
				_list[0]._lv2.text = (sq._squadLevel + sq._squalLevelAdd) + "";
			}
			else
			{
				_list[1]._squadName.text = sq._squadName;
				_list[1]._rank.text = sq._squadRank + "";
				_list[1]._result.spriteName = Game.GetSpriteName("WarState_WarFail");
				_list[1]._lv1.text = sq._squadLevel + "";
				_list[1]._lvAdd.text = sq._squalLevelAdd + "";
				_list[1]._lv2.text = (sq._squadLevel + sq._squalLevelAdd) + "";
			}
		}
	}
}

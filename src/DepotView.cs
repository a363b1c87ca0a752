/*
 * Lists the items with a positive count as text lines, marks the selected one and shows its icon
 * and description. The list is rebuilt whenever 5201 arrives; the callback is registered while the
 * panel is enabled and dropped when it is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

//仓库：玩家拥有的道具（5201）及其名称、说明（5113）
public class DepotView : UIViewBase
{
	public UILabel titleLabel;
	public UILabel listLabel;		//道具列表，每行一种，选中行前有 ">"
	public UISprite itemIcon;
	public UILabel detailLabel;
	public UILabel emptyLabel;

	private UserInfo userInfo;
	private int selected;

	void OnEnable()
	{
		Game.getGame().setDelegate(5201, callBack5201);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		Game.getGame().cancelDelegate(5201, callBack5201);
	}

	public void initDepotView(UserInfo info)
	{
		userInfo = info;
		titleLabel.text = Localization.instance.Get("Depot_Title");
		emptyLabel.text = Localization.instance.Get("Depot_Empty");
		transform.localPosition = new Vector3(0f, 0f, -300f);
		selected = 0;
		reloadList();
	}

	private List<WSItemInfo> items()
	{
		List<WSItemInfo> list = new List<WSItemInfo>();
		foreach (WSItemInfo item in Game.getGame()._wsPlayerInfo._itemList)
		{
			if (item._count > 0)
				list.Add(item);
		}
		return list;
	}

	private void reloadList()
	{
		List<WSItemInfo> list = items();
		NGUITools.SetActive(emptyLabel.gameObject, list.Count == 0);
		// A selection past the end is clamped to the last row; an empty list gives -1, which the
		// check below turns into an empty detail.
		if (selected >= list.Count)
			selected = list.Count - 1;
		string text = string.Empty;
		for (int i = 0; i < list.Count; i++)
		{
			sProt5113Item baseInfo = list[i].ItemInfoBase();
			// Falls back to the item id when 5113 has no entry for it.
			string name = baseInfo != null ? baseInfo._toolName : list[i]._itemId.ToString();
			if (i > 0)
				text += "\n";
			// Each row is "> " or two spaces, then the name and the count, e.g. "> Torpedo x3".
			text += (i == selected ? "> " : "  ") + name + " x" + list[i]._count;
		}
		listLabel.text = text;
		if (selected < 0)
		{
			detailLabel.text = string.Empty;
			return;
		}
		sProt5113Item cur = list[selected].ItemInfoBase();
		if (cur != null)
		{
			itemIcon.spriteName = "Tool_" + cur._imageId;
			detailLabel.text = cur._Description;
		}
	}

	//选中第 index 种道具（从 0 起）
	public void select(string index)
	{
		int i;
		// Negative or unparsable indexes are ignored; indexes that are too large are clamped by
		// reloadList.
		if (int.TryParse(index, out i) && i >= 0)
		{
			selected = i;
			reloadList();
		}
	}

	//去道具商城补货
	public void shop()
	{
		if (userInfo != null)
			userInfo.OpenItemStroe();
	}

	public void close()
	{
		Destroy(gameObject);
	}

	private void callBack5201()
	{
		reloadList();
	}
}

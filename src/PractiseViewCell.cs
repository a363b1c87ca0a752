using UnityEngine;

/// <summary>
/// Inspector-wired widget references; PractiseView copies them when the cell is built.
/// </summary>
public class PractiseViewCell : OWTableViewCell {
	
	//舰队
	public Transform warShipTeamTable;
	//潜艇队
	public Transform submarineTeamTable;
	
	//地图名称
	public UILabel mapName;
	
	//地图图片
	public UISprite mapPic;
	
	//上一张地图
	public UIImageButton lastBtn;
	
	//下一张地图
	public UIImageButton nextBtn;
	
	//地图简介
	public UILabel mapDetail;
}

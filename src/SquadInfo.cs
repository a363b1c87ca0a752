/*
 * Holds only Inspector-assigned label and sprite references, with no logic of its own: four name
 * and four number labels for each of green, blue and red, plus one sprite per colour.
 */
using UnityEngine;

//军团信息面板（由 SquadView 填写）
public class SquadInfo : MonoBehaviour
{
	public UILabel _squadName;
	public UILabel _leaderName;

	public UILabel _greenName0, _greenName1, _greenName2, _greenName3;
	public UILabel _greenNum0, _greenNum1, _greenNum2, _greenNum3;
	public UISprite _greenSprite;

	public UILabel _blueName0, _blueName1, _blueName2, _blueName3;
	public UILabel _blueNum0, _blueNum1, _blueNum2, _blueNum3;
	public UISprite _blueSprite;

	public UILabel _redName0, _redName1, _redName2, _redName3;
	public UILabel _redNum0, _redNum1, _redNum2, _redNum3;
	public UISprite _redSprite;
}

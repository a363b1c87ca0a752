/*
 * Holds the labels of a member-info panel, which the squad manager fills in. Close plays the scale
 * tween in reverse and destroys the panel's GameObject when the tween finishes.
 */
using UnityEngine;

public class SquadMemberInfoView : MonoBehaviour 
{
	public TweenScale tweenS;
	
	public UILabel _title;
	
	public UILabel _name0;
	public UILabel _name1;
	public UILabel _name2;
	public UILabel _name3;
	public UILabel _name4;
	public UILabel _name5;
	
	public UILabel _vlaue0;
	public UILabel _vlaue1;
	public UILabel _vlaue2;
	public UILabel _vlaue3;
	public UILabel _vlaue4;
	public UILabel _vlaue5;
	
	#region public function
	public void Close( )
	{
		tweenS.eventReceiver = this.gameObject;
		tweenS.callWhenFinished = "destroy";
		tweenS.Play(false);
	}
	
	#endregion
	
	#region private function
	void destroy( )
	{	
		Destroy(this.gameObject);
	}
	#endregion
}

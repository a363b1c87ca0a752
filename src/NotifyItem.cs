using UnityEngine;

public class NotifyItem
{
	/// <summary>
	/// Assigned by addANotify. Any value set earlier is overwritten.
	/// </summary>
	public int id;
	public NotifyType type;
	public bool isPractise;
	public bool isSquadWar;		// a squad battle room invitation (5859)
	public string tip;
	public string cancelStr;
	public string sureStr;

	public int teamId;		// if invite notify should record teamid
	/// <summary>
	/// Zero means this is not a squad invitation.
	/// </summary>
	public long squadLeaderId;	// a squad invitation (6206): its leader; teamId is the squad
}

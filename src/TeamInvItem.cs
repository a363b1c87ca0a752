/// <summary>
/// Data record for an invitation: id, message, player id, team id.
/// </summary>
public class TeamInvItem
{
	public	TeamInvItem()
	{
	}

	public string	id;
	public string	message;
	public long	playerId;
	public int		teamId;
}

/// <summary>
/// Data record for an invitation: id, message, player id, room id.
/// </summary>
public class PracInvItem
{
	public	PracInvItem()
	{
	}

	public string	id;
	public string	message;
	public long	playerId;
	public int		roomId;
}

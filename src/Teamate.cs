// A member of a team/squad/practice room (Game.parseTeamateList).
public class Teamate
{
	public long _playerId;
	public string _nickName;
	public int _shipId;
	public int _shipType;
	public int _level;
	public int _isReady;
}

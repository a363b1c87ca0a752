// One hit that a ship took: who, with which skill, how much HP/OP it cost, and how long its sign stays.
public class HitInfo
{
	public int _hitSkillId;
	public long _hitPlayerId;
	public string _hitPlayerName;
	public int _hitOffHP;
	public int _hitOffOP;
	public HitTypeInfo _hitTypeInfo;
	public float _autoDestroyTime;
}

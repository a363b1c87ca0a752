/*
 * initDisturb sets the field's lifetime from the skill's run keys. Update lowers the field toward
 * the sea surface at 8 units per second until that time runs out, then destroys it.
 */
using UnityEngine;

//干扰场: 落到海面后持续技能的回合数(每回合约一个关键帧时间), 然后消失
public class DisturbController : MonoBehaviour
{
	public float keySeconds = 5f;
	[HideInInspector]
	public int skillId;
	[HideInInspector]
	public float lifeLeft;

	public void initDisturb(int skill)
	{
		skillId = skill;
		sProt5110SkillItem info = Game.getGame().getSkillInfo(skill);
		// Missing info or a non-positive count falls back to 2 keys, i.e. 10 seconds at the
		// default keySeconds of 5.
		int keys = info != null && info._skillRunkey > 0 ? info._skillRunkey : 2;
		lifeLeft = keys * keySeconds;
		if (audio != null)
		{
			Game.getGame().playSound(audio, enumSound.disturbBingo);
		}
	}

	void Update()
	{
		if (lifeLeft <= 0)
		{
			return;
		}
		Vector3 p = transform.position;
		transform.position = new Vector3(p.x, Mathf.MoveTowards(p.y, 0.1f, 8f * CTimer.getDeltaTime()), p.z);
		lifeLeft -= CTimer.getDeltaTime();
		if (lifeLeft <= 0)
		{
			Destroy(gameObject);
		}
	}
}

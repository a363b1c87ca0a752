/*
 * Drops a repair pack straight down to just above the sea and plays a sound at launch and on
 * landing. It then destroys itself after lifeTime seconds on the water.
 */
using UnityEngine;

//维修包: 从空中落下, 落到海面后生效, 几秒后消失
public class RepairController : MonoBehaviour
{
	public float dropSpeed = 10f;
	public float lifeTime = 4f;
	[HideInInspector]
	public int skillId;
	[HideInInspector]
	public bool onTarget;
	[HideInInspector]
	public bool landed;

	/// <summary>
	/// Update does nothing until initRepair has run.
	/// </summary>
	bool _started;

	public void initRepair(bool isRoquet, int skill)
	{
		onTarget = isRoquet;
		skillId = skill;
		landed = false;
		_started = true;
		if (audio != null)
		{
			Game.getGame().playSound(audio, enumSound.repairDrop);
		}
	}

	void Update()
	{
		if (!_started)
		{
			return;
		}
		float dt = CTimer.getDeltaTime();
		if (!landed)
		{
			Vector3 p = transform.position;
			// MoveTowards never overshoots, so the pack stops exactly at 0.1; from y = 20 at 10
			// per second it lands after 2 seconds.
			p.y = Mathf.MoveTowards(p.y, 0.1f, dropSpeed * dt);
			transform.position = p;
			if (p.y <= 0.1f)
			{
				landed = true;
				if (audio != null)
				{
					Game.getGame().playSound(audio, enumSound.repairActive);
				}
			}
			return;
		}
		// lifeTime only counts down after landing.
		lifeTime -= dt;
		if (lifeTime <= 0)
		{
			Destroy(gameObject);
		}
	}
}

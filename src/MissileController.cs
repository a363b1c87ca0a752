/*
 * lockOn records the start, target, flight time and kind of shot. Update then moves the object
 * along the line to the target: torpedoes keep their starting height, and all other kinds follow a
 * parabolic arc. It turns the object to face its motion and calls explode once the time is used
 * up. The kind picks the shoot, hit or miss sound, and the object is destroyed half a second after
 * exploding.
 */
using UnityEngine;

//炮弹/鱼雷/深水炸弹/干扰弹: 在moveTime秒内飞到目标点, 到达后爆炸(命中或落空)并销毁
public class MissileController : MonoBehaviour
{
	public float arcHeight = 8f;

	[HideInInspector]
	public bool flying = false;
	[HideInInspector]
	public bool exploded = false;

	int _skillId;
	int _bombKind;
	bool _hit;
	bool _showPath;
	Vector3 _start;
	Vector3 _target;
	float _moveTime;
	float _time;

	public void lockOn(int skillId, Vector3 target, float moveTime, bool hit, int bombKind, bool isMissilePath)
	{
		_skillId = skillId;
		_target = target;
		// Flight time is at least 0.1 s, which keeps the division in Update from being by zero.
		_moveTime = Mathf.Max(moveTime, 0.1f);
		_hit = hit;
		_bombKind = bombKind;
		_showPath = isMissilePath;
		_start = transform.position;
		_time = 0;
		flying = true;
		exploded = false;
		// Without path display the renderer is hidden, and only the sounds mark the shot.
		if (!_showPath && renderer != null)
		{
			renderer.enabled = false;
		}
		playSound(shootSound());
	}

	void Update()
	{
		if (!flying)
		{
			return;
		}
		_time += CTimer.getDeltaTime();
		float t = Mathf.Clamp01(_time / _moveTime);
		Vector3 p = Vector3.Lerp(_start, _target, t);
		if (_bombKind == (int)enumKeyType.KeyType_Torpedo)
		{
			p.y = _start.y;	//鱼雷贴着水下走
		}
		else
		{
			// The arc offset 4·h·t·(1−t) is 0 at both ends and peaks at arcHeight at t = 0.5; with
			// arcHeight 8, t = 0.25 adds 6.
			p.y = Mathf.Lerp(_start.y, _target.y, t) + arcHeight * 4 * t * (1 - t);
		}
		Vector3 dir = p - transform.position;
		transform.position = p;
		// Rotation is skipped for tiny steps because LookRotation needs a non-zero direction.
		if (dir.sqrMagnitude > 0.0001f)
		{
			transform.rotation = Quaternion.LookRotation(dir);
		}
		if (t >= 1)
		{
			explode();
		}
	}

	void explode()
	{
		flying = false;
		exploded = true;
		playSound(_hit ? bingoSound() : missSound());
		// Destruction waits 0.5 s after impact; flying is already false, so Update does nothing in
		// the meantime.
		Destroy(gameObject, 0.5f);
	}

	enumSound shootSound()
	{
		switch ((enumKeyType)_bombKind)
		{
			case enumKeyType.KeyType_Torpedo: return enumSound.torpedoShoot;
			case enumKeyType.KeyType_SGun: return enumSound.sGunShoot;
			case enumKeyType.KeyType_Disturb: return enumSound.disturbShoot;
			case enumKeyType.KeyType_DeepBomb50:
			case enumKeyType.KeyType_DeepBomb100:
			case enumKeyType.KeyType_DeepBombFake: return enumSound.deepBombShoot;
			default: return enumSound.wGunShoot;
		}
	}

	enumSound bingoSound()
	{
		switch ((enumKeyType)_bombKind)
		{
			case enumKeyType.KeyType_Torpedo: return enumSound.torpedoBingo;
			case enumKeyType.KeyType_SGun: return enumSound.sGunBingo;
			case enumKeyType.KeyType_Disturb: return enumSound.disturbBingo;
			case enumKeyType.KeyType_DeepBomb50:
			case enumKeyType.KeyType_DeepBomb100:
			case enumKeyType.KeyType_DeepBombFake: return enumSound.deepBombBingo;
			default: return enumSound.wGunBingo;
		}
	}

	enumSound missSound()
	{
		switch ((enumKeyType)_bombKind)
		{
			case enumKeyType.KeyType_Torpedo: return enumSound.torpedoMiss;
			case enumKeyType.KeyType_SGun: return enumSound.sGunMiss;
			case enumKeyType.KeyType_DeepBomb50:
			// The fake bomb and the 50 bomb share the 75 miss sound; Disturb has no case here and
			// falls to the default.
			case enumKeyType.KeyType_DeepBombFake: return enumSound.deepBomb75Miss;
			case enumKeyType.KeyType_DeepBomb100: return enumSound.deepBomb150Miss;
			default: return enumSound.wGunMiss;
		}
	}

	void playSound(enumSound s)
	{
		if (audio != null)
		{
			Game.getGame().playSound(audio, s);
		}
	}
}

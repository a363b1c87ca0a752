/*
 * Turns emission on or off for every ParticleEmitter under this object and records the flag in
 * isOn.
 */
using UnityEngine;

//潜浮时的水花开关
public class LatherSwitcher : MonoBehaviour
{
	public bool isOn = false;

	public void switchLather(bool on)
	{
		isOn = on;
		foreach (ParticleEmitter pe in GetComponentsInChildren<ParticleEmitter>())
		{
			pe.emit = on;
		}
	}
}

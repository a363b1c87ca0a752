/*
 * Registers a delegate with the scene's WarFogWorker while enabled and removes it when disabled or
 * destroyed; each call passes the lamp's position and SightRange to UpdateEyesight. isOn keeps
 * repeated TurnOn calls from registering it twice.
 */
using UnityEngine;

//视野灯: 挂在己方船上, 每次迷雾更新时以自身位置和视野半径驱散迷雾
public class WarFogLamp : MonoBehaviour
{
	public float SightRange = 30f;
	[HideInInspector]
	public bool isOn = false;

	WarFogWorker _worker;
	WarFog.FogUpdateDelegate _delegate;

	void OnEnable()
	{
		TurnOn();
	}

	void OnDisable()
	{
		TurnOff();
	}

	void OnDestroy()
	{
		TurnOff();
	}

	public void TurnOn()
	{
		if (isOn)
		{
			return;
		}
		if (_worker == null)
		{
			_worker = (WarFogWorker)FindObjectOfType(typeof(WarFogWorker));
		}
		if (_worker == null)
		{
			return;
		}
		if (_delegate == null)
		{
			// The delegate is created once and reused, so RemoveLamp gets the same instance that
			// AddLamp got.
			_delegate = new WarFog.FogUpdateDelegate(OnFogUpdate);
		}
		_worker.AddLamp(_delegate);
		isOn = true;
	}

	public void TurnOff()
	{
		if (!isOn)
		{
			return;
		}
		if (_worker != null)
		{
			_worker.RemoveLamp(_delegate);
		}
		isOn = false;
	}

	void OnFogUpdate(WarFogWorker worker)
	{
		worker.UpdateEyesight(transform.position, SightRange);
	}
}

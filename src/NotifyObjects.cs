using System;
using UnityEngine;

// An inspector-set event of the tutorial scripts: sends functionName to each target GameObject.
[Serializable]
public class NotifyObjects
{
	public GameObject[] targets;
	public string functionName;

	public void Notify()
	{
		if(targets == null || string.IsNullOrEmpty(functionName))
			return;
		foreach(GameObject target in targets) {
			if(target != null)
				target.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		}
	}
}

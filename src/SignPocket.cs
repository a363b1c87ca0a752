/*
 * Holds ship-attached signs in an object that follows the target's x and z at sea level without
 * turning. Once the target is gone it removes itself along with its contents.
 */
using UnityEngine;

//跟着船走的标志袋: 判定圈、被发现标志、小地图标志都放在里面, 不随船转
public class SignPocket : MonoBehaviour
{
	Transform _target;

	public void setTarget(Transform t)
	{
		_target = t;
		follow();
	}

	//标志以它现在的位置作为相对袋子的偏移放进来
	public void AddIn(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		// The world position is reused as the local offset, so an object at (0, 2, 0) sits 2 units
		// above the pocket.
		Vector3 offset = obj.transform.position;
		obj.transform.parent = transform;
		obj.transform.localPosition = offset;
	}

	void LateUpdate()
	{
		if (_target == null)
		{
			Destroy(gameObject);
			return;
		}
		follow();
	}

	void follow()
	{
		if (_target != null)
		{
			transform.position = new Vector3(_target.position.x, 0, _target.position.z);
			transform.rotation = Quaternion.identity;
		}
	}
}

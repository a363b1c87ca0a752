/*
 * click raises clickEvent with this item, but only if a handler is attached.
 */
using UnityEngine;

//成就弹出元素：点击时以 ItemDelegate 通知持有者
public class NoticeItem : MonoBehaviour
{
	public UILabel contentLabel;

	public event ItemDelegate clickEvent;

	public void click()
	{
		if (clickEvent != null)
			clickEvent(this);
	}
}

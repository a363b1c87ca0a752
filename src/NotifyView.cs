/*
 * initNotifyView fills the labels from a NotifyItem and schedules autoDisappear after showTime. ok
 * and cancel forward the item's id and practise flag. autoDisappear raises disappearEvent once and
 * destroys the view.
 */
using UnityEngine;

//通知弹出条：一段时间后自动消失
public class NotifyView : MonoBehaviour
{
	public UILabel tipLabel;
	public UILabel sureLabel;
	public UILabel cancelLabel;
	public GameObject sureBtn;
	public TweenPosition tweenPos;

	public event OnEventWithInt_Bool sureEvent;
	public event OnEventWithInt_Bool cancelEvent;
	public event OnEventWithGameObject disappearEvent;

	public float showTime = 10f;	//自动消失前的显示时间

	private NotifyItem notifyItem;
	private bool disappeared;

	public void initNotifyView(NotifyItem item)
	{
		notifyItem = item;
		tipLabel.text = item.tip;
		cancelLabel.text = item.cancelStr;
		sureLabel.text = item.sureStr;
		if (item.type == NotifyType.Message)
			NGUITools.SetActive(sureBtn, false);
		Invoke("autoDisappear", showTime);
	}

	public NotifyItem getNotifyItem()
	{
		return notifyItem;
	}

	public void autoDisappear()
	{
		// The disappeared flag makes autoDisappear run its body only once, whether it comes from
		// the timer or a direct call. After that, ok and cancel do nothing.
		if (disappeared)
			return;
		disappeared = true;
		// This cancels the pending timer when the view is dismissed directly before showTime has
		// passed.
		CancelInvoke("autoDisappear");
		if (disappearEvent != null)
			disappearEvent(gameObject);
		Destroy(gameObject);
	}

	public void ok()
	{
		if (!disappeared && sureEvent != null)
			sureEvent(notifyItem.id, notifyItem.isPractise);
	}

	public void cancel()
	{
		if (!disappeared && cancelEvent != null)
			cancelEvent(notifyItem.id, notifyItem.isPractise);
	}
}

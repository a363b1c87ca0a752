/*
 * A one- or two-button message box. initTipView fills the texts; with a single button it hides
 * cancel and moves sure to the horizontal centre. sure destroys the box and then calls sureEvent,
 * while cancel and autoCancel only destroy it.
 */
using UnityEngine;

//通用提示框：一个或两个按钮
public class TipView : UIViewBase
{
	public UILabel titleLabel;
	public UILabel messageLabel;
	public UILabel sureLabel;
	public UILabel cancelLabel;
	public GameObject sureBtn;
	public GameObject cancelBtn;

	public event OnEventWithNoArgs sureEvent;

	private bool closed;

	public void initTipView(TipType type, string title, string message, string sureStr, string cancelStr)
	{
		titleLabel.text = title;
		messageLabel.text = message;
		sureLabel.text = sureStr;
		cancelLabel.text = cancelStr;
		if (type == TipType.MessageWith1Button)
		{
			cancelBtn.SetActiveRecursively(false);
			sureBtn.transform.localPosition = new Vector3(0f, sureBtn.transform.localPosition.y, sureBtn.transform.localPosition.z);
		}
		transform.localPosition = new Vector3(0f, 0f, -1800f);
	}

	//确定按钮
	public void sure()
	{
		// Destroy takes effect only at the end of the frame, so this flag keeps a second press
		// from firing sureEvent twice.
		if (closed)
			return;
		close();
		if (sureEvent != null)
			sureEvent();
	}

	//取消按钮
	public void cancel()
	{
		close();
	}

	//外部要求关闭（如操作时间结束）
	public void autoCancel()
	{
		cancel();
	}

	private void close()
	{
		closed = true;
		Destroy(gameObject);
	}
}

/*
 * Renders one notification row and reports sure or cancel presses, with its row index and practise
 * flag, to NotificationView's handlers.
 */
using UnityEngine;

public class NotifyCell : OWTableViewCell
{
	public event OnEventWithInt_Bool sureEvent;
	public event OnEventWithInt_Bool cancelEvent;

	public UILabel				tipLabel;
	public UILabel 				sureLabel;
	public UILabel 				cancelLabel;

	bool isPractise;

	public void configNotifyCell(NotifyType type, bool isPra, string tip, string cancelStr, string sureStr="")
	{
		isPractise = isPra;

		if ( type == NotifyType.Message )
		{
			// Message rows hide the sure label's whole parent object, leaving only cancel.
			sureLabel.transform.parent.gameObject.SetActiveRecursively(false);
		}

		tipLabel.text = tip;
		cancelLabel.text = cancelStr;
		sureLabel.text = sureStr;
	}

	void ok()
	{
		if ( sureEvent != null )
			sureEvent(mIndex, isPractise);
	}

	void cancel()
	{
		if ( cancelEvent != null )
			cancelEvent(mIndex, isPractise);
	}
}

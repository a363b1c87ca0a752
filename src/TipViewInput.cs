/*
 * A dialog with a text field. initTipView stores the texts and limits, and an empty cancel text
 * hides the cancel button and centres sure. The first of sure or cancel closes the dialog, then
 * calls its event; sure passes the trimmed and limited input.
 */
using UnityEngine;

//带输入框的提示框
public class TipViewInput : UIViewBase
{
	public UILabel titleLabel;
	public UILabel messageLabel;
	public UILabel sureLabel;
	public UILabel cancelLabel;
	public GameObject sureBtn;
	public GameObject cancelBtn;
	public UIInput input;

	public event OnEventWithStr sureEvent;
	public event OnEventWithNoArgs cancelEvent;

	private int maxChars;					//输入框最多字符数
	private int limit;						//字数上限或数值上限
	private bool limitIsLength;				//true: limit 为字数上限; false: 数字键盘时为数值上限
	private UIInput.KeyboardType keyboardType;
	private bool closed;

	/// <param name="cancelStr">左按钮文字，空则只有确定按钮</param>
	/// <param name="sureStr">右按钮文字</param>
	/// <param name="inputMaxChars">输入框可输入的字符数</param>
	/// <param name="type">键盘类型</param>
	/// <param name="defaultText">输入框初始内容</param>
	/// <param name="title">提示标题</param>
	/// <param name="inputLimit">字数或数值上限</param>
	/// <param name="isLengthLimit">inputLimit 是否为字数上限</param>
	/// <param name="message">说明文字</param>
	public void initTipView(string cancelStr, string sureStr, int inputMaxChars, UIInput.KeyboardType type,
		string defaultText, string title, int inputLimit, bool isLengthLimit, string message)
	{
		cancelLabel.text = cancelStr;
		sureLabel.text = sureStr;
		titleLabel.text = title;
		messageLabel.text = message;
		input.text = defaultText;
		maxChars = inputMaxChars;
		keyboardType = type;
		limit = inputLimit;
		limitIsLength = isLengthLimit;
		if (string.IsNullOrEmpty(cancelStr))
		{
			cancelBtn.SetActiveRecursively(false);
			sureBtn.transform.localPosition = new Vector3(0f, sureBtn.transform.localPosition.y, sureBtn.transform.localPosition.z);
		}
		transform.localPosition = new Vector3(0f, 0f, -1850f);
	}

	private string inputText()
	{
		// Null input counts as empty, and trimming happens before both length cuts.
		string text = input.text == null ? string.Empty : input.text.Trim();
		// A maxChars or limit of 0 or less means no cut; with limitIsLength and a limit of 4,
		// "abcdefg" becomes "abcd".
		if (maxChars > 0 && text.Length > maxChars)
			text = text.Substring(0, maxChars);
		if (limitIsLength)
		{
			if (limit > 0 && text.Length > limit)
				text = text.Substring(0, limit);
		}
		else if (keyboardType == UIInput.KeyboardType.NumberPad)
		{
			long num;
			// As a value limit, only a parsed number above limit is replaced; with a limit of 500,
			// "999" becomes "500", while text that does not parse passes through unchanged.
			if (long.TryParse(text, out num) && num > limit)
				text = limit.ToString();
		}
		return text;
	}

	public void sure()
	{
		if (closed)
			return;
		string text = inputText();
		close();
		if (sureEvent != null)
			sureEvent(text);
	}

	public void cancel()
	{
		// The first of sure or cancel wins; the other does nothing while Destroy is still pending.
		if (closed)
			return;
		close();
		if (cancelEvent != null)
			cancelEvent();
	}

	private void close()
	{
		closed = true;
		Destroy(gameObject);
	}
}

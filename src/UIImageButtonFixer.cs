using UnityEngine;

/// <summary>
/// ui缩放醒修复脚本
/// </summary>
public class UIImageButtonFixer : MonoBehaviour
{
	/// <summary>
	/// 修复前的图片原坐标
	/// </summary>
	public Vector2 fixedSize;
	
	void Start ()
	{
		// Without a UIImageButton on this object the fixer does nothing.
		UIImageButton btn = GetComponent<UIImageButton>();
		if (btn != null)
		{
			btn.setFixed(true, fixedSize);
		}
	}
}

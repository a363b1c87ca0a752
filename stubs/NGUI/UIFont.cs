// Stand-in for NGUI 2.x UIFont: a bitmap font; here a fixed-pitch metric (Latin glyph half a line high wide, CJK a full one).
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle { None, Uncolored, Colored }

	static UIFont mDefault;

	// The font that labels without one use (in the game every label's prefab names its font).
	public static UIFont defaultFont { get { if (mDefault == null) mDefault = new UIFont(); return mDefault; } }

	public int size = 22;

	// Printed size of the text in font-size units (multiply by the label's scale for pixels), as NGUI 2.x.
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		// symbolStyle is ignored here; NGUI uses it to measure emoticon symbols.
		return PrintedSize(text, encoding, 0f);
	}

	// Width per line wrapped at maxWidth units (0: no wrapping); lines stacked one unit high.
	public Vector2 PrintedSize(string text, bool encoding, float maxWidth)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		float maxX = 0f, x = 0f;
		int lines = 1;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '\n')
			{
				lines++;
				x = 0f;
				continue;
			}
			if (encoding && c == '[')
			{
				int skip = SymbolLength(text, i);
				if (skip > 0)
				{
					i += skip - 1;
					continue;
				}
			}
			float w = c >= 0x2E80 ? 1f : 0.5f;
			if (maxWidth > 0f && x + w > maxWidth && x > 0f)
			{
				lines++;
				x = 0f;
			}
			x += w;
			if (x > maxX) maxX = x;
		}
		return new Vector2(maxX, lines);
	}

	// Length of an NGUI colour code at i ("[rrggbb]" or "[-]"), else 0.
	static int SymbolLength(string text, int i)
	{
		if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']') return 3;
		if (i + 7 < text.Length && text[i + 7] == ']')
		{
			for (int k = 1; k <= 6; k++)
				if (!System.Uri.IsHexDigit(text[i + k])) return 0;
			return 8;
		}
		return 0;
	}
}

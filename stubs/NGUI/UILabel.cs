// Stands in for NGUI 2.x UILabel: a text widget; keeps text, font, colours and wrap settings (draws nothing).
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] int mLineWidth = 0;
	[SerializeField] int mMaxLineCount = 0;

	public UIFont font
	{
		get { return mFont; }
		set
		{
			if (mFont != value)
			{
				mFont = value;
				MarkAsChanged();
			}
		}
	}

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText != value)
			{
				mText = value;
				MarkAsChanged();
			}
		}
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set
		{
			if (mEffectColor != value)
			{
				mEffectColor = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Widest allowed line in pixels (0 = no wrapping).
	/// </summary>
	public int lineWidth
	{
		get { return mLineWidth; }
		set
		{
			if (mLineWidth != value)
			{
				mLineWidth = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Most lines shown (0 = any number).
	/// </summary>
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set
		{
			if (mMaxLineCount != value)
			{
				mMaxLineCount = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// Size of the printed text in units of the font size (the label's local scale), counting every character
	/// one unit wide: x is the widest line, y the number of lines after wrapping at lineWidth and [rrggbb]/[-]
	/// colour tags removed.
	/// </summary>
	public Vector2 relativeSize
	{
		get
		{
			float size = transform.localScale.x;
			int perLine = (mLineWidth > 0 && size > 0f) ? Mathf.Max(1, (int)(mLineWidth / size)) : int.MaxValue;
			string[] lines = StripColorTags(mText).Split('\n');
			int width = 0;
			int count = 0;
			for (int i = 0; i < lines.Length; ++i)
			{
				int len = lines[i].TrimEnd('\r').Length;
				int rows = (len <= perLine) ? 1 : (len + perLine - 1) / perLine;
				width = Mathf.Max(width, Mathf.Min(len, perLine));
				count += rows;
			}
			if (mMaxLineCount > 0 && count > mMaxLineCount) count = mMaxLineCount;
			return new Vector2(width, count);
		}
	}

	static string StripColorTags(string s)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
		for (int i = 0; i < s.Length; ++i)
		{
			if (s[i] == '[')
			{
				if (i + 2 < s.Length && s[i + 1] == '-' && s[i + 2] == ']') { i += 2; continue; }
				if (i + 7 < s.Length && s[i + 7] == ']' && IsHex(s, i + 1, 6)) { i += 7; continue; }
			}
			sb.Append(s[i]);
		}
		return sb.ToString();
	}

	static bool IsHex(string s, int start, int count)
	{
		for (int i = start; i < start + count; ++i)
		{
			if (!System.Uri.IsHexDigit(s[i])) return false;
		}
		return true;
	}
}

// Stands in for NGUI 2.x UIInput: a text field shown through a UILabel; keeps text, default text and selection; typed text comes as OnInput.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int maxChars = 0;

	string mText = "";
	string mDefaultText = "";
	bool mSelected = false;
	bool mDoInit = true;

	/// <summary>
	/// Typed text (cut to maxChars when that is set); the label shows it, or the default text while empty and unselected.
	/// </summary>
	public string text
	{
		get { Init(); return mText; }
		set
		{
			Init();
			if (value == null) value = "";
			if (maxChars > 0 && value.Length > maxChars) value = value.Substring(0, maxChars);
			mText = value;
			UpdateLabel();
		}
	}

	public string defaultText
	{
		get { Init(); return mDefaultText; }
		set
		{
			Init();
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	public bool selected
	{
		get { return mSelected; }
		set
		{
			Init();
			if (mSelected == value) return;
			mSelected = value;
			UpdateLabel();
		}
	}

	void Init()
	{
		if (!mDoInit) return;
		mDoInit = false;
		if (label == null) label = GetComponentInChildren<UILabel>();
		// The label's text at start is the text shown while the field is empty.
		if (label != null) mDefaultText = label.text;
	}

	void Start()
	{
		Init();
	}

	// Typed characters, as UICamera sends them to the selected input.
	void OnInput(string input)
	{
		text = text + input;
	}

	void UpdateLabel()
	{
		if (label == null) return;
		label.text = (mSelected || mText.Length > 0) ? mText : mDefaultText;
	}
}

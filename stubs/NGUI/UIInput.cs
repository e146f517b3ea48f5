// Stands in for the UI widget plug-in's UIInput: a text field holding a value that it validates and limits, shown on its label, with onChange and submit callbacks.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum Validation
	{
		None,
		/// <summary>Digits, with a minus sign only in front.</summary>
		Integer,
		/// <summary>Digits and one decimal point, with a minus sign only in front.</summary>
		Float,
		/// <summary>Letters and digits.</summary>
		Alphanumeric,
	}

	/// <summary>The input whose onChange or onSubmit list is running.</summary>
	public static UIInput current;

	/// <summary>The label that shows the value (or the default text when the value is empty).</summary>
	public UILabel label;

	public Validation validation = Validation.None;

	/// <summary>Most characters the value may hold; 0 = no limit.</summary>
	public int characterLimit = 0;

	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue = "";
	string mDefaultText = "";

	void Awake()
	{
		if (label == null) label = GetComponentInChildren<UILabel>();
		// The label's text as it came is what the field shows while empty.
		if (label != null && string.IsNullOrEmpty(mDefaultText)) mDefaultText = label.text;
	}

	/// <summary>Shown on the label while the value is empty.</summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	/// <summary>
	/// The text typed in. A new value is first validated and cut to characterLimit; if it differs
	/// from the old one, the label shows it and onChange runs (with 'current' set to this input).
	/// </summary>
	public string value
	{
		get { return mValue; }
		set
		{
			string v = Validate(value ?? "");
			if (mValue == v) return;
			mValue = v;
			UpdateLabel();
			if (current == null)
			{
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = null;
				}
			}
		}
	}

	/// <summary>Commits the value: onSubmit runs (with 'current' set to this input).</summary>
	public void Submit()
	{
		if (current != null) return;
		current = this;
		try
		{
			EventDelegate.Execute(onSubmit);
		}
		finally
		{
			current = null;
		}
	}

	void UpdateLabel()
	{
		if (label == null) label = GetComponentInChildren<UILabel>();
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}

	/// <summary>The text with the characters the validation refuses left out, cut to characterLimit.</summary>
	string Validate(string text)
	{
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (Accepts(sb, c)) sb.Append(c);
		}
		if (characterLimit > 0 && sb.Length > characterLimit) sb.Length = characterLimit;
		return sb.ToString();
	}

	bool Accepts(StringBuilder sofar, char c)
	{
		switch (validation)
		{
			case Validation.Integer:
				return char.IsDigit(c) || (c == '-' && sofar.Length == 0);
			case Validation.Float:
				if (char.IsDigit(c)) return true;
				if (c == '-') return sofar.Length == 0;
				return c == '.' && sofar.ToString().IndexOf('.') < 0;
			case Validation.Alphanumeric:
				return char.IsLetterOrDigit(c);
			default:
				return true;
		}
	}
}

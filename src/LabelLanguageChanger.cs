using UnityEngine;

/// <summary>
/// Sits beside a label and keeps its text the translation of findText in the current language; it
/// sets it again when findText changes and when the language changes.
/// </summary>
public class LabelLanguageChanger : MonoBehaviour
{
	public string sheet = Language.DEFAULT_SHEET;

	private string m_FindText = string.Empty;

	private UILabel m_Label;

	public string findText
	{
		get { return m_FindText; }
		set
		{
			m_FindText = value;
			Refresh();
		}
	}

	void OnEnable()
	{
		LanguagePanel.OnLanguageChange += Refresh;
		Refresh();
	}

	void OnDisable()
	{
		LanguagePanel.OnLanguageChange -= Refresh;
	}

	public void Refresh()
	{
		if (string.IsNullOrEmpty(m_FindText))
			return;

		if (m_Label == null)
			m_Label = GetComponent<UILabel>();
		if (m_Label != null)
			m_Label.text = Language.Get(m_FindText, sheet);
	}
}

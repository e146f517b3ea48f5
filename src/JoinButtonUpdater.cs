using System;
using UnityEngine;

public class JoinButtonUpdater : MonoBehaviour
{
	public Boolean buttonActive = true;
	private UIButton m_Button;
	private UILabel m_Label;
	/// <summary>
	/// Takes the first button and label among the children. If OnEnable runs before Start, the
	/// first update finds them unset and skips them, so Start applies the state once they are set.
	/// </summary>
	private void Start()
	{
		this.m_Button = base.gameObject.GetComponentInChildren<UIButton>();
		this.m_Label = base.gameObject.GetComponentInChildren<UILabel>();
		this.UpdateJoinButtonState();
	}
	private void OnEnable()
	{
		Debug.Log("OnEnable");
		this.UpdateJoinButtonState();
	}
	public void UpdateJoinButtonState()
	{
		// An inactive join button is disabled and its label greyed.
		if (this.buttonActive)
		{
			if (this.m_Button != null)
			{
				this.m_Button.isEnabled = true;
			}
			if (this.m_Label != null)
			{
				this.m_Label.color = Color.white;
			}
		}
		else
		{
			if (this.m_Button != null)
			{
				this.m_Button.isEnabled = false;
			}
			if (this.m_Label != null)
			{
				this.m_Label.color = Color.gray;
			}
		}
	}
}

/*
 * Each setter writes only when its label is assigned, and both click handlers share one order:
 * clear the manager's dialog flag, raise their event with this dialog, then destroy the object.
 */
using UnityEngine;
using System;

public class OkDialog : MonoBehaviour {
	public UILabel titleTextLabel;
	public UILabel textLabel;
	public UILabel buttonLabel;
	
	// delegates
	public event Action<OkDialog> OnOkClicked;
	public event Action<OkDialog> OnCloseClicked;

	public void SetTitleText (string text)
	{
		if (titleTextLabel) {
			titleTextLabel.text = text;	
		}
	}

	public void SetText (string text)
	{
		if (textLabel) {
			textLabel.text = text;	
		}
	}

	public void SetButtonText (string text)
	{
		if (buttonLabel) {
			buttonLabel.text = text;
		}
	}

	public void SetMaxLines (int maxLines)
	{
		if (textLabel) {
			textLabel.maxLineCount = maxLines;
		}
	}

	public void OkClicked ()
	{
		if (GUIManager.Instance) {
			GUIManager.Instance.IsShowingDialog = false;
		}
		
		if (OnOkClicked != null) {
			OnOkClicked(this);
		}

		// Destroy comes after the event, so handlers still receive a live dialog, and Unity
		// removes the object only at the end of the frame.
		Destroy(gameObject);
	}

	public void CloseClicked ()
	{
		if (GUIManager.Instance) {
			GUIManager.Instance.IsShowingDialog = false;
		}
		
		if (OnCloseClicked != null) {
			OnCloseClicked(this);
		}

		Destroy(gameObject);
	}
}

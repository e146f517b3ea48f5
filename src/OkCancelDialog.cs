/*
 * Drives a two-button confirmation dialog. Callers fill the title, body and button labels through
 * the setters and subscribe to the OK or Cancel event. A button press clears the GUIManager's
 * dialog-open flag, raises the matching event with the dialog itself, then destroys the dialog
 * object. Each setter skips its label when that reference is unassigned, so a prefab without that
 * label does not throw.
 */
using System;
using UnityEngine;

public class OkCancelDialog : MonoBehaviour
{
    public UILabel titleTextLabel;
    public UILabel contentTextLabel;

    public UILabel OKButtonLabel;
    public UILabel CancelButtonLabel;

    public event Action<OkCancelDialog> OnOkClicked;
    public event Action<OkCancelDialog> OnCancelClicked;

    /// <summary>
    /// Set the title text.
    /// </summary>
    public void SetTitleText(string aTextContent)
    {
        if (titleTextLabel)
        {
            titleTextLabel.text = aTextContent;
        }
    }

    /// <summary>
    /// Set the text content.
    /// </summary>
    public void SetContentText(string aContentText)
    {
        if (contentTextLabel)
        {
            contentTextLabel.text = aContentText;
        }
    }

    public void SetButtonTexts(string ok, string cancel)
    {
        if (OKButtonLabel)
            OKButtonLabel.text = ok;

        if (CancelButtonLabel)
            CancelButtonLabel.text = cancel;
    }

    /// <summary>
    /// This caps the title label's line count, not the content label's.
    /// </summary>
    public void SetMaxLines(int maxLines)
    {
        if (titleTextLabel)
        {
            titleTextLabel.maxLineCount = maxLines;
        }
    }

    public void OkClicked()
    {
        if (GUIManager.Instance)
        {
            GUIManager.Instance.m_IsDialogOpened = false;
        }
        if (OnOkClicked != null)
        {
            OnOkClicked(this);
        }
        // Destroy comes after the handlers, so they still get a live dialog whose labels they can
        // read.
        Destroy(this.gameObject);
    }

    public void CancelClicked()
    {
        if (GUIManager.Instance)
        {
            GUIManager.Instance.m_IsDialogOpened = false;
        }

        if (OnCancelClicked != null)
        {
            OnCancelClicked(this);
        }
        Destroy(this.gameObject);
    }
}

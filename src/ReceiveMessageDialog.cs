/*
 * Shows a gift building's message text and author name in two labels. Init fills them. The close
 * button hides the current in-game panel; its click handler is added in Start and removed in
 * OnDestroy.
 */
using UnityEngine;

/// <summary>
/// Dialog that shows the message left on a special gift and who left it.
/// </summary>
public class ReceiveMessageDialog : MonoBehaviour
{
	public UILabel messageLabel;
	public UILabel authorLabel;
	public GameObject closeButton;

	private void Start()
	{
		if (closeButton != null)
		{
			UIEventListener.Get(closeButton).onClick += OnCloseClicked;
		}
	}

	private void OnDestroy()
	{
		if (closeButton != null)
		{
			// Taking the handler off stops later clicks from calling into this destroyed dialog.
			UIEventListener.Get(closeButton).onClick -= OnCloseClicked;
		}
	}

	public void Init(Building gift)
	{
		// A missing gift or missing gift data leaves both labels unchanged.
		if (gift == null || gift.Data == null)
		{
			return;
		}
		if (messageLabel != null)
		{
			messageLabel.text = gift.Data.messageText;
		}
		if (authorLabel != null)
		{
			authorLabel.text = gift.Data.messageAuthorName;
		}
	}

	private void OnCloseClicked(GameObject go)
	{
		GUIManager.Instance.HideCurrentInGamePanel();
	}
}

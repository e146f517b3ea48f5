/*
 * Dialog button that restarts the game, or calls HandleExternalViewer once SetAppStore has been
 * called.
 */
using UnityEngine;

public class RestartDialog : MonoBehaviour
{
	public UILabel m_Title;
	public UILabel m_Message;
	public UILabel m_ButtonLabel;

	private bool _isAppStoreUpdateDialog = false;

	void Awake()
	{
		// Strips the [TOKEN] placeholder from the message.
		m_Message.text = Language.Get("L_RESTART_DLG_MESSAGE","Local").Replace("[TOKEN]", string.Empty);
	}

	public GameObject RestartButton;

	public void Restart()
	{
		if (_isAppStoreUpdateDialog) {
			NetworkManager.Instance.HandleExternalViewer();
		} else {
			GameManager.Instance.Restart();
		}
	}

	public void SetAppStore (string appStore)
	{
		_isAppStoreUpdateDialog = true;

		// A null or empty store name hides the button, but the flag stays set.
		if (string.IsNullOrEmpty(appStore))
		{
			NGUITools.SetActive(RestartButton, false);
		}
	}
}

using System;
using UnityEngine;

/// <summary>
/// Button of a player's profile that removes the player from the friends after the player
/// confirms; RefreshCallback tells the profile the friend is gone.
/// </summary>
public class RemoveFriend : MonoBehaviour
{
	public event Action RefreshCallback;

	private string friendId = string.Empty;

	/// <summary>
	/// The friend this button removes.
	/// </summary>
	public void UpdateFriendData(string id)
	{
		friendId = id != null ? id : string.Empty;
	}

	private void OnClick()
	{
		if (string.IsNullOrEmpty(friendId) || GUIManager.Instance == null)
		{
			return;
		}
		string title = Language.Get("GUI_TITLE_REMOVE_FRIEND_WARNING");
		string text = Language.Get("GUI_REMOVE_FRIEND_WARNING_DESCRIPTION");
		string okText = Language.Get("GUI_BUTTON_OK");
		GUIManager.Instance.ShowOkDialog(title, text, okText, OKClicked, null, 4);
	}

	public void OKClicked(OkDialog dialog)
	{
		if (string.IsNullOrEmpty(friendId) || GameManager.Instance == null)
		{
			return;
		}
		GameManager.Instance.RemoveFriend(friendId);
		if (RefreshCallback != null)
		{
			RefreshCallback();
		}
	}
}

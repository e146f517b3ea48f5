/*
 * Drives one search-result row: SearchPanel turns on either the gang half or the player half, and
 * for players calls SetPlayerId and IsSelf, then later sets Status, which restyles the friend
 * button. Clicks on the gift and friend buttons come through NGUI listeners that Awake wires and
 * OnDestroy removes. The friend button branches on Status. ADD opens a friend-request dialog, and
 * confirming it sends the request and moves the row to PENDING. REMOVE asks for confirmation, then
 * removes the friend and moves back to ADD. Both actions first show an offline notice when there
 * is no connection.
 */
using UnityEngine;
using System;


public class SearchItem : MonoBehaviour
{
	public GameObject		_gangObject;
	public GameObject		_playerObject;
	
	public GameObject		_giftButton;
	public GameObject		_friendButton;
	public UISprite			_friendButtonBackground;
	public UILabel			_friendButtonLabel;
	
	/// <summary>
	/// The values match what SearchPanel.CheckFriends derives: REMOVE for a current friend, PENDING
	/// for a sent request, ADD otherwise.
	/// </summary>
	public enum 			FriendStatus { ADD = 0, PENDING = 1, REMOVE = 2 }
	FriendStatus			_status;
	public FriendStatus		Status
	{
		get { return _status; }
		// Setting the status restyles the button at once, picking the sprite, tint and localized
		// label per case, with PENDING greyed out; the stored value is what OnClickFriendButton
		// branches on, so the button's look and its behaviour stay in step.
		set
		{
			_status = value;
			switch(_status)
			{
				case FriendStatus.ADD:
					_friendButtonBackground.spriteName = "bitton_button";
					_friendButtonBackground.color = Color.white;
					
					_friendButtonLabel.text = Language.Get("S_BUTTON_FRIEND_ADD", "Friends");
					break;
				case FriendStatus.PENDING:
					_friendButtonBackground.spriteName = "bitton_myprofiel";
					_friendButtonBackground.color = Color.grey;
					
					_friendButtonLabel.text = Language.Get("S_BUTTON_FRIEND_PENDING", "Friends");
					break;
				case FriendStatus.REMOVE:
					_friendButtonBackground.spriteName = "bitton_logout";
					_friendButtonBackground.color = Color.white;
					
					_friendButtonLabel.text = Language.Get("S_BUTTON_FRIEND_REMOVE", "Friends");
					break;
			}
		}
	}
	
	/// <summary>
	/// Stays empty until SetPlayerId runs; the add and remove paths check for empty before acting,
	/// while the gift dialog receives whatever is stored.
	/// </summary>
	string					_playerId				= string.Empty;
	
	void Awake()
	{
		if(_giftButton)
		{
			UIEventListener.Get(_giftButton).onClick += OnClickSendGiftButton;
		}
		
		if(_friendButton)
		{
			UIEventListener.Get(_friendButton).onClick += OnClickFriendButton;
		}
	}
	
	/// <summary>
	/// Only IN_GAME friends get a visible friend button; UNKNOWN, FACEBOOK and GAME_CENTER hide it,
	/// and so does a missing GameManager. SearchPanel calls IsSelf after this, which can hide the
	/// button again on the local player's own row.
	/// </summary>
	public void SetPlayerId(string player)
	{
		_playerId = player;
		
		if(GameManager.Instance)
		{
			PlayerInfo info = GameManager.Instance.GetFriendById(_playerId);
			switch(info.friendType)
			{
				case FriendType.UNKNOWN	:
				case FriendType.FACEBOOK	:
				case FriendType.GAME_CENTER	:
					NGUITools.SetActive(_friendButton, false);
					break;
				case FriendType.IN_GAME	:
					NGUITools.SetActive(_friendButton, true);
					break;
			}
		}
		else
		{
			NGUITools.SetActive(_friendButton, false);
		}
	}

	void OnDestroy()
	{
		if(_giftButton)
		{
			UIEventListener.Get(_giftButton).onClick -= OnClickSendGiftButton;
		}
		
		if(_friendButton)
		{
			UIEventListener.Get(_friendButton).onClick -= OnClickFriendButton;
		}
	}
	void OnClickSendGiftButton(GameObject obj)
	{
		GUIManager.Instance.ShowSendGiftDialog(_playerId);
	}
	
	void OnClickFriendButton(GameObject obj)
	{
		// PENDING has no case, so clicking a pending button does nothing.
		switch(Status) {
			case FriendStatus.ADD:
				if(NetworkManager.m_OfflineMode)
				{
					string message			= Language.Get("S_OFFLINE_NEED_CONNECTION");
					string offlineMessage	= Language.Get("S_OFFLINE_NO_CONNECTION");
					string readMore			= Language.Get("READ_MORE");
					
					GUIManager.Instance.ShowOkDialog(message, offlineMessage, readMore, null,null);
				}
				else
				{
					// A player who is already a friend skips the dialog, even when Status still
					// reads ADD.
					if(GameManager.Instance != null && GameManager.Instance.IsFriend(_playerId))
					{
						break;
					}
					string title = Language.Get("S_BUTTON_FRIEND_ADD").ToUpper();
					string text = Language.Get("S_FRIEND_INVITE_MESSAGE");
					
					// OnConfirmAdd is the callback and receives the invite message from the
					// dialog.
					GUIManager.Instance.ShowFriendRequestDialog(true, title, text, _playerId, OnConfirmAdd, null);
				}
				break;
			case FriendStatus.REMOVE :
				if(NetworkManager.m_OfflineMode)
				{
					string message			= Language.Get("S_OFFLINE_NEED_CONNECTION");
					string offlineMessage	= Language.Get("S_OFFLINE_NO_CONNECTION");
					string readMore			= Language.Get("READ_MORE");
					
					GUIManager.Instance.ShowOkDialog(message, offlineMessage, readMore, null,null);
				}
				else
				{
					if(_playerId != string.Empty && GUIManager.Instance && _playerId != string.Empty && GUIManager.Instance)
					{
						string title	= Language.Get("S_BUTTON_FRIEND_REMOVE").ToUpper();
						string message	= Language.Get("S_FRIEND_REMOVE_MESSAGE");
						
						GUIManager.Instance.ShowOkCancelDialog(title, message,
															   Language.Get("S_OK"),	// Ok
															   Language.Get("S_CANCEL"),	// Cancel
															   OnConfirmRemove,null
															   );
					}
				}
				break;
		}
	}
	void OnConfirmRemove(OkCancelDialog dialog)
	{
		if(GameManager.Instance)
		{
			// remove the current playerId asking to remove the friend
			GameManager.Instance.RemoveFriend(_playerId);
			// The status flips locally without waiting for a server answer.
			Status = FriendStatus.ADD;
		}
	}
	
	/// <summary>
	/// The confirmation message and the switch to PENDING happen even when no id is set, because
	/// only the AddFriend call is guarded.
	/// </summary>
	void OnConfirmAdd(string message)
	{
		if(_playerId != string.Empty && GameManager.Instance != null)
		{
			GameManager.Instance.AddFriend(_playerId, message);
		}
		
		string result = Language.Get("S_FRIEND_INVITE_CONFIRM");
		
		if(GameManager.Instance != null)
		{
			GUIManager.Instance.ShowImportantMessage(ref result);
		}
		
		Status = FriendStatus.PENDING;
	}
	
	/// <summary>
	/// Hides both action buttons on the local player's own row, whatever SetPlayerId decided
	/// before.
	/// </summary>
	public void IsSelf(bool isSelf)
	{
		NGUITools.SetActive(_giftButton.gameObject, !isSelf);
		NGUITools.SetActive(_friendButton.gameObject, !isSelf);
	}

}

/*
 * Invite button for one Facebook player that, on click, either sends a friend request or adds the
 * friend directly. It requires internet access and does nothing for players already on the friends
 * list. It looks up the local player's own email by matching their Facebook ID in the friends
 * list. If no email is found, a dialog asks for an address and sends the request with it;
 * otherwise the friend is added with that email, and the player's mail is fetched for a
 * confirmation message.
 */
using System;
using UnityEngine;

public class InviteFriend : MonoBehaviour
{
	private GameObject m_InviteButton;
	private String mFacebookName = String.Empty;
	/// <summary>
	/// Invoked after a friend request is sent from the email dialog, when set.
	/// </summary>
	internal Action clickAction;
	/// <summary>
	/// Lazily caches this component's own GameObject as the button.
	/// </summary>
	internal GameObject ButtonGameObject()
	{
		if (!this.m_InviteButton)
		{
			this.m_InviteButton = this.gameObject;
		}
		return this.m_InviteButton;
	}
	/// <summary>
	/// Storing the name also hides the button.
	/// </summary>
	internal void SetFacebookName(String a)
	{
		this.mFacebookName = a;
		NGUITools.SetActive(this.ButtonGameObject(), false);
	}
	private void OnClick()
	{
		if (!NetworkManager.Instance.IsInternetReachable())
		{
			String action = Language.Get("NO_INTERNET_TITLE", "TribeSelection");
			String message = Language.Get("NO_INTERNET_DESC", "TribeSelection");
			String okBtnTitle = Language.Get("OK_BUTTON", "Default");
			GUIManager.Instance.ShowOkDialog(action, message, okBtnTitle, null, null, 4);
			return;
		}
		if (GUIManager.Instance != null && GameManager.Instance != null)
		{
			if (GameManager.Instance.PlayerIsAlreadyFriend(this.mFacebookName))
			{
				return;
			}
			String text = String.Empty;
			// If several entries match, the email of the last match is used.
			for (Int32 i = 0; i < GameManager.Instance.m_FriendsListDetails.Count; i++)
			{
				if (GameManager.Instance.m_FriendsListDetails[i].fb_id_ == GameManager.Instance.GetFacebookID())
				{
					text = GameManager.Instance.m_FriendsListDetails[i].email;
				}
			}
			if (text == String.Empty)
			{
				String okBtnCaption = Language.Get("ASK_EMAIL_BTN", "MainMenu").ToUpper();
				String message2 = Language.Get("ASK_EMAIL_DESC", "MainMenu");
				// The callback gets the entered address and sends the request only when a Facebook
				// name is set, but it shows the sent message and runs clickAction in every case.
				GUIManager.Instance.ShowFriendRequestDialog(true, okBtnCaption, message2, this.mFacebookName, delegate(String mailAddress)
				{
					if (this.mFacebookName != string.Empty && GameManager.Instance != null)
					{
						GameManager.Instance.SendFriendRequest(this.mFacebookName, mailAddress);
					}
					String text4 = Language.Get("FRIENDREQUEST_SENDED", "MainMenu");
					if (GameManager.Instance != null)
					{
						GUIManager.Instance.ShowImportantMessage(ref text4);
					}
					if (this.clickAction != null)
					{
						this.clickAction();
					}
				}, null);
				return;
			}
			GameManager.Instance.AddFriend(true, text);
			NetworkManager.Instance.Send_Request(new GetMailByFacebookIdRequest(this.mFacebookName, true, delegate(String response)
			{
				// Uses Unity's overloaded null check to drop the response if this component was
				// destroyed while the request was pending.
				if (this == null)
				{
					return;
				}
				JSONObject jSONObject = new JSONObject(response, -2, false, false);
				if (jSONObject == null)
				{
					Debug.LogError("Parsing error");
					return;
				}
				// A missing mail key gives an empty string, which is still put in place of
				// [PLAYERNAME].
				String @string = this.GetString(jSONObject, "mail");
				String text2 = Language.Get("ADD_FRIEND", "TribeSelection").Replace("[PLAYERNAME]", @string);
				if (GameManager.Instance != null)
				{
					GUIManager.Instance.ShowImportantMessage(ref text2);
				}
			}));
		}
	}
	/// <summary>
	/// Returns the string value for key, or an empty string when the key is absent.
	/// </summary>
	internal String GetString(JSONObject jsonObject, String key)
	{
		if (jsonObject[key] != null)
		{
			return jsonObject[key].str;
		}
		return String.Empty;
	}
}

/*
 * Holds one incoming friend request set through Init and, on click, shows the request dialog with
 * the sender's name and photo. Accepting or cancelling answers the request through GameManager
 * with the stored key, then removes the FriendItem's object from the social hub list.
 */
using UnityEngine;

public class ShowFriendInvite : MonoBehaviour
{
	private string friendName;
	private string coposKey = string.Empty;
	private string photoUrl = string.Empty;
    public FriendItem FriendItem;
	
	internal void Init(string playerCoposKey, string usrName, string url)
	{
		photoUrl = url;
		friendName = usrName;
		coposKey = playerCoposKey;
	}
	
	public void OnClick()
	{
		// Until Init supplies a non-empty key, clicks do nothing.
		if (GUIManager.Instance && coposKey != string.Empty)
		{
			var messageString = Language.Get("S_PROMPT_BODY").ToUpper();
			GUIManager.Instance.ShowFriendRequestDialog(false, messageString, photoUrl, friendName, FriendInviteCallback, FriendInviteCancelCb);
		}
	}
	
	private void FriendInviteCallback(string objectIDList)
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.AnswerFriendRequest(true,coposKey);
		}

		FriendInviteHandleRemoveFromUIlist();
	}
	
	private void FriendInviteCancelCb()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.AnswerFriendRequest(false,coposKey);
		}

		FriendInviteHandleRemoveFromUIlist();
	}
	
	private void FriendInviteHandleRemoveFromUIlist()
	{
		if(SocialHubMenu.Instance)
			SocialHubMenu.Instance.RemoveFriendInvite(this.FriendItem.gameObject);
	}
}

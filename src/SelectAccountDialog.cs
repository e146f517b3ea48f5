/*
 * Holds a profile-setup sync lock from creation until the player declines. Accepting passes a
 * non-empty SocialId to GameManager. Declining releases the lock, destroys the dialog and then
 * reports the decline.
 */
using UnityEngine;
using System;

public class SelectAccountDialog : MonoBehaviour
{
	public UILabel m_Title;
	public UILabel m_Message;
	public UILabel m_AcceptLabel;
	public UILabel m_DeclineLabel;
	public String  SocialId;
	
	void Awake()
	{
		GameManager.Instance.SetSyncLocked(NetworkManager.SyncLocks.PROFILE_SETUP);
	}
	public void AcceptAccount()
	{
		if (!string.IsNullOrEmpty(SocialId))
			GameManager.Instance.AddSocialIdToPlayer(SocialId);
	}
	
	public void DeclineAccount ()
	{	
		GameManager.Instance.SetSyncLocked(NetworkManager.SyncLocks.NONE);
		
		Destroy (gameObject);
		
		GameManager.Instance.DeclineSocialAccount (SocialId);
	}
}

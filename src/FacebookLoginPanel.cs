/*
 * Fills the Facebook login panel's labels with localized text on Awake and shows the reward
 * indicator only when the reward has not been claimed, no Facebook ID is stored and no connection
 * is in progress.
 */
using UnityEngine;
public class FacebookLoginPanel : MonoBehaviour 
{
	public UILabel _text1, _text2, _text3, _connect, _decline;
	public GameObject facebookSkullReward;
	
	void Awake()
	{
		if(_text1 != null)
		{
			_text1.text = Language.Get("FACEBOOK_PART_1");
		}
		if(_text2 != null)
		{
			_text2.text = Language.Get("FACEBOOK_PART_2");
		}
		if(_text3 != null)
		{
			_text3.text = Language.Get("FACEBOOK_PART_3");
		}
		if(_connect != null)
		{
			_connect.text = Language.Get("FACEBOOK_CONNECT_BUTTON");
		}
		if(_decline != null)
		{
			_decline.text = Language.Get("FACEBOOK_DECLINE_BUTTON");
		}
		if(facebookSkullReward != null)
		{
			NGUITools.SetActive(facebookSkullReward,!GameManager.hasClaimedFacebookReward() && GameManager.Instance.GetFacebookID() == string.Empty && !NetworkManager.isFacebookConnecting);
		}
	}
}

/*
 * A button for rewarded videos in a single Fuse ad zone. Start preloads the zone, shows the
 * reward, and subscribes to the SDK's completion event and GameManager's no-ad event; OnDestroy
 * unsubscribes from both. A click only raises GameManager.onWatchAdButtonClicked. The reward is
 * granted later, when the completion event arrives.
 */
using FuseMisc;
using UnityEngine;

public class WatchAdButton : MonoBehaviour
{
	public GameObject m_CollectParticleResource;
	public Transform particleTarget;
	public UILabel rewardLabel;

	public string adZone = QuabefenAppParameters.FUSE_PEARL_AD_ZONE_ID; 
	private bool subscribedOnDestroy;
	// Set when this button requests an ad, so only the requesting button grants the reward.
	private bool awaitingReward;

    void Awake(){
		// Deactivates the button unless PurchaseManager.getStoreType() equals m.Google_Play_Store.
		if(StoreType.Google_Play_Store != PurchaseManager.getStoreType()){
			NGUITools.SetActive(this.gameObject, false);
		}
    }

	// Use this for initialization
	void Start ()
	{
		FuseSDK.PreloadAdForZoneID(adZone);
		FuseSDK.RewardedAdCompletedWithObject += GivePlayerReward;
		GameManager.onNoAdAvailable += NoAddAvailable;
		// Lets OnDestroy unsubscribe only the handlers that Start actually added.
		subscribedOnDestroy = true;

		int reward = QuabefenAppParameters.RewardPerWatchedAd (adZone);
		if(rewardLabel != null) 
		{
			rewardLabel.text = "+" + reward;
		}

		Debug.Log ("WATCHING REWARD " + reward);
	}
	
	// OnDestroy
	void OnDestroy ()
	{
		if (subscribedOnDestroy) 
		{
			FuseSDK.RewardedAdCompletedWithObject -= GivePlayerReward;
			GameManager.onNoAdAvailable -= NoAddAvailable;
		}
	}

	void OnClick()
	{
		if (GameManager.onWatchAdButtonClicked != null) {
			awaitingReward = true;
			GameManager.onWatchAdButtonClicked(adZone);				
		}
	}

	/// <summary>
	/// The SDK payload is not read; the reward is granted only if this button requested the ad,
	/// and its own adZone is passed, so the zone check below always passes on this path.
	/// </summary>
	void GivePlayerReward(FuseMisc.RewardedInfo ri)
	{
		if (!awaitingReward) {
			return;
		}
		awaitingReward = false;
		GivePlayerReward (adZone);
	}

	void GivePlayerReward(string zone)
	{
		if (zone != adZone) {
			return;
		}

		// Determine reward amount
		int gold = QuabefenAppParameters.RewardPerWatchedAd (adZone);
		string rewardType = QuabefenAppParameters.COIN_GOLD;
		string sfxEventStr = QuabefenAppParameters.AUDIO_SFX_COLLECT_1;

		// Pearl-zone rewards go through CoinCollected. Any other zone adds to both Easter resource
		// counters, while rewardType and the sound keep their gold defaults.
		if (zone == QuabefenAppParameters.FUSE_PEARL_AD_ZONE_ID) 
		{
			GameManager.Instance.OnRewardEvent (RewardEventTypes.AD, gold);
			rewardType = QuabefenAppParameters.COIN_GOLD;
			sfxEventStr = QuabefenAppParameters.AUDIO_SFX_COLLECT_1;
		} 
		else 
		{ 
			GameManager.Instance.Shamrock += gold;
			GameManager.Instance.Easter_TotalResource += gold;
		}

		GameManager.Instance.DailyAdWatches += 1;
		// The event category follows the open panel: PEARL for the pearl shop, and EVENT_EASTER
		// for any other panel.
		if (GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.PEARL_SHOP) 
		{
			PirateEventCreator.SendRewardedAdEvent (StoreCategory.PEARL);
		} 
		else 
		{
			PirateEventCreator.SendRewardedAdEvent (StoreCategory.EVENT_EASTER);
		}

		AudioManager.sharedInstance.PlaySound(sfxEventStr);

		// Converts particleTarget's screen position into UI coordinates so that the message and
		// particle appear over it. The particle is removed after 2 seconds.
		Vector2 viewPos = GUIManager.Instance.CalcPosition(UICamera.currentCamera.WorldToScreenPoint(particleTarget.position));
		GUIManager.Instance.ShowCollectMessage2D(gold, rewardType, viewPos, string.Empty);
		
		if (m_CollectParticleResource) {
			GameObject itemCollectObj = (GameObject)GameObject.Instantiate((Object)m_CollectParticleResource, Vector3.zero, Quaternion.identity);
			if (itemCollectObj) {
				itemCollectObj.transform.parent = GUIManager.Instance.UIRoot.transform;
				itemCollectObj.transform.localScale = Vector3.one;				
				itemCollectObj.transform.localPosition = viewPos ;
				GameObject.Destroy(itemCollectObj, 2.0f);
			}
		}

		// Refreshes the open special or pearl shop window so it is redrawn after the reward.
		if(GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.SPECIAL_SHOP) 
		{
			SpecialShopWindow win = GUIManager.Instance.GetCurrentInGameWindow().GetComponent<SpecialShopWindow>();
			if (win) 
			{
				win.Refresh ();
			}

		} 
		else if(GUIManager.Instance.CurrentInGamePanelID == PanelContainer.ContainerID.PEARL_SHOP) 
		{
			PearlPanel win = GUIManager.Instance.GetCurrentInGameWindow().GetComponent<PearlPanel>();
			if (win) 
			{
				win.Refresh ();
			}
		}
	}

	void NoAddAvailable(string zone)
	{
		// Ignores no-ad events for other zones, so only the matching button shows the
		// out-of-videos dialog.
		if (zone != adZone) {
			return;
		}
		awaitingReward = false;
		
		string heading = Language.Get ("OUT_OF_VIDEOS_TITLE", "DICTIONARY");
		string msgLocaleOne = Language.Get ("OUT_OF_VIDEOS", "DICTIONARY");
		string okButtonText = Language.Get("OK", "UI");

		GUIManager.Instance.ShowOkDialog(heading, msgLocaleOne, okButtonText, null, null, 4);
	}
}

/*
 * Inventory item that lets a player place a gift barrel while visiting a friend's stronghold.
 * Awake leaves it empty and disabled, and in a FRIEND_STRONGHOLD level asks the server whether a
 * gift may be sent. A SUCCESS answer gives one use and enables it. Activating it shows the build
 * grid and waits for the next press. That press places a GIFT_BARREL building at the hit point,
 * records the player as author, and spends the use.
 */
using UnityEngine;

public class GiftBarrelItem : Item
{
	public UILabel m_GiftHelpLabel;
	
	/// <summary>
	/// Id of the pending inquiry, or -1 when there is none, so OnDestroy can cancel it.
	/// </summary>
	private int giftReqId = -1;

	protected override void Awake()
	{
		if(m_GiftHelpLabel)
		{
			m_GiftHelpLabel.text = Language.Get("S_GIFT_HELP", "gui");;
			m_GiftHelpLabel.enabled = false;
		}

		// Zero is set before base.Awake; only the server check or ResetAmount sets one later.
		m_Amount = 0;
		base.Awake();
		SetEnabled(false, false);

		if(GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_STRONGHOLD)
		{
			string url = string.Format(CommonURL.HOME_GIFT_INQ_PHP, GameManager.Instance.GetPlayerId(), GameManager.Instance.CurrentLevel.PlayerId);
			giftReqId = NetworkManager.Instance.Send_Request(new HTTPRequest(url, null, delegate (string result) { HandleOnCheckRequestComplete(result); }));
		}
	}

	public void ResetAmount()
	{
		m_Amount = 1;
		SetEnabled(true, false);
	}

	private void HandleOnCheckRequestComplete(string result)
	{
		// The answer may arrive after this object was destroyed, which Unity's null comparison
		// detects.
		if(this == null)
			return;

		giftReqId = -1;

		JSONObject responseObj = new JSONObject(result, -2, false, false);

		// An unparsable answer or one without "result" leaves the item disabled.
		if (responseObj != false && responseObj.HasField("result"))
		{
			Debug.Log(name + "::GiftCheckCompleted : " + responseObj["result"]);
			if (responseObj["result"].str == "SUCCESS")
			{
				m_Amount = 1;
				SetEnabled(true, false);
			}
		}
	}

	public override void OnActivate()
	{
		Debug.Log(name + "::OnActivate");
		// Without a use, the player gets the no-friend message and nothing activates.
		if (m_Amount <= 0)
		{
			string expFailMsg = Language.Get("S_NO_FRIEND", "gui");
			GUIManager.Instance.ShowImportantMessage(ref expFailMsg);
			return;
		}

		if (TouchManager.Instance != null)
		{
			Debug.Log(this + "::OnActivate");
			if(!IsActive)
				Activate();
		}
		
		base.OnActivate();
		
        EventManager.Instance.AddAPIEvent( PirateEventCreator.FlurryPvpPreview("FromGift") );
        PirateEventCreator.HowPlayerEndedHere = PirateEventCreator.VisitSource.Unknown;
	}

	public void OnDestroy()
	{
		if(IsActive)
			Deactivate();

		if(giftReqId != -1)
			NetworkManager.Instance.CancelOfflineRequest(giftReqId);
	}

	private void Activate()
	{
		IsActive = true;
		TouchManager.onPress += TouchPressCallback;
		BuildingManager.Instance.ShowBuildGrid(true);
		
		if(m_GiftHelpLabel)
			m_GiftHelpLabel.enabled = true;
	}

	private void Deactivate()
	{
		IsActive = false;
		TouchManager.onPress -= TouchPressCallback;
		BuildingManager.Instance.ShowBuildGrid(false);
		
		if(m_GiftHelpLabel)
			m_GiftHelpLabel.enabled = false;
	}

	// Touch Callback function
	private void TouchPressCallback(GameObject _object)
	{
		// Any press ends placement mode, even one that places nothing.
		Deactivate();

		if (m_Amount <= 0)
			return;
		
		Vector3 position = TouchManager.Instance.HitPoint;
		Quaternion rotation = Quaternion.identity;
		Vector3 scale = Vector3.one;

		GameObject spawnedBuilding = BuildingManager.Instance.RequestBuilding(eBuildingType.GIFT_BARREL, ref position,
																		ref rotation, ref scale);
		if (spawnedBuilding != null)
		{
			BuildingGiftBarrel giftBarrel = spawnedBuilding.GetComponent<BuildingGiftBarrel>();
			if (giftBarrel != null)
			{
				giftBarrel.barrelItem = this;
				giftBarrel.Data.messageAuthorName = GameManager.Instance.GetPlayerName();
				giftBarrel.Data.messageAuthor = GameManager.Instance.GetPlayerId();
				giftBarrel.StartMove();
			}
		}
		
		// The use is spent whether or not a building was spawned.
		m_Amount = 0;
		SetSelected(false);
		SetEnabled(false, false);
	}
}

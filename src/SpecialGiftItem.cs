/*
 * Runs a one-use gift item. Awake hides the sprite, zeroes the amount and asks the server for the
 * special-gift status. That response either hides the whole object or, in a friend's stronghold
 * during the valentine event, shows the sprite and requests a purchase count, and a count of
 * exactly 1 enables the item. Activating with a positive amount subscribes to touch presses and
 * turns on placing mode. The next press unsubscribes, requests a special-gift building at the hit
 * point, stamps it with the local player's name and id, and zeroes the amount.
 */
using System;
using UnityEngine;

public class SpecialGiftItem : Item
{
	public UILabel m_GiftHelpLabel;

    /// <summary>
    /// Id of the pending purchase-count request, or -1 when none is pending. The response handler
    /// resets it, and OnDestroy cancels the request while it is not -1.
    /// </summary>
    private int m_ownerPlayerInfoRequestId = -1;

    protected override void Awake()
    {
        if (m_GiftHelpLabel)
        {
            m_GiftHelpLabel.text = Language.Get("SPECIAL_GIFT_INFO_VALENTINE");

            m_GiftHelpLabel.enabled = false;
        }

        // Starts at zero, so OnActivate shows the done message until the purchase-count response
        // sets a real value.
        m_Amount = 0;

		NGUITools.SetActive(m_Sprite.gameObject, false);

		NetworkManager.Instance.Send_Request(new APIRequestWithoutTroopInfo("punchclub/getSpecialGifts", OnSpecialGiftsRetrieved, true));
    }

	void OnSpecialGiftsRetrieved(string response)
	{
		JSONObject jSONObject = new JSONObject(response);

        // A response without the flag hides the whole item, not just its sprite.
        if (!jSONObject.HasField("isPiggySpecialGiftActive"))
        {
            NGUITools.SetActive(gameObject, false);
            return;
        }
        GameManager.Instance.isPiggySpecialGiftActive = jSONObject["isPiggySpecialGiftActive"].b;

        if (jSONObject["isPiggySpecialGiftActive"].b == true)
        {
            // With no current level, nothing further runs: the object stays active and the sprite
            // stays hidden from Awake.
            if (GameManager.Instance.CurrentLevel != null)
            {
                if (GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_STRONGHOLD && GameManager.Instance.currentEvent == eEventType.VALENTINE)
                {
                    NGUITools.SetActive(m_Sprite.gameObject, true);

                    // {0} takes the local player's id as friend, and {1} takes the level owner's
                    // id as playerId.
                    string url = string.Format("punchclub/getPurchaseCount?productId=punchclub.pig_khug.01&friend={0}&playerId={1}", new object[]
                    {
                    GameManager.Instance.GetPlayerId(), GameManager.Instance.CurrentLevel.PlayerId
                    });
                    // The id is kept so OnDestroy can cancel the request if the item is destroyed
                    // before the reply arrives.
                    m_ownerPlayerInfoRequestId = NetworkManager.Instance.Send_Request(new APIRequest(url, null, OnPlayerInfoReceived, false));
                }
                else
                {
                    NGUITools.SetActive(gameObject, false);
                }
            }
        }
        else
        {
            NGUITools.SetActive(gameObject, false);
        }
	}

    /// <summary>
    /// Makes the gift available again; 1 is the same value that OnPlayerInfoReceived treats as
    /// enabled.
    /// </summary>
    public void ResetAmount()
    {
        m_Amount = 1;
        SetEnabled(true);
    }

    private void OnPlayerInfoReceived(string response)
    {
        // Cleared first so that OnDestroy no longer tries to cancel a finished request.
        m_ownerPlayerInfoRequestId = -1;

        JSONObject jSONObject = new JSONObject(response);

        if (jSONObject && jSONObject.HasField("count"))
        {
            Debug.Log(base.name + ": [PUNCH_GIFT PLUS_GIFT]  giftAmount :" + jSONObject["count"]);

            // Overwrites m_Amount with the server count. Only exactly 1 enables the item, so a
            // count of 0 or 2 both disable it.
            jSONObject.GetField(ref m_Amount, "count");

            if (m_Amount == 1)
            {
                SetEnabled(true);
            }
            else
            {
                SetEnabled(false);
            }
        }
    }

    public override void OnActivate()
    {
        Debug.Log(base.name + ": activated");

        // An amount of zero or less means the gift is spent or not granted: the message is shown
        // and base activation is skipped.
        if (m_Amount <= 0)
        {
            string text = string.Empty;
            if (m_Amount == 0)
                text = Language.Get("SPECIAL_GIFT_DONE");
            else
                text = Language.Get("SPECIAL_GIFT_DONE");

            GUIManager.Instance.ShowImportantMessage(ref text);
            return;
        }

        // Placement only starts when the touch manager exists, because SetActivated subscribes to
        // its press event.
        if (TouchManager.Instance != null)
        {
            Debug.Log(this + ": activated");
            if (!IsActive)
            {
                SetActivated();
            }
        }

        base.OnActivate();
    }

    public void OnDestroy()
    {
        // Unsubscribing here keeps the static press event from calling a destroyed item.
        if (IsActive)
        {
            SetDeactivated();
        }

        if (m_ownerPlayerInfoRequestId != -1)
        {
            NetworkManager.Instance.CancelOfflineRequest(m_ownerPlayerInfoRequestId);
        }
    }

    /// <summary>
    /// Hides the base SetActivated. It subscribes to presses, so the next touch is taken as the
    /// drop location.
    /// </summary>
    private new void SetActivated()
    {
        IsActive = true;
        TouchManager.onPress += new Action<GameObject>(OnLocationPressed);
       
        BuildingManager.Instance.EnablePlacingMode(true);

        
        if (m_GiftHelpLabel)
        {
            m_GiftHelpLabel.enabled = true;
        }
    }

    private new void SetDeactivated()
    {
        IsActive = false;
        // A new delegate over the same method and target still removes the earlier subscription,
        // because delegates compare by target and method.
        TouchManager.onPress -= new Action<GameObject>(OnLocationPressed);

        BuildingManager.Instance.EnablePlacingMode(false);

        if (m_GiftHelpLabel)
        {
            m_GiftHelpLabel.enabled = false;
        }
    }
    

    private void OnLocationPressed(GameObject location)
    {
        // Deactivates first, so each activation consumes exactly one press, even when the amount
        // is zero.
        SetDeactivated();

        if (m_Amount <= 0)
        {
            return;
        }

        BuildingSpecialGift building;

        Quaternion rot = Quaternion.identity;
                
        Vector3 hitPoint = TouchManager.Instance.HitPoint;
        // Position, rotation and scale are passed by ref, so RequestBuilding can change them.
        Vector3 trueLocation = hitPoint;

        Vector3 scale = Vector3.one;
        GameObject g = BuildingManager.Instance.RequestBuilding(eBuildingType.SPECIAL_GIFT, ref trueLocation, ref rot, ref scale);
        if (g != null)
        {
            building = g.GetComponent<BuildingSpecialGift>();

            if (building != null)
            {
                // Links the building back to this item and records the local player as its author
                // before it starts moving.
                building.rewardItem = this;

                building.Data.messageAuthorName = GameManager.Instance.GetPlayerName();
                building.Data.messageAuthor = GameManager.Instance.GetPlayerId();
                building.StartMove();
            }
        }

        // The gift counts as spent even when no building was created.
        m_Amount = 0;
        SetSelected(false);
        SetEnabled(false);
    }

    /// <summary>
    /// Returns true when the sifingList container holds an entry whose friendId string equals the
    /// current level owner's id. Null data or no current level gives false.
    /// </summary>
    private bool ContainsSifings( JSONObject data )
    {
        if( data == null )
            return false;
        
        if (GameManager.Instance.CurrentLevel == null) {
            return false;
        }

        string cLvLownerId = GameManager.Instance.CurrentLevel.PlayerId;

        if (data.HasField("sifingList") && data["sifingList"].isContainer)
        {
            foreach ( JSONObject sifing in data["sifingList"].list )
            {
                if (sifing["friendId"] != null && sifing["friendId"].str == cLvLownerId)
                {
                    return true;
                }
            }
        }

        return false;
    }
}

/*
 * Lets the player choose amounts of gold, rum and skulls plus a message and send them as a gift to
 * a friend identified by a Facebook id. Init fires three server requests whose callbacks fill the
 * gold and rum caps, the skull cap and the title, in whatever order they arrive. Gold and rum grow
 * while their buttons are held, driven by Update and one shared accelerating timer. Skulls grow by
 * one per click. Sending takes two clicks on the same button, and the sender's resources are
 * deducted only in the request's success callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using FuseMisc;

public class SendGiftDialog : MonoBehaviour
{
	public UILabel  titleLabel;
	public UIButton goldButton;
	public UIButton rumButton;
	public UIButton skullButton;
	public UIInput  messageInput;
	public UIButton resetButton;
	public UILabel  goldLabel;
	public UILabel  rumLabel;
	public UILabel  skullLabel;
	public UIButton sendButton;
	
	/// <summary>
	/// Caps stay 0 until the server callbacks fill them, so until then no value button can raise
	/// anything.
	/// </summary>
	private int  maxGold               = 0;
	private int  maxRum                = 0;
	private int  maxSkull              = 0;
	private bool holdingGoldButton     = false;
	private bool holdingRumButton      = false;
	private bool isGiftSent            = false;
	/// <summary>
	/// Seconds until the next held-button step. Gold and rum share it: it is reset to 0.5 on each
	/// press and multiplied by 0.75 after every step.
	/// </summary>
	private float increaseValueInterval = 0.5f;
	private float nextIncreaseTime      = 0.0f;

	/// <summary>
	/// ObscuredInt from the CodeStage anti-cheat library keeps the value encrypted in memory, so it
	/// is read through (int) casts.
	/// </summary>
	private ObscuredInt goldValue  = 0;
	private ObscuredInt rumValue   = 0;
	private ObscuredInt skullValue = 0;

	private string targetFacebookId = string.Empty;
	/// <summary>
	/// Until the input is first clicked, the localized default text stays in the field, and
	/// SendGift sends it as the message.
	/// </summary>
	private bool useDefaultMessage = true;

	private string pirateNameForFeedPost = string.Empty;

	/// <summary>
	/// Must run before use: it stores the target id that SendGift requires and wires all button
	/// listeners.
	/// </summary>
	public void Init(string facebookId)
	{
		targetFacebookId = facebookId;

		//Sets up the button listeners
		SetupButtons();

		//Get Max Gifts
		NetworkManager.Instance.Send_Request(new RequestGeneric("GIFT_MAX_URL" + GameManager.Instance.GetPlayerId() + "/" + facebookId, null, GetMaxGiftValue_Success, false));

		//Gets Pirate Name
		NetworkManager.Instance.Send_Request(new RequestFriendUpdate(facebookId, true, GetPirateName_Success));

		//Gets number of skulls player has
		NetworkManager.Instance.Send_Request(new RequestUserProfile("USER_SKULLS", AddFriend_Success, true));

		//Listener for default message input
		if (messageInput)
		{
			messageInput.value = Language.Get("L_DEFAULT_INPUT_MESSAGE_TEXT");
			messageInput.Submit();
			
			UIEventListener.Get(messageInput.gameObject).onClick += OnMessageInputClick;
		}
	}

	/// <summary>
	/// Removing the input listener has no effect if the first click already removed it. In a
	/// friend's stronghold level, the building held as BuildingManager's moved building is
	/// destroyed too.
	/// </summary>
	void OnDestroy()
	{
		if (messageInput)
		{
			UIEventListener.Get(messageInput.gameObject).onClick -= OnMessageInputClick;
		}

		if (GameManager.Instance && GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_STRONGHOLD && BuildingManager.Instance && BuildingManager.Instance.MovedBuilding)
		{
			DestroyImmediate(BuildingManager.Instance.MovedBuilding.gameObject);
		}
	}

	/// <summary>
	/// Clears the inputfield when clicked for the first time
	/// </summary>
	/// <param name="go"></param>
	private void OnMessageInputClick(GameObject go)
	{
		if (useDefaultMessage && messageInput)
		{
			messageInput.value = string.Empty;
			messageInput.Submit();
			UIEventListener.Get(messageInput.gameObject).onClick -= OnMessageInputClick;
			useDefaultMessage = false;
		}
	}

	private void SetTitleLabel(string playerNameReplacement)
	{
		if (!titleLabel) return;

		titleLabel.text = Language.Get("L_SEND_GIFT_TITLE").Replace("#PLAYERNAME", playerNameReplacement);
	}

	/// <summary>
	/// Gold and rum listen to press events so they can repeat while held. Skull, reset and send
	/// react to single clicks.
	/// </summary>
	private void SetupButtons()
	{
		if (rumButton && rumButton.gameObject)
		{
			UIEventListener.Get(rumButton.gameObject).onPress += OnRumButtonPress;
		}

		if (goldButton && goldButton.gameObject)
		{
			UIEventListener.Get(goldButton.gameObject).onPress += OnGoldButtonPress;
		}

		if (skullButton && skullButton.gameObject)
		{
			UIEventListener.Get(skullButton.gameObject).onClick += OnSkullButtonClick;
		}

		if (resetButton && resetButton.gameObject)
		{
			UIEventListener.Get(resetButton.gameObject).onClick += OnResetButtonClick;
		}

		if (sendButton && sendButton.gameObject)
		{
			UIEventListener.Get(sendButton.gameObject).onClick += OnSendButtonClick;
			
			SetSendButtonToConfigure();
		}
	}
	
	/// <summary>
	/// onPress fires with true on press and false on release, so this check and any warning run on
	/// both events, and a release always stops holding. The warning says the cap is reached when
	/// goldValue has hit maxGold, and otherwise that the player lacks gold. A valid press sets the
	/// timer to now, so the next Update adds the first 100.
	/// </summary>
	private void OnGoldButtonPress(GameObject go, bool currentState)
	{
		bool hasEnough = CanIncreaseGold;

		if (!hasEnough)
		{
			string msg;

			if (goldValue >= maxGold)
			{
				msg = Language.Get("L_TRANSFER_MAX_REACHED");
			}
			else
			{
				msg = Language.Get("L_TRANSFER_NOT_ENOUGH_FUNDS");
			}
			
			GUIManager.Instance.ShowImportantMessage(ref msg);
		}

		holdingGoldButton = currentState ? hasEnough : false;

		if (holdingGoldButton)
		{
			increaseValueInterval = 0.5f;
			nextIncreaseTime      = Time.time;
		}
	}
	
	private void OnRumButtonPress(GameObject go, bool currentState)
	{
		bool hasEnough = CanIncreaseRum;
		
		if (!hasEnough)
		{
			string msg;

			if (rumValue >= maxRum)
			{
				msg = Language.Get("L_TRANSFER_MAX_REACHED");
			}
			else
			{
				msg = Language.Get("L_TRANSFER_NOT_ENOUGH_FUNDS");
			}

			GUIManager.Instance.ShowImportantMessage(ref msg);
		}
		
		holdingRumButton = currentState ? hasEnough : false;

		if (holdingRumButton)
		{
			increaseValueInterval = 0.5f;
			nextIncreaseTime      = Time.time;
		}
	}

	/// <summary>
	/// At least 10 owned skulls are needed before any skull is added. Each click then adds one,
	/// capped by maxSkull and by the skulls owned; with maxSkull 3 and value 3, Min(3, 4) leaves it
	/// at 3.
	/// </summary>
	private void OnSkullButtonClick(GameObject go)
	{
		if (GameManager.Instance.GetSkulls() < 10)
		{
			string msg = Language.Get("L_TRANSFER_NOT_ENOUGH_FUNDS");
			GUIManager.Instance.ShowImportantMessage(ref msg);
			return;
		}

		AudioManager.sharedInstance.PlaySound("TransferResources");

		skullValue = Mathf.Min(maxSkull, ++skullValue);
		if ((int)skullValue > GameManager.Instance.GetSkulls())
		{
			skullValue = GameManager.Instance.GetSkulls();
		}

		UpdateSkullValue();
	}

	/// <summary>
	/// Also returns the send button to its configure step, so sending needs a fresh confirmation.
	/// </summary>
	private void OnResetButtonClick(GameObject go)
	{
		AudioManager.sharedInstance.PlaySound("ClickOnButton");

		goldValue  = 0;
		rumValue   = 0;
		skullValue = 0;
		
		isGiftSent = false;

		UpdateResourceValues();
		SetSendButtonToConfigure();
	}

	/// <summary>
	/// If gold steps, the shared timer moves into the future, so rum cannot also step in the same
	/// frame.
	/// </summary>
	void Update()
	{
		if (holdingGoldButton && CanIncreaseGold && Time.time >= nextIncreaseTime)
		{
			IncreaseGold();
			UpdateIncreaseTimer();
		}

		if (holdingRumButton && CanIncreaseRum && Time.time >= nextIncreaseTime)
		{
			IncreaseRum();
			UpdateIncreaseTimer();
		}
	}

	/// <summary>
	/// While a button is held, steps come at press time, then 0.375 s later, then 0.28125 s later,
	/// and so on. The gap shrinks by a quarter each step until one step happens every frame.
	/// </summary>
	private void UpdateIncreaseTimer()
	{
		increaseValueInterval *= 0.75f;
		
		nextIncreaseTime = Time.time + increaseValueInterval;
	}
	
	private bool CanIncreaseGold
	{
		get
		{
			return ((int)goldValue) < maxGold && ((int)goldValue) < GameManager.Instance.GetTotalGold();
		}
	}
	
	private bool CanIncreaseRum
	{
		get
		{
			return (int)rumValue < maxRum && (int)rumValue < GameManager.Instance.GetTotalRum();
		}
	}
	
	/// <summary>
	/// Adds 100, then clamps to maxGold and to the gold owned. With maxGold 250 and 1000 owned, the
	/// value goes 0, 100, 200, 250, and then CanIncreaseGold turns false.
	/// </summary>
	private void IncreaseGold()
	{
		AudioManager.sharedInstance.PlaySound("TransferResources");

		goldValue = Mathf.Min(maxGold, goldValue + 100);
		if ((int)goldValue > GameManager.Instance.GetTotalGold())
		{
			goldValue = GameManager.Instance.GetTotalGold();
		}

		UpdateGoldValue();
	}
	
	private void IncreaseRum()
	{
		AudioManager.sharedInstance.PlaySound("TransferResources");
		
		rumValue = Mathf.Min(maxRum, rumValue + 100);
		if ((int)rumValue > GameManager.Instance.GetTotalRum())
		{
			rumValue = GameManager.Instance.GetTotalRum();
		}
		
		UpdateRumValue();
	}
	
	/// <summary>
	/// The first click only validates: all-zero amounts show an info dialog, and anything else sets
	/// isGiftSent and switches the label. The next click sends whatever amounts are set at that
	/// moment.
	/// </summary>
	private void OnSendButtonClick(GameObject go)
	{
		if (isGiftSent)
		{
			SendGift();
			return;
		}

		if (goldValue == 0 && rumValue == 0 && skullValue == 0)
		{
			//Confirmation in case user just clicked until value is at zero.
			string title   = Language.Get("L_INFO");
			string message = Language.Get("L_TRANSFER_ZERO_RESOURCES");
			string btnText = Language.Get("L_OK");
			
			GUIManager.Instance.ShowOkDialog(title, message, btnText, null, null);
		}
		else
		{
			AudioManager.sharedInstance.PlaySound("TransferResources");
			isGiftSent = true;
			ConfigureSendButtonToSend();
		}
	}
	
	/// <summary>
	/// Beyond the sound, nothing happens when no target id is set. The button is disabled once the
	/// request is issued. Mission stats and the treasure event are recorded right away rather than
	/// in Success.
	/// </summary>
	private void SendGift()
	{
		AudioManager.sharedInstance.PlaySound("TransferResources");
		
		if (string.IsNullOrEmpty(targetFacebookId)) return;

		JSONObject obj = new JSONObject();
		obj.AddField("fb_messages_id", GameManager.Instance.GetPlayerId());
		obj.AddField("sent_by_uid", targetFacebookId);
		obj.AddField("gold", (int)goldValue);
		obj.AddField("rum", (int)rumValue);
		obj.AddField("skull", (int)skullValue);
		obj.AddField("message", (messageInput != null ? messageInput.value : string.Empty));

		NetworkManager.Instance.Send_Request(new RequestGeneric("GIFT_SEND_URL" + GameManager.Instance.GetPlayerId(), new Hashtable { { "body", obj.Print(false) } }, Success, false));
		
		sendButton.isEnabled = false;

		//Mission - Gifts given
		MissionManager.Instance.IncStat(MissionManager.StatsTypes.GIFTS_GIVEN, 1);
		DailyMissionManager.Instance.IncStat(DailyMissionManager.StatsTypes.GIFTS_GIVEN, 1);

		//Pirate event
		bool friendExists = GameManager.Instance.IsFriend(targetFacebookId);

		int treasureType = 0;

		// Compares the sender's own name with the pirate name fetched for the target. An empty own
		// name never counts as a match.
		bool hasPirateName = !string.IsNullOrEmpty(GameManager.Instance.GetPlayerName()) && GameManager.Instance.GetPlayerName() == pirateNameForFeedPost;

		if (friendExists && hasPirateName)
		{
			treasureType = 10;	//Both
		}
		else if (friendExists)
		{
			treasureType = 1;	//Friend List
		}
		else if (hasPirateName)
		{
			treasureType = 2;	//Pirate Name
		}
		else
		{
			treasureType = 0;	//Neither
		}

		EventManager.Instance.AddEvent(PirateEventCreator.TreasureBuried(treasureType, goldValue, rumValue, skullValue));
	}

	private void ConfigureSendButtonToSend()
	{
		UILabel label = sendButton.GetComponentInChildren<UILabel>();

		if (!label) return;

		label.text = Language.Get("L_SEND");
	}
	
	private void SetSendButtonToConfigure()
	{
		UILabel label = sendButton.GetComponentInChildren<UILabel>();
		
		if (!label) return;
		
		label.text = Language.Get("L_TRANSFER_CONFIGURE");
	}
	
	private void Success(string result)
	{
		// Runs on the server's confirmation: the gold, rum and skulls sent leave the sender.
		GameManager.Instance.SpendGold((int)goldValue);
		GameManager.Instance.SpendRum((int)rumValue);
		GameManager.Instance.SetSkulls(GameManager.Instance.GetSkulls() - (int)skullValue);

		//Close dialog
		GUIManager.Instance.HideCurrentInGamePanel();
		
		//Refresh player resources
		GUIManager.Instance.UpdatePlayerResources(true);
		
		//Message the user
		string message = Language.Get("L_TRANSFER_TREASURE_DONE");
		GUIManager.Instance.ShowImportantMessage(ref message);
	}

	
	/// <summary>
	/// Values are floored, so 250.9 becomes 250. Missing fields, or a parse result that tests
	/// false, set the caps to 0. All three labels refresh afterwards.
	/// </summary>
	private void GetMaxGiftValue_Success(string result)
	{
		JSONObject json = new JSONObject(result);

		if (json)
		{
			maxGold = (json.HasField("gold"))  ? Mathf.FloorToInt(json["gold"].n)   : 0;
			maxRum  = (json.HasField("rum"))   ? Mathf.FloorToInt(json["rum"].n)    : 0;
		}
		else
		{
			maxGold = 0;
			maxRum  = 0;
		}

		UpdateResourceValues();
	}

	/// <summary>
	/// Unity reports a destroyed component as equal to null, so a reply that arrives after the
	/// dialog is gone is ignored. The profile's skull count becomes maxSkull, and the label shows
	/// it at its next refresh.
	/// </summary>
	private void AddFriend_Success(string result)
	{
		if (this == null) return;

		//JSON contains the number of the user's skulls
		JSONObject json = new JSONObject(result);
		
		if (json != null && json[Constants.eJSON.skull] != null)
		{
			maxSkull = (int)json[Constants.eJSON.skull].n;
		}
	}

	/// <summary>
	/// Stores the target's pirate name for SendGift and puts the target's name into the title.
	/// Missing fields give empty strings.
	/// </summary>
	private void GetPirateName_Success(string result)
	{
		if (this == null) return;

		JSONObject json = new JSONObject(result);
		
		string playerName = string.Empty;

		if (json != null)
		{
			pirateNameForFeedPost = (json.HasField(Constants.eJSON.default_pirate_pirate_name) ? json[Constants.eJSON.default_pirate_pirate_name].str : string.Empty);
			playerName = (json.HasField(Constants.eJSON.name) ? json[Constants.eJSON.name].str : string.Empty);
		}

		SetTitleLabel(playerName);
	}

	private void UpdateResourceValues()
	{
		UpdateSkullValue();
		UpdateGoldValue();
		UpdateRumValue();
	}

	/// <summary>
	/// Skulls show as amount over cap, e.g. 2 / 15.
	/// </summary>
	private void UpdateSkullValue()
	{
		if (!skullLabel) return;

		skullLabel.text = ((int)skullValue) + " / " + maxSkull;
	}
	
	private void UpdateGoldValue()
	{
		if (!goldLabel) return;
		
		goldLabel.text = goldValue.ToString();
	}
	
	private void UpdateRumValue()
	{
		if (!rumLabel) return;
		
		rumLabel.text = rumValue.ToString();
	}
}

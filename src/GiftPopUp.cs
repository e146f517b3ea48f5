/*
 * Dialog for a received gift barrel. Init copies the barrel's sender, message and amounts into
 * labels, then asks the server whether the sender can be gifted back, keeping the content hidden
 * behind the rudder until the answer arrives. OK grants gold, rum and skulls only when both
 * storages can hold them, then removes the barrel; otherwise it warns and hides the barrel again.
 * Closing, the info button and gifting back all return the barrel to its hidden, tappable state.
 */
using UnityEngine;

public class GiftPopUp : MonoBehaviour
{
	public GameObject		_hidableGroup;
	public DisplayRudder	_rudder;
	
	public UILabel			_senderLabel;
	public UILabel			_messageLabel;
	
	private int				gold = 0;
	public UILabel			_goldAmountLabel;

	private int				rum = 0;
	public UILabel			_rumAmountLabel;
	
	private int				skulls = 0;
	public UILabel			_skullAmountLabel;
	
	public GameObject		_infoButton;
	
	public GameObject		_giftBackButton;
	public GameObject		_closeButton;
	public GameObject		_background;
	public GameObject		_okButton;
	
	public UISprite			_giftBackSprite;
	public UILabel			_giftBackLabel;

	private string			_playerID;
	/// <summary>
	/// Set only by the server answer. It stays false when no answer arrives or it cannot be parsed,
	/// so gifting back is refused.
	/// </summary>
	private bool			_playerExists = false;
	
	public GiftBarrel _gift
	{
		set { _giftBarrel = value; }
		get { return _giftBarrel; }
	}
	private GiftBarrel _giftBarrel;

	public void Awake()
	{
		if (_infoButton)
				UIEventListener.Get(_infoButton).onClick += OnInfoButtonClick;
		
		if (_giftBackButton)
				UIEventListener.Get(_giftBackButton).onClick += OnGiftBackButtonClick;

		if (_closeButton)
				UIEventListener.Get(_closeButton).onClick += OnCloseButtonClick;

		if (_background)
				UIEventListener.Get(_background).onClick += OnCloseButtonClick;

		if (_okButton)
				UIEventListener.Get(_okButton).onClick += OnOkButtonClick;

		// Content stays hidden and the rudder shows until the server answer, or the no-network
		// path in Init, reveals it.
		NGUITools.SetActive(_hidableGroup, false);

		if ( _rudder )
		{
			_rudder.Init( _rudder.gameObject );
			_rudder.SetActive( true );
		}
	}
	
	public void OnDestroy()
	{
		if (_infoButton)
				UIEventListener.Get(_infoButton).onClick -= OnInfoButtonClick;

		if (_giftBackButton)
				UIEventListener.Get(_giftBackButton).onClick -= OnGiftBackButtonClick;

		if (_okButton)
				UIEventListener.Get(_okButton).onClick -= OnOkButtonClick;

		if (_closeButton)
				UIEventListener.Get(_closeButton).onClick -= OnCloseButtonClick;

		if (_background)
				UIEventListener.Get(_background).onClick -= OnCloseButtonClick;
	}

	public void Init(GiftBarrel gb)
	{
		// A missing barrel leaves the dialog hidden with the rudder showing.
		if(!gb)
			return;

		_gift = gb;

        if(_senderLabel)
        {
			_senderLabel.text = Language.Get("S_RECEIVE_GIFT_TEXT", "gui").Replace("[playername]", gb.PlayerName);
        }

        if(_messageLabel)
			_messageLabel.text = gb.Message;

		gold = gb.GoldAmount;
		// Negative amounts are clamped to zero, so OK never subtracts.
		if(gold < 0)
			gold = 0;
		if(_goldAmountLabel)
			_goldAmountLabel.text = gold.ToString();

		rum = gb.RumAmount;
		if(rum < 0)
			rum = 0;
		if(_rumAmountLabel)
			_rumAmountLabel.text = rum.ToString();

		skulls = gb.SkullAmount;
		if(skulls < 0)
			skulls = 0;
		if(_skullAmountLabel)
			_skullAmountLabel.text = skulls.ToString();

		_playerID = gb.PlayerId;
		
		// Check if sender is exists
		if(NetworkManager.Instance)
		{
			string url = string.Format(CommonURL.HOME_GIFT_INQ_PHP, GameManager.Instance.GetPlayerId(), _playerID);
			NetworkManager.Instance.Send_Request(new HTTPRequest(url, null, delegate (string result) { HandleGiftCheckCompletion(result); }));
		}
		else
		{
			// Without a network manager, the content is shown at once and gifting back stays
			// refused.
			NGUITools.SetActive(_hidableGroup, true);
			
			if ( _rudder )
				_rudder.SetActive(false);
		}
	}

	private void HandleGiftCheckCompletion(string result)
	{
		if(this == null)
			return;

		JSONObject responseObj = new JSONObject(result, -2, false, false);

		if (responseObj != false && responseObj.HasField("result"))
		{
			_playerExists = responseObj["result"].str == "SUCCESS";

			if(!_playerExists) // Disable send back button
			{
				// Greying only changes colour; pressing still reaches the handler, which then
				// shows the no-friend message.
				if(_giftBackSprite)
					_giftBackSprite.color = Color.grey;
				if(_giftBackLabel)
					_giftBackLabel.color = Color.grey;
			}
		}

		// Content is revealed whatever the answer, including an unparsable one.
		NGUITools.SetActive(_hidableGroup, true);
		
		if ( _rudder )
			_rudder.SetActive(false);
	}

	private void OnInfoButtonClick(GameObject killButton)
	{
		// Closes this dialog before opening the sender's profile.
		OnCloseButtonClick(null);

		if(_gift)
			_gift.HideBarrel();

		if(GUIManager.Instance)
			GUIManager.Instance.OpenProfile(_playerID, PanelContainer.ContainerID.PLAYERPROFILE);
	}

	private void OnGiftBackButtonClick(GameObject goButton)
	{
		if(_playerExists)
		{
			if(_gift)
				_gift.HideBarrel();

			if(GUIManager.Instance)
				GUIManager.Instance.ShowSendGiftDialog(_playerID);
		}
		else if(GUIManager.Instance)
		{
			string error = Language.Get("S_NO_FRIEND", "gui");
			GUIManager.Instance.ShowImportantMessage(ref error);
		}
	}

	private void OnOkButtonClick(GameObject okButton)
	{
		bool isEnoughSpaceGold = true;
		bool isEnoughSpaceRum = true;
	
		if (GameManager.Instance != null)
		{
			// check storage capacity
			if (gold > 0 && GameManager.Instance.GetTotalGold() + gold > GameManager.Instance.GetMaxGoldCapacity())
				isEnoughSpaceGold = false;
			if (rum > 0 && GameManager.Instance.GetTotalRum() + rum > GameManager.Instance.GetMaxRumCapacity())
				isEnoughSpaceRum = false;
			
			if (isEnoughSpaceGold && isEnoughSpaceRum != false)		// if there is enough space
			{
				// All three amounts are added and the barrel is removed only when both checks
				// pass; a refused gift stays collectable later.
				GameManager.Instance.AddGold(gold);
				GameManager.Instance.AddRum(rum);
				GameManager.Instance.SetSkulls(GameManager.Instance.GetSkulls() + skulls);

				if(_gift)
					_gift.RemoveBarrel();
			}
			else
			{
				if(GUIManager.Instance)
				{
					string geh = Language.Get("S_STORAGES_FULL", "gui");
					GUIManager.Instance.ShowImportantMessage(ref geh);
				}
				
				if(_gift)
					_gift.HideBarrel();
			}
		}
	}

	private void OnCloseButtonClick(GameObject closeButton)
	{
		if(_gift)
			_gift.HideBarrel();
		
		// Destroys only the dialog; the barrel stays, hidden.
		Destroy(this.gameObject);
	}
}

/*
 * Shows one tribe member row and, for the viewer's own tribe, keeps an online indicator up to date
 * by polling the network. IsOwnTribe switches between the own-tribe and other-tribe info and
 * starts polling; OnEnable restarts it later. PollOnlineStatus and OnStatusResponse share
 * statusRequestId, where -1 means no request is waiting, so only one status request is pending at
 * a time.
 */
using System.Collections;
public class TribeMemberPanel : UnityEngine.MonoBehaviour
{
	public BaseTribePanel ParentPanel;
	public UnityEngine.GameObject _moreButton;
	public UnityEngine.GameObject _moreButtonDummy;
	public UnityEngine.GameObject _giftButton;
	public UnityEngine.GameObject _ownTribeInfo;
	public UnityEngine.GameObject _otherTribeInfo;
	public UISprite _onlineStatus;
	public UILabel NameLabel;
	public UILabel PositionLabel;
	public UILabel RankLabel;
	public UILabel NotorietyLabel;
	public UILabel LevelLabel;
	private bool isOwnTribe;
	private bool isPolling;
	private bool isOnline;
	public string PlayerId = string.Empty;
	private int statusRequestId = -1;
	public bool _isOnline
	{
		get
		{
			return isOnline;
		}
	}
	private void SetOnline(bool online)
	{
		isOnline = online;
	}
	private void OnDestroy()
	{
		if (_moreButton)
		{
			UIEventListener.Get(_moreButton).onClick -= new UIEventListener.VoidDelegate(OnMoreButtonClick);
		}
		if (_giftButton)
		{
			UIEventListener.Get(_giftButton).onClick -= new UIEventListener.VoidDelegate(OnGiftButtonClick);
		}
		// Only own-tribe rows poll, so only they can hold a pending request to cancel.
		if (isOwnTribe)
		{
			NetworkManager.Instance.CancelOfflineRequest(statusRequestId);
		}
	}
	private void Awake()
	{
		if (_moreButton)
		{
			UIEventListener.Get(_moreButton).onClick += new UIEventListener.VoidDelegate(OnMoreButtonClick);
		}
		if (_giftButton)
		{
			UIEventListener.Get(_giftButton).onClick += new UIEventListener.VoidDelegate(OnGiftButtonClick);
		}
	}
	private void OnEnable()
	{
		if (isOwnTribe)
		{
			StartCoroutine(PollOnlineStatus());
		}
	}
	private void OnDisable()
	{
		// Clearing the flag lets the next PollOnlineStatus get past its guard when the row is
		// enabled again.
		isPolling = false;
	}
	private void OnMoreButtonClick(UnityEngine.GameObject button)
	{
		if (GUIManager.Instance)
		{
			GUIManager.Instance.OpenProfile(PlayerId, PanelContainer.ContainerID.PLAYERPROFILE);
		}
	}
	private void OnGiftButtonClick(UnityEngine.GameObject button)
	{
		GUIManager.Instance.ShowSendGiftDialog(PlayerId);
	}
	public void IsOwnTribe(bool ownTribe)
	{
		NGUITools.SetActive(_otherTribeInfo.gameObject, !ownTribe);
		NGUITools.SetActive(_ownTribeInfo.gameObject, ownTribe);
		if (ownTribe)
		{
			_moreButton.transform.localPosition = _moreButtonDummy.transform.localPosition;
			// StartCoroutine fails on an inactive object. In that case OnEnable starts polling
			// later, because isOwnTribe is set below.
			if (base.gameObject.activeInHierarchy && base.enabled)
			{
				StartCoroutine(PollOnlineStatus());
			}
		}
		isOwnTribe = ownTribe;
	}
	public void IsSelf()
	{
		NGUITools.SetActive(_giftButton.gameObject, false);
	}
	private IEnumerator PollOnlineStatus()
	{
		if (isPolling)
		{
			yield break;
		}
		isPolling = true;
		while (true)
		{
			// While a reply is pending, wait one frame at a time. For example, if a request is
			// sent at 0 s and its reply arrives at 45 s, the next request goes out just after 45
			// s, not at 30 s.
			if (statusRequestId != -1)
			{
				yield return null;
				continue;
			}
			if (NetworkManager.Instance != null)
			{
				statusRequestId = NetworkManager.Instance.Send_Request(new bi(bl.wn(-1075543492) + PlayerId, null, new System.Action<string>(OnStatusResponse), false));
			}
			yield return new UnityEngine.WaitForSeconds(30f);
		}
	}
	private void OnStatusResponse(string response)
	{
		// Unity's overloaded equality makes a destroyed panel equal null, so a late reply is
		// ignored.
		if (this == null)
		{
			return;
		}
		JSONObject json = new JSONObject(response, -2, false, false);
		if (json.HasField(bl.wn(-1075543482)) && _onlineStatus)
		{
			SetOnline(json.GetField(bl.wn(-1075543482)).b);
			_onlineStatus.color = ((!_isOnline) ? UnityEngine.Color.red : UnityEngine.Color.green);
		}
		// This is reset even when the field is missing, so polling keeps sending requests.
		statusRequestId = -1;
	}
}

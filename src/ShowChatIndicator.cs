using UnityEngine;

public class ShowChatIndicator : MonoBehaviour 
{
	private GameObject indicator;
	private ChatMessageCountHandler chatMessageCountHandler;

	// Use this for initialization
	void Start () 
	{
		Transform indicatorTransform = transform.FindChild("Indicator");
		indicator = indicatorTransform == null ? null : indicatorTransform.gameObject;

		NGUITools.SetActive(indicator, false);

		TweenScale scale = null;
		scale = indicator.GetComponent<TweenScale>();
		if(scale == null)
		{
			scale = indicator.AddComponent<TweenScale>();
		}

		if(scale != null)
		{
			scale.from = Vector3.one;
			scale.to = new Vector3(1.5f, 1.5f, 1.5f);
			scale.duration = 1.0f;
			scale.style = UITweener.Style.PingPong;
			scale.method = UITweener.Method.BounceOut;
			scale.ResetToBeginning();
			scale.enabled = true;
		}

		if(GameManager.Instance)
		{
			chatMessageCountHandler = GameManager.Instance.GetChatMessageCountHandler();
			if(chatMessageCountHandler != null)
			{
				chatMessageCountHandler.OnMessagesReceived += OnUnreadTribeMessage;
			}
		}
	}

	void OnDestroy()
	{
		if(chatMessageCountHandler != null)
		{
			chatMessageCountHandler.OnMessagesReceived -= OnUnreadTribeMessage;
		}
	}

	void OnUnreadTribeMessage() 
	{
		if(!indicator)
		{
			return;
		}

		if(chatMessageCountHandler == null)
		{
			return;
		}

		int totalUnread = chatMessageCountHandler.GetTotalUnread() + chatMessageCountHandler.GetUnreadTribe();

		if(totalUnread == 0)
		{
			NGUITools.SetActive(indicator, false);
		}
		else
		{
			NGUITools.SetActive(indicator, true);

			UILabel label = indicator.GetComponentInChildren<UILabel>();
			if(label)
			{
				label.text = totalUnread.ToString();
			}
		}
	}

	void OnClick()
	{
		// Do not show other chat windows if we are moving a building.
		if(BuildingManager.Instance.MovedBuilding != null)
		{
			return;
		}

		if(!BuildingManager.Instance.HasLighthouse())
		{
			// Show that they need a lighhouse
			string body = Language.Get("ERROR_CHAT_LIGHTHOUSE");
			GUIManager.Instance.ShowImportantMessage(ref body);
			return;
		}

		string lastTribeMessageId = chatMessageCountHandler.GetLastTribeChatID();
		if(!string.IsNullOrEmpty(lastTribeMessageId))
		{
			GameManager.Instance.ShowTribeMessage(lastTribeMessageId);
		}


		// force close this notification indicator.
		if(indicator)
		{
			NGUITools.SetActive(indicator, false);
		}
	}
}

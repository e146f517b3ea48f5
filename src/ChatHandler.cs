/*
 * Polls a chat endpoint on a timer and turns the JSON reply into ChatItem values handed to
 * OnMessagesParsed listeners. Subclasses supply the request and send URLs, the poll's post data
 * and the chat type. Start runs RefreshMessages, which calls RequestMessages every
 * NetworkManager.chatUpdateRate seconds. That call posts only while no tracked request is pending.
 * SubmitMessage rejects blank or blacklisted text, posts the censored message, and its reply
 * triggers an immediate poll. OnMessagesReceived builds display text for user and system items,
 * and OnDestroy cancels any requests still tracked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public abstract class ChatHandler : MonoBehaviour 
{
	/// <summary>
	/// Ids of pending polls and sends; a non-empty list blocks new polls, and OnDestroy cancels
	/// whatever is left here.
	/// </summary>
	protected List<int> reqIds = new List<int>();
	/// <summary>
	/// Id of the first item in the last non-empty reply, also passed to GameManager.
	/// </summary>
	protected string lastId = String.Empty;
	public System.Action<List<ChatItem>> OnMessagesParsed;

	protected abstract string GetRequestUrl();
	protected abstract string GetSendUrl();
	protected abstract Hashtable GetPostData();
	public abstract SocialHubChat.ChatType GetChatType();
	
	void Start()
	{
		StartCoroutine(RefreshMessages());
	}

	public IEnumerator RefreshMessages()
	{
		while (true)
		{
			RequestMessages();
			// The first poll fires at once, before the first wait; the loop ends only when the
			// coroutine stops with the component.
			yield return new WaitForSeconds(NetworkManager.chatUpdateRate);
		}
	}
	
	protected void RequestMessages()
	{
		if(reqIds.Count == 0)
		{
			reqIds.Add(NetworkManager.Instance.Send_Request(new PostRequest(GetRequestUrl(), GetPostData(), OnMessagesReceived)));
		}
	}
	
	public virtual void SubmitMessage(string message)
	{
		// Whitespace-only text counts as empty, so "   " shows the same alert and nothing is
		// posted.
		if (String.IsNullOrEmpty(message) || ToolKit.ConsistsOfWhiteSpace(message))
		{
			string error = Language.Get("ALERT_EMPTY_MSG", "WORDING");
			GUIManager.Instance.ShowImportantMessage(ref error);
			Debug.Log("[WARNING] User tried to send an Empty chat message. No message was sent!\n");
			return;
		}

		if (NetworkManager.Instance.Censur_HasBadWords(ref message))
		{
			string error = Language.Get("ALERT_MSG_NOT_ALLOWED", "WORDING");
			GUIManager.Instance.ShowImportantMessage(ref error);
			Debug.LogWarning("Cannot send message because it has blackListed words on it.");
			return;
		}

		JSONObject jsonObj = new JSONObject(JSONObject.Type.OBJECT);
		// The message is censored, Base64-encoded and wrapped as the "message" field of a JSON
		// object, which is posted as the "data" value.
		jsonObj.AddField("message", NetworkManager.Base64Encode(NetworkManager.Instance.CensurCensorText(ref message)));

		reqIds.Add(NetworkManager.Instance.Send_Request(new PostRequest(GetSendUrl(), new Hashtable
		    {
				{"data", jsonObj.Print()}
			}, OnMessageSent)));
	}

	protected void OnMessageSent(string s)
	{
		// Removes the id NetworkManager reports as most recent; List.Remove ignores ids not in the
		// list. The poll that follows runs only if no other request is still pending.
		reqIds.Remove(NetworkManager.Instance.m_LastRequestID);
		RequestMessages();
	}

	protected virtual void OnMessagesReceived(string data)
	{
		reqIds.Remove(NetworkManager.Instance.m_LastRequestID);
		if(String.IsNullOrEmpty(data))
		{
			return;
		}

		JSONObject inJsonObj = new JSONObject(data, -2, false, false);
		if(inJsonObj == null)
		{
			return;
		}

		List<ChatItem> parsedMessages = new List<ChatItem>();
		string finalKill = string.Empty;
		string finalKillId = string.Empty;
		// Overwritten by TryParseEnum when a kill message names a PowerupType; its initial value
		// is not shown to users.
		PowerupType powerup = PowerupType.GangBombardment;
		if(inJsonObj.HasField("items") && inJsonObj["items"].isContainer)
		{
			List<JSONObject> usefulItems = inJsonObj["items"].list;
			if(usefulItems.Count == 0)
			{
				if(OnMessagesParsed != null)
				{
					OnMessagesParsed(parsedMessages);
				}
				return;
			}

			// The id comes from index 0, but the loop walks backwards, so items [c, b, a] yield
			// parsedMessages [a, b, c].
			lastId = GetString(usefulItems[0], "id");
			GameManager.Instance.SetLastChatMessageId(lastId);
			for(int i = usefulItems.Count - 1; i >= 0; i--)
			{
				JSONObject jsonItem = usefulItems[i];
				ChatItem item = new ChatItem();
				item.systemMessage = GetBool(jsonItem, "systemMessage");
				item.donationRequest = GetBool(jsonItem, "donationRequest");
				item.date = GetString(jsonItem, "date");
				item.sender = GetString(jsonItem, "sender");
				item.senderId = GetString(jsonItem, "senderId");
				item.donationId = GetString(jsonItem, "donationId");
				string rank = GetString(jsonItem, "rank");
				item.rank = rank;
				item.id = GetString(jsonItem, "id");
				if(item.systemMessage)
				{
					item.messageType = GetString(jsonItem, "messageType");
					// Templates take the sender as {0} and the rank as {1}; unknown types get an
					// empty message.
					switch(item.messageType)
					{
						case "donation_request":
						item.message = Language.Get("DONATION_REQUEST_MSG");
						break;
						case "job_accepted":
						item.message = Language.Get("MEMBER_JOIN_TRIBE").Replace("{0}", item.sender);
						break;
						case "member_left":
						item.message = Language.Get("MEMBER_LEFT_TRIBE").Replace("{0}", item.sender);
						break;
						case "member_rank_up":
						item.message = Language.Get("RANK_UP_MEMBER_MSG").Replace("{0}", item.sender).Replace("{1}",item.rank);
						break;
						case "member_rank_down":
						item.message = Language.Get("RANK_DOWN_MEMBER_MSG").Replace("{0}", item.sender).Replace("{1}",item.rank);
						break;
						case "kill":
						item.message = GetString(jsonItem, "message");
						// The kill text must parse as a PowerupType name: "GangBombardment" looks
						// up the key "GANGBOMBARDMENT", which fills {0} of KILL_LOG, with the real
						// sender as {1}.
						if(ToolKit.TryParseEnum<PowerupType>(ref powerup, item.message))
						{
							finalKill = item.sender;
							finalKillId = item.id;
							item.message = Language.Get("KILL_LOG", "WORDING").Replace("{0}", Language.Get(powerup.ToString().ToUpper())).Replace("{1}",finalKill);
						}
						else
						{
							item.message = string.Empty;
						}
						break;
						default:
						item.message = string.Empty;
						break;
					}
				}
				else
				{
					item.message = GetString(jsonItem, "message");
				}

				// The sender is replaced only after the message text is built, so the templates
				// above still used the real sender name.
				if(item.systemMessage)
				{
					if(item.messageType == "kill")
					{
						item.sender = Language.Get("MM_DAILY_POUNDING_LABEL");
					}
					else
					{
						item.sender = Language.Get("TRIBE_HQ_TITLE");
					}
				}

				item.senderNotoriety = GetInt(jsonItem, "senderNotoriety");
				item.tribe = GetString(jsonItem, "senderTribe");
				if(item.systemMessage)
				{
					item.rankString = Language.Get("TRIBE_HQ_TITLE");
				}
				else
				{
					// This is an exact type match, so subclasses of TribeChatHandler don't
					// qualify; for them the server's rank is kept.
					if(GetType() == typeof(TribeChatHandler) && !item.donationRequest)
					{
						TribeChatHandler handler = (TribeChatHandler)this;
						if(handler)
						{
							item.rank = handler.GetRole(item.sender).ToString();
						}
					}
					// The rank is used as a language key, and an empty rank gives an empty label.
					item.rankString = (item.rank != string.Empty ) ? Language.Get(item.rank) : string.Empty;

				}
				parsedMessages.Add(item);
			}
			
			// Poundings are fetched only when no parseable kill arrived in this batch and a
			// UnitManager exists.
			if(string.IsNullOrEmpty(finalKillId) && UnitManager.Instance)
			{
				UnitManager.Instance.FetchPoundingsBasic();
			}
		}

		// When "items" is missing or not a container, listeners still get an empty list.
		if(OnMessagesParsed != null)
		{
			OnMessagesParsed(parsedMessages);
		}
	}

	public void GetTribeInfo(string tribeId, Action<TribeBasicInfo> callback)
	{
		// This request id is not added to reqIds, so OnDestroy will not cancel it.
		NetworkManager.Instance.Send_Request(
			new TribeBasicInfoRequest(tribeId, true, info =>
				{
					callback(info);
				}));
	}

	void OnDestroy()
	{
		foreach(int reqId in reqIds)
		{
			NetworkManager.Instance.CancelOfflineRequest(reqId);
		}
	}

	/// <summary>
	/// Where a request for donations is sent: donation requests are posted to the chat like its
	/// messages.
	/// </summary>
	public virtual string GetDonationRequestCommand()
	{
		return GetSendUrl();
	}

	public virtual bool ShouldShowTribeEmblem()
	{
		return true;
	}

	public virtual void ToggleFilter()
	{
	}
	
	/// <summary>
	/// A missing field gives "", 0 or false; GetInt casts the number to int, dropping any fraction.
	/// </summary>
	protected string GetString(JSONObject item, string name)
	{
		return item[name] == null ? String.Empty : item[name].str;
	}

	int GetInt(JSONObject item, string name)
	{
		return item[name] == null ? 0 : (int)item[name].n;
	}
	
	bool GetBool(JSONObject item, string name)
	{
		return item[name] != null && item[name].b;
	}
}

/// <summary>
/// Because ChatItem is a struct, changing an element read out of a list changes only that copy.
/// </summary>
public struct ChatItem
{
	public string id;
	public string message;
	public string messageType;
	public string date;
	public string sender;
	public string senderId;
	public string tribe;
	public string rankString;
	public string rank;
	public string donationId;
	public bool systemMessage;
	public bool donationRequest;
	GameObject _gameObj;
	
	public GameObject gameObject
	{
		get
		{
			return _gameObj;
		}
		set
		{
			if (value == null)
			{
				Debug.Log("");
			}
			_gameObj = value;
		}
	}
	public int senderNotoriety;
}

using UnityEngine;

/// <summary>
/// One row of the social hub's chat channel list: global chat, the gang's chat or a chat with a
/// friend. It shows the channel's name and its unread count, and a click opens the channel.
/// </summary>
public class ChannelSelectionItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel unreadLabel;
	public GameObject unreadIndicator;

	private SocialHubChat _chat;
	private SocialHubChat.ChatType _type = SocialHubChat.ChatType.GlobalChat;
	private string _name = string.Empty;
	private string _id = string.Empty;
	private ChatMessageCountHandler _counts;

	/// <summary>
	/// The channel's shown name (the friend's or the gang's).
	/// </summary>
	public string Name
	{
		get { return _name; }
	}

	public void InitGlobalItem(SocialHubChat chat)
	{
		Init(chat, SocialHubChat.ChatType.GlobalChat, _name, string.Empty, null);
	}

	public void InitTribeItem(SocialHubChat chat, string gangName, string gangId, ChatMessageCountHandler counts)
	{
		Init(chat, SocialHubChat.ChatType.TribeChat, gangName, gangId, counts);
	}

	public void InitFriendItem(SocialHubChat chat, string playerName, string playerId, ChatMessageCountHandler counts)
	{
		Init(chat, SocialHubChat.ChatType.PlayerChat, playerName, playerId, counts);
	}

	private void Init(SocialHubChat chat, SocialHubChat.ChatType type, string channelName, string id, ChatMessageCountHandler counts)
	{
		_chat = chat;
		_type = type;
		_name = channelName ?? string.Empty;
		_id = id ?? string.Empty;
		_counts = counts;
		if (nameLabel != null && type != SocialHubChat.ChatType.GlobalChat)
		{
			nameLabel.text = _name;
		}
		RefreshUnread();
	}

	private void OnEnable()
	{
		RefreshUnread();
	}

	/// <summary>
	/// Shows the number of unread messages of the channel; global chat has no count.
	/// </summary>
	private void RefreshUnread()
	{
		int unread = 0;
		if (_counts != null)
		{
			if (_type == SocialHubChat.ChatType.TribeChat)
			{
				unread = _counts.GetUnreadTribe();
			}
			else if (_type == SocialHubChat.ChatType.PlayerChat)
			{
				unread = _counts.GetUnread(_id);
			}
		}
		if (unreadIndicator != null)
		{
			NGUITools.SetActive(unreadIndicator, unread > 0);
		}
		if (unreadLabel != null)
		{
			unreadLabel.text = unread > 0 ? unread.ToString() : string.Empty;
		}
	}

	private void OnClick()
	{
		if (_chat == null)
		{
			return;
		}
		if (_type == SocialHubChat.ChatType.PlayerChat)
		{
			_chat.SetChat(_type, _id);
		}
		else
		{
			_chat.SetChat(_type);
		}
	}
}

/*
 * Private chat with one other player, named by OtherPlayer. The list and send URLs are built from
 * the world id. Each list request asks for up to 20 messages addressed to that player, continuing
 * from lastId when one is set. Outgoing text is refused when it is empty or contains bad words,
 * and is otherwise censored and sent. Received JSON becomes ChatItem objects in reverse list
 * order, which are handed to OnMessagesParsed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerChatHandler : ChatHandler
{
    private string otherPlayer;

    public string OtherPlayer
    {
        get { return otherPlayer; }
        set { otherPlayer = value; }
    }

    protected override string GetRequestUrl()
    {
        return SFSConfig.URL_CHAT_LIST + GameManager.Instance.GetWorldId();
    }

    protected override string GetSendUrl()
    {
        return SFSConfig.URL_SEND_CHAT + GameManager.Instance.GetWorldId();
    }

    protected override Hashtable GetPostData()
    {
        var env = new Hashtable()
        {
            { "count", 20 },
            { "toName", OtherPlayer }
        };
        // Once an earlier response has set lastId, it is sent as startId.
        if (lastId != string.Empty)
        {
            env.Add("startId", lastId);
        }

        return env;
    }

    public override void SubmitMessage(string message)
    {
        // Whitespace-only input gets the same empty-message notice as an empty string.
        if (string.IsNullOrEmpty(message) || ToolKit.ConsistsOfWhiteSpace(message))
        {
            var msg3 = Language.Get("CHAT_EMPTY_MSG_ERROR", "Notification");
            GUIManager.Instance.ShowImportantMessage(ref msg3);
            Debug.Log("cannot send empty message to chat!");
            return;
        }
        else if (NetworkManager.Instance.Censur_HasBadWords(ref message))
        {
            var msg2 = Language.Get("CHAT_PROFANING_FILTER_ERROR", "Notification");
            GUIManager.Instance.ShowImportantMessage(ref msg2);
            Debug.LogWarning("You are profaning!");
            return;
        }

        var env = new Hashtable
        {
            { "message", NetworkManager.ToUnicode(NetworkManager.Instance.CensurCensorText(ref message)) },
            { "senderName", GameManager.Instance.GetPlayerName() },
            { "receiverName", OtherPlayer }
        };
        // The request id is kept in reqIds, and OnMessageSent is the callback for the reply.
        reqIds.Add(NetworkManager.Instance.Send_Request(new GetRequest(GetSendUrl(), env, OnMessageSent, false)));
    }

    protected override void OnMessagesReceived(string response)
    {
        // Drops NetworkManager's latest request id from reqIds before the response is parsed, even
        // when the response is empty.
        reqIds.Remove(NetworkManager.Instance.m_LastRequestID);
        if (string.IsNullOrEmpty(response))
        {
            return;
        }

        var data = new JSONObject(response);
        if (data == null)
        {
            return;
        }

        List<ChatItem> items = new List<ChatItem>();

        // A non-container response skips parsing, and listeners receive an empty list.
        if (data.isContainer)
        {
            var list = data.list;
            // An empty list also notifies listeners with no items and leaves lastId unchanged.
            if (list.Count == 0)
            {
                if (OnMessagesParsed != null)
                {
                    OnMessagesParsed(items);
                }

                return;
            }

            // The first element's id becomes lastId for the next request and is also stored
            // through SetLastChatNumber.
            lastId = GetString(list[0], "id");
            GameManager.Instance.SetLastChatNumber(lastId);

            // Walking backwards reverses the server's order; a list of c, b, a yields items a, b,
            // c.
            for (int i = list.Count - 1; i >= 0; --i)
            {
                var chatObj = list[i];

                ChatItem item = new ChatItem()
                {
                    date = GetString(chatObj, "posted_at"),
                    sender = GetString(chatObj, "senderName"),
                    senderId = GetString(chatObj, "senderId"),
                    message = GetString(chatObj, "message"),
                    id = GetString(chatObj, "id"),
                    tribe = GetString(chatObj, "clanName")
                };

                items.Add(item);
            }
        }

        if (OnMessagesParsed != null)
        {
            OnMessagesParsed(items);
        }
    }

    public override SocialHubChat.ChatType GetChatType()
    {
        return SocialHubChat.ChatType.PlayerChat;
    }
}

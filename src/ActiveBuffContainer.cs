/*
 * Keeps the player's timed buffs as a list of ActiveBuff entries, each pairing a StaticBuff
 * definition with an expiry time that is compared against server time. GetActiveBuffInfo sends one
 * buff query for a game session, and OnActiveBuffsInfoReceived clears the old list and rebuilds it
 * from the JSON reply. ActivateBuff and ChangeMyBuffDuration add or restart entries locally and
 * send the new expiry to the server. When the queried session is not the current game, the
 * container enters a peek mode: activation and duration changes are ignored, no server removal is
 * sent, and OnStopCountDown is raised on removals. Lookups such as GetCategoryYield and
 * HasBuffActive skip entries whose expiry has passed.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ActiveBuffContainer
{
    /// <summary>
    /// Raised with the request id once a buff query reply has been handled, including replies that
    /// carried no buffs.
    /// </summary>
    public static Action<int> OnActiveBuffsReceived=null;
    /// <summary>
    /// Entries stay here until removed, even after their expiry passes; lookups that care about
    /// expiry compare expirationTime with server time themselves.
    /// </summary>
    internal List<ActiveBuff> m_ActiveBuffs = new List<ActiveBuff>();
    /// <summary>
    /// Set by GetActiveBuffInfo when the session differs from the current game; while set, changes
    /// stay local and OnStopCountDown is raised on removals.
    /// </summary>
    private bool m_PeekInfoMode = false;
    /// <summary>
    /// -1 means no buff query is outstanding; any other value is the id of the pending request and
    /// blocks new queries.
    /// </summary>
    private int m_BuffsRequestID = -1;

    internal void ClearActiveBuffs(bool removefromServer)
    {
        // Walks backwards because RemoveBuff takes entries out of the list; each step removes one
        // entry whose id matches the one at index i.
        for (int i = m_ActiveBuffs.Count - 1; i >= 0; i--)
        {
            RemoveBuff(m_ActiveBuffs[i].buff, true, removefromServer);
        }
        if (m_PeekInfoMode && BuffManager.OnStopCountDown != null)
        {
            BuffManager.OnStopCountDown();
        }
        m_ActiveBuffs.Clear();
    }
    private void CancelActiveBuffInfoRequest()
    {
        // Does nothing when no request is pending; otherwise the query is cancelled and the id
        // reset to -1 so GetActiveBuffInfo can send a new one.
        if (m_BuffsRequestID != -1 && NetworkManager.Instance != null)
        {
            NetworkManager.Instance.CancelOfflineRequest(m_BuffsRequestID);
            m_BuffsRequestID = -1;

            if (m_PeekInfoMode && BuffManager.OnStopCountDown != null)
            {
                BuffManager.OnStopCountDown();
            }
        }
    }
    internal bool HasBuffCategory(BuffCategory category)
    {
        // The three shop categories count as one group: asking for any of them succeeds when any
        // of the three is in the list, so asking for BUFF_SHOP_UNITS finds a BUFF_SHOP_TACTICS
        // entry. Expiry is not checked here.
        bool SRBuffDetected = false;

        switch (category)
        {
            case BuffCategory.BUFF_SHOP_STRONGHOLD:
            case BuffCategory.BUFF_SHOP_TACTICS:
            case BuffCategory.BUFF_SHOP_UNITS:
                SRBuffDetected = true;
                break;
        }

        for (int i = 0; i < m_ActiveBuffs.Count; i++)
        {
            if (category == m_ActiveBuffs[i].buff.category)
            {
                return true;
            }
            else if (SRBuffDetected)
            {
                if (m_ActiveBuffs[i].buff.category == BuffCategory.BUFF_SHOP_STRONGHOLD || m_ActiveBuffs[i].buff.category == BuffCategory.BUFF_SHOP_TACTICS || m_ActiveBuffs[i].buff.category == BuffCategory.BUFF_SHOP_UNITS)
                {
                    return true;
                }
            }
        }
        return false;
    }
    internal float GetCategoryYield(BuffID buffid)
    {
        for (int i = 0; i < m_ActiveBuffs.Count; i++)
        {
            // The first unexpired entry with this id decides the yield, e.g. yieldMax 25 gives
            // 1.25; a missing or expired buff gives the neutral multiplier 1.
            if (buffid == m_ActiveBuffs[i].buff.rowingtype && m_ActiveBuffs[i].expirationTime > NetworkManager.GetServerTime())
            {
                return 1.0f + (m_ActiveBuffs[i].buff.yieldMax / 100.0f);
            }
        }
        return 1.0f;
    }
    internal float GetCategoryYield(buffYieldType category)
    {
        // Unexpired buffs of the same yield type stack additively: yieldMax 10 and 15 give 1 +
        // 0.10 + 0.15 = 1.25.
        float totalIncrease = 0.0f;
        for (int i = 0; i < m_ActiveBuffs.Count; i++)
        {
            if (category == m_ActiveBuffs[i].buff.yieldType && m_ActiveBuffs[i].expirationTime > NetworkManager.GetServerTime())
            {
                totalIncrease += (m_ActiveBuffs[i].buff.yieldMax / 100.0f);
            }
        }
        return (1.0f + totalIncrease);
    }
	internal bool HasBuffActive(BuffID buffid)
	{
		// Stops at the first entry with this id, so if that entry is expired the answer is false
		// even when a later entry with the same id is still running.
		for (int i = 0; i < m_ActiveBuffs.Count; i++)
		{
			if (buffid == m_ActiveBuffs[i].buff.rowingtype && m_ActiveBuffs[i].expirationTime > NetworkManager.GetServerTime())
			{
				return true;
			}
			else if (buffid == m_ActiveBuffs[i].buff.rowingtype)
			{
				break;
			}
		}
		return false;
	}
    internal ActiveBuff GetActiveBuff(BuffID buffid)
    {
        // Same first-match rule as HasBuffActive: an expired first match ends the search.
        for (int i = 0; i < m_ActiveBuffs.Count; i++)
        {
            if (buffid == m_ActiveBuffs[i].buff.rowingtype)
            {
                if (m_ActiveBuffs[i].expirationTime > NetworkManager.GetServerTime())
                {
                    return m_ActiveBuffs[i];
                }
                else
                {
                    break;//buff has expired, don't keep loop
                }
            }
        }

        // Falls back to a freshly initialised ActiveBuff, so callers get a value rather than null
        // when the buff is missing or expired.
        ActiveBuff result = new ActiveBuff();
        result.Init();
        return result;
    }
    internal bool GetActiveBuffInfo(string gameSessionId, ref int assignedID)
    {
        // Only one query may be pending per container; a second call returns false and leaves
        // assignedID unchanged.
        if (m_BuffsRequestID != -1)
        {
            return false;
        }

        // Static buff definitions must be loaded first, since the reply handler resolves each
        // entry against BuffManager.Instance.AllBuffs.
        if (BuffManager.Instance == null || !BuffManager.Instance.hasReceivedBuffData)
        {
            return false;
        }
        // The same id goes to the caller and to the field, so the caller can match it against the
        // id later passed to OnActiveBuffsReceived.
        assignedID = m_BuffsRequestID = NetworkManager.Instance.Send_Request(new ServerRequest(Commands.GetBuffsInfo + gameSessionId, null, OnActiveBuffsInfoReceived, false));

        // Querying another game's session switches to peek mode, so the reply is shown without
        // touching the current game's buffs on the server.
        if (gameSessionId != GameManager.Instance.CurrentGameId)
        {
            m_PeekInfoMode = true;
        }

        return true;
    }
    private void OnActiveBuffsInfoReceived(string result)
    {
        if (this == null || BuffManager.Instance == null || BuffManager.Instance.AllBuffs == null)
        {
            return;
        }

        //ignore any result provided by a request that has already finished.
        if (m_BuffsRequestID != NetworkManager.Instance.m_LastRequestID)
        {
            return;
        }

        //get rid of any upperhand effect if any.
        if (m_ActiveBuffs.Count > 0)
        {
            // Passing !m_PeekInfoMode keeps a peek from sending removal requests for the current
            // game's buffs.
            ClearActiveBuffs(!m_PeekInfoMode);
        }

        // The id is kept in a local so listeners still receive it after the field is reset to -1,
        // which lets a new query start.
        int tempRequestId = m_BuffsRequestID;
        m_BuffsRequestID = -1;

        // An empty or unavailable reply still notifies listeners, with the list already cleared.
        if (result == null || result.Contains(Commands.BuffsNotAvailable))
        {
            if (OnActiveBuffsReceived != null)
            {
                OnActiveBuffsReceived(tempRequestId);
            }

            return;
        }
        JSONObject resultObj = new JSONObject(result);
        List<JSONObject> buffsList = resultObj.list;
        BuffID buffid = BuffID.NONE;
        // Each reply element is handled on its own; an unknown id name, or an id with no matching
        // StaticBuff, skips just that element.
        for (int i = 0; i < buffsList.Count; i++)
        {
            ActiveBuff currValue = new ActiveBuff();
            if (ToolKit.TryParseEnum(ref buffid, GetString(buffsList[i], "rowingtype")) == false)
            {
                Debug.LogWarning("Invalid buff. Aborting ActivateBuff process. Peek: " + m_PeekInfoMode);
                continue;
            }

            foreach (StaticBuff buff in BuffManager.Instance.AllBuffs)
            {
                if (buff.rowingtype == buffid)
                {
                    currValue.buff = buff;
                    break;
                }
            }
            // A buff id still at NONE means the search above found no definition.
            if (currValue.buff.rowingtype == BuffID.NONE)
            {
                Debug.LogWarning("Invalid buff. Could not find StaticBuff for BuffID: " + buffid);
                continue;
            }

            JSONObject obj = buffsList[i].GetField("expirationdate");

            if (obj && obj.IsString)
            {
                // The en-US culture matches the format written by the DateTime overload of
                // ScheduleExpirationNotification. If parsing fails, TryParse leaves
                // DateTime.MinValue, which is never later than server time, so the entry is not
                // added.
                DateTime.TryParse(obj.str, new CultureInfo("en-US"), DateTimeStyles.None, out currValue.expirationTime);

                if (currValue.expirationTime > NetworkManager.GetServerTime())
                {
                    m_ActiveBuffs.Add(currValue);
                }

                // Outside peek mode, a returned buff that is already expired is removed on the
                // server, and a running one gets its local expiry notification.
                if (GameManager.Instance != null && !m_PeekInfoMode)
                {
                    //this cannot be done within Buff.Activate() since it doesn't support peek mode.
                    if (currValue.expirationTime > NetworkManager.GetServerTime())
                    {
                        ScheduleExpirationNotification(buffid, currValue);
                    }
                    else
                    {
                        // removeFromLocal is false because an expired entry was not added to the
                        // list above.
                        RemoveBuff(currValue.buff, false, true);
                    }
                    if (BuffManager.OnPlayerStateChanged != null)
                    {
                        //this probably doesn't belong to this class but for now it does. It is used to update things like GameManager.Instance.Squad.UpdateSquadMemberHp
                        BuffManager.OnPlayerStateChanged(buffid, true, m_PeekInfoMode);
                    }
                }
            }
            else
            {
                // obj may be null here, and then the log line shows no field value.
                Debug.LogWarning("Field without string type returned from server." + (obj != null ? obj.ToString() : string.Empty));
            }
        }
        // Listeners are told only after every reply element has been processed.
        if (OnActiveBuffsReceived != null)
        {
            OnActiveBuffsReceived(tempRequestId);
        }
    }
    private void ScheduleExpirationNotification(BuffID buffID, ActiveBuff buff)
    {
        // Buffs in the OFFERS category get no expiry notification.
        if (buff.buff.category != BuffCategory.OFFERS)
        {
            // Remaining time until expiry; the delay passed to Schedule is truncated to whole
            // seconds, e.g. 90.9 s becomes 90.
            TimeSpan wait = buff.expirationTime.Subtract(NetworkManager.GetServerTime());

            // Notifications are grouped by the upper-case buff id, so cancelling the group first
            // makes rescheduling replace any earlier notice for the same buff.
            NotificationManager.Instance.CancelScheduledNotificationsByGroup(buffID.ToString().ToUpper());

            // {BOOST} becomes the localized buff name and {GAME} the localized game name.
            string message = Language.Get("N_BOOST_POST_EXPIRED", "UI").Replace("{BOOST}", Language.Get(buff.buff.nameLocalized, "UI")).Replace("{GAME}", Language.Get("ID_28daysofbattle_description", "LevelsSchema"));//Description column reflects game name;
            NotificationManager.Instance.Schedule((int)wait.TotalSeconds, message, buffID.ToString().ToUpper(), NOTIFICATION_TYPE.CAMPAIGN);
        }
    }
    protected string GetString(JSONObject value, string field)
    {
        // A missing field reads as an empty string rather than null.
        return value[field] != null ? value[field].str : string.Empty;
    }
    internal void ActivateBuff(BuffID buffid)
    {
        // Peek mode shows another session's buffs, so activation is ignored.
        if (m_PeekInfoMode)
        {
            return;
        }
        StaticBuff sbuff = new StaticBuff();
        sbuff.Init();
        // Unknown ids are dropped without adding anything.
        bool buffFound = BuffManager.Instance.GetStaticBuff(buffid, ref sbuff);
        if (!buffFound)
        {
            return;
        }

        ActiveBuff abuff = new ActiveBuff();
        abuff.Init();
        abuff.buff = sbuff;
        // duration counts hours: a duration of 24 gives an expiry one day after the current server
        // time.
        abuff.expirationTime = NetworkManager.GetServerTime() + new TimeSpan((int)sbuff.duration, 0, 0);
        m_ActiveBuffs.Add(abuff);

        // The DateTime overload sends the id and expiry to the server; the ActiveBuff overload
        // schedules the local notification.
        ScheduleExpirationNotification(buffid, abuff.expirationTime);
        ScheduleExpirationNotification(buffid, abuff);
        if (BuffManager.OnPlayerStateChanged != null)
        {
            BuffManager.OnPlayerStateChanged(buffid, true, m_PeekInfoMode);
        }
    }
    internal void ActivateBuff(BuffID buffid, int duration)
    {
        if (m_PeekInfoMode)
        {
            return;
        }
        StaticBuff sbuff = new StaticBuff();
        sbuff.Init();
        bool buffFound = BuffManager.Instance.GetStaticBuff(buffid, ref sbuff);
        if (!buffFound)
        {
            return;
        }
        //override buff duration for this instance.
        sbuff.duration = (ObscuredInt)duration;
        ActiveBuff abuff = new ActiveBuff();
        abuff.Init();
        abuff.buff = sbuff;
        // Uses the overridden duration, so a duration of 3 sets the expiry three hours from now.
        abuff.expirationTime = NetworkManager.GetServerTime() + new TimeSpan((int)sbuff.duration, 0, 0);
        m_ActiveBuffs.Add(abuff);

        // This overload sends only the server request with the new expiry.
        ScheduleExpirationNotification(buffid, abuff.expirationTime);


        if (BuffManager.OnPlayerStateChanged != null)
        {
            BuffManager.OnPlayerStateChanged(buffid, true, m_PeekInfoMode);
        }
    }
    private void ScheduleExpirationNotification(BuffID buffID, DateTime DateTime)
    {
        // Builds a one-buff JSON object with the id name and the expiry in en-US format, the
        // format OnActiveBuffsInfoReceived parses back, and posts it for the current game.
        JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
        obj.AddField("rowingtype", buffID.ToString());
        obj.AddField("expirationdate", DateTime.ToString(new CultureInfo("en-US")));
        NetworkManager.Instance.Send_Request(new ServerRequest(Commands.AttachConsumeableToProfile + GameManager.Instance.CurrentGameId, new Hashtable { { "buffs", obj.ToString() } }));
    }
    /// <summary>
    /// Removes the buff with this id, here and on the server.
    /// </summary>
    internal void RemoveActiveBuff(BuffID buffid)
    {
        // Only the first entry with this id is removed.
        for (int i = 0; i < m_ActiveBuffs.Count; i++)
        {
            if (m_ActiveBuffs[i].buff.rowingtype == buffid)
            {
                RemoveBuff(m_ActiveBuffs[i].buff, true, true);
                return;
            }
        }
    }
    /// <summary>
    /// Lets the buff with this id run for the given number of hours from the current server time
    /// and sends the new expiry to the server.
    /// </summary>
    internal void ChangeMyBuffDuration(BuffID buffid, int duration)
    {
        // Duration changes are ignored while peeking at another session.
        if (m_PeekInfoMode)
        {
            return;
        }
        for (int i = 0; i < m_ActiveBuffs.Count; i++)
        {
            if (m_ActiveBuffs[i].buff.rowingtype == buffid)
            {
                ActiveBuff abuff = m_ActiveBuffs[i];
                abuff.buff.duration = (ObscuredInt)duration;
                // The expiry restarts from now rather than extending the old one: duration 2 gives
                // now plus two hours, whatever time was left.
                abuff.expirationTime = NetworkManager.GetServerTime() + new TimeSpan(duration, 0, 0);
                // The changed copy is stored back at the same index.
                m_ActiveBuffs[i] = abuff;
                ScheduleExpirationNotification(buffid, abuff.expirationTime);
                ScheduleExpirationNotification(buffid, abuff);
                return;
            }
        }
    }
    internal void RemoveBuff(StaticBuff buff, bool removeFromLocal, bool removefromServer)
    {
        if (removeFromLocal)
        {
            // The removal inside foreach is followed at once by break, so enumeration does not
            // continue over the changed list.
            foreach (ActiveBuff abuff in m_ActiveBuffs)
            {
                if (abuff.buff.rowingtype == buff.rowingtype)
                {
                    m_ActiveBuffs.Remove(abuff);
                    break;
                }
            }
        }

        // Server removal is never sent in peek mode.
        if (removefromServer && !m_PeekInfoMode)
        {
            JSONObject obj = new JSONObject(JSONObject.Type.OBJECT);
            obj.AddField("rowingtype", buff.rowingtype.ToString());
            NetworkManager.Instance.Send_Request(new ServerRequest(Commands.RemoveExpiredBuffs + GameManager.Instance.CurrentGameId, new Hashtable { { "buffs", obj.ToString() } }));
        }
        if (m_PeekInfoMode && BuffManager.OnStopCountDown != null)
        {
            BuffManager.OnStopCountDown();
        }
        // Listeners are told the buff is off (false) whether or not a local entry was found.
        if (BuffManager.OnPlayerStateChanged != null)
        {
            BuffManager.OnPlayerStateChanged(buff.rowingtype, false, m_PeekInfoMode);
        }
    }
}

/*
 * Summarises a list of attack logs on the welcome screen and tells the server the mail was read.
 * ShowBattleResults sums the counters in the logs, counts defended and lost battles, and fills the
 * win, crown, skull and lost-resource labels. Closing the screen with any of the three buttons
 * posts the read-mail request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WelcomeScreen : MonoBehaviour
{
	public GameObject _closeButton;
	public GameObject _okButton;
	public GameObject _logButton;
	public GameObject lostGoldIcon;
	public GameObject lostRumIcon;

    public UILabel wonLabel;
    public UILabel wonSkulls;
    public UILabel wonCrowns;

    public UILabel lostLabel;
    public UILabel lostGold;
    public UILabel lostRum;
    public UILabel noLostBattlesLabel;

	void Start() 
	{
        if(_closeButton)
        {
            // All three buttons post the same request, and these listeners are never removed.
            UIEventListener.Get(_closeButton).onClick += (obj)=>{postPlayerReadMail();};
        }
        
        if(_okButton)
        {
            UIEventListener.Get(_okButton).onClick += (obj)=>{postPlayerReadMail();};
        }

        if (_logButton)
        {
            UIEventListener.Get(_logButton).onClick += (obj)=>{postPlayerReadMail();};
        }
    }

    /// <summary>
    /// Posts to the read-mail endpoint with the player ID appended, sending the printed empty JSON
    /// object as the playerReadMail form value.
    /// </summary>
    void postPlayerReadMail()
    {
        JSONObject playerReadMailJson = new JSONObject(JSONObject.Type.OBJECT);

        NetworkManager.Instance.Send_Request(new PostRequest(NetworkManager.NETWORK_API_PLAYER_READ_MAIL 
           + GameManager.Instance.GetPlayerId()
           , new Hashtable()
           {
               {"playerReadMail", playerReadMailJson.Print(false)}
           }, null, false));
    }
    //Parse to find how many dropBuildingPoints 
    //and ratings
    internal void ShowBattleResults(List<JSONObject> attackLogList)
    {
        // Totals summed over all logs; a field missing from a log counts as 0.
        int battlesWon = 0;
        int battlesLost = 0;
        int collectedSkulls = 0;
        int collectingTreasury = 0;
        int collectedTreasury = 0;

        int dropBuildingPoints = 0;

        //For each
        for (int i = 0; i < attackLogList.Count; i++)
        {
            JSONObject tmpLog = attackLogList[i];

            //Extract the ratings
            collectedSkulls += jsonObjField2Int(tmpLog, "collectedSkulls");
            collectingTreasury += jsonObjField2Int(tmpLog, "collectingTreasury");
            collectedTreasury += jsonObjField2Int(tmpLog, "collectedTreasury");

            //Extract the building damage and the result
            dropBuildingPoints -= jsonObjField2Int(tmpLog, "dropBuildingPoints");
            int tmpResult = jsonObjField2Int(tmpLog, "targetPlayerDestroyed");
            // Any targetPlayerDestroyed below 1, including a missing field, counts as a defended
            // attack and increments the ATTACKS_DEFENDED stat.
            if (tmpResult < 1)
            {
                ++battlesWon;
				MissionManager.Instance.IncStat(MissionManager.StatsTypes.ATTACKS_DEFENDED, 1);
            }
            else
            {
                ++battlesLost;
            }
        }

        //Update the welcome windows with the information
        if (dropBuildingPoints > 0)
        {
            this.wonCrowns.text = "+" + dropBuildingPoints;
        }
        else if (dropBuildingPoints == 0)
        {
            this.wonCrowns.text = "0";
        }
        else
        {
            this.wonCrowns.text = dropBuildingPoints.ToString();
        }

        if (collectedSkulls > 0)
        {
            this.wonSkulls.text = "+" + collectedSkulls;
        }
        else if (collectedSkulls == 0)
        {
            this.wonSkulls.text = "0";
        }
        else
        {
            this.wonSkulls.text = collectedSkulls.ToString();
        }

        setBattlesInfo(battlesWon, battlesLost);
        // collectedTreasury is shown as gold lost and collectingTreasury as rum lost.
        setLostInfo(collectedTreasury, collectingTreasury);

        if (dropBuildingPoints < 0)
        {
            this.wonCrowns.color = Color.red;
        }
        else
        {
            this.wonCrowns.color = Color.white;
        }
    }

    /// <summary>
    /// Joins the won and lost lines with a newline, replacing XX in the localised text. Only a
    /// count of exactly 1 uses the singular key, so 0 battles uses the plural key.
    /// </summary>
    private void setBattlesInfo(int battlesWon, int battlesLost)
    {
        System.Text.StringBuilder buf = new System.Text.StringBuilder();
        
		if (battlesWon == 1)
		{
            buf.Append(Language.Get("BATTLE_WON", "DICTIONARY").Replace("XX", battlesWon.ToString()));
		}
		else
		{
            buf.Append(Language.Get("BATTLE_WON_PLURAL", "DICTIONARY").Replace("XX", battlesWon.ToString()));
		}
        buf.Append("\n");
		if (battlesLost == 1)
		{
            buf.Append(Language.Get("BATTLE_LOST", "DICTIONARY").Replace("XX", battlesLost.ToString()));
		}
		else
		{
			buf.Append(Language.Get("BATTLE_LOST_PLURAL", "DICTIONARY").Replace("XX", battlesLost.ToString()));
		}

		wonLabel.text = buf.ToString();
    }
    /// <summary>
    /// Always shows the lost section and hides noLostBattlesLabel, even when both amounts are 0. A
    /// value of 5 is shown as "+5", and 0 as "0".
    /// </summary>
    private void setLostInfo(int goldLost, int rumLost)
    {
        NGUITools.SetActive(lostLabel.gameObject, true);
        NGUITools.SetActive(lostGold.gameObject, true);
        NGUITools.SetActive(lostRum.gameObject, true);
        NGUITools.SetActive(lostGoldIcon.gameObject, true);
        NGUITools.SetActive(lostRumIcon.gameObject, true);
        NGUITools.SetActive(noLostBattlesLabel.gameObject, false);
        
        lostLabel.text = Language.Get("LOST", "DICTIONARY");
        lostGold.text = ((goldLost <= 0) ? string.Empty : "+")+goldLost;
        lostRum.text = ((rumLost <= 0) ? string.Empty : "+")+rumLost;
        
	}

    /// <summary>
    /// Returns the string value stored under the key, or an empty string when the key is absent.
    /// </summary>
    private string jsonObjField2Str(JSONObject tmpJson, String key)
    {
        if (tmpJson[key] == null) return String.Empty;
        return tmpJson[key].str;
    }
    /// <summary>
    /// Casts the JSON number to int, dropping any fraction, so 12.9 becomes 12; an absent key gives
    /// 0.
    /// </summary>
    private int jsonObjField2Int(JSONObject tmpJson, String key)
    {
        if (tmpJson[key] == null) return 0;
        return (int)(tmpJson[key].n);
    }

    /// <summary>
    /// Formats the number as text and hands it to the string overload.
    /// </summary>
    private void setLabelText(Transform tmpTrans, String labelName, int value)
    {
        this.setLabelText(tmpTrans, labelName, ""+value);
    }
    /// <summary>
    /// Looks up a direct child by name and sets its UILabel text; nothing happens when the child or
    /// its label is absent.
    /// </summary>
    private void setLabelText(Transform tmpTrans, String labelName, String value)
    {
        Transform textTrans = tmpTrans.FindChild(labelName);
        UILabel textLabel = null;
        if (textTrans != null)
        {
            textLabel = textTrans.GetComponent<UILabel>();
        }
        if (textLabel)
        {
            textLabel.text = value;
        }
    }
}

/*
 * Fills the radial popup shown over a map target and wires its attack or visit button. Colony and
 * boss targets go through SetColonyInfo, which sets up the attack button and stars, and then show
 * the loot still left to take. Player and friend targets show the visit button and send two
 * network requests: ocean info, whose answer can send a third request for tribe info, and local
 * loot, whose answer fills the loot labels. The three pending request IDs are kept so OnDestroy
 * can cancel any still open.
 */
using UnityEngine;
using static PirateEventCreator;

public class MapRadialMenu : MonoBehaviour
{
    public GameObject AttackButton; 
    public LoadColony AttackColony;
	public GameObject VisitButton;
	public LoadFriendStronghold VisitStronghold;
	
    public UITexture PlayerImage;
    public GameObject NpcInfo;
    public UILabel NpcInfoLabel;

    public GameObject Rank;
	public GameObject Stars;
	public UISprite[] StarSprites;
	public UILabel StarPercentageLabel;
    public GameObject SocialIcon;

	public GameObject Loot;
	public UISprite LootSprite;
    public UILabel ExtraLabel;
    public UILabel GoldLabel;
    public UILabel RumLabel;
    public UILabel NameLabel;
    public UILabel LevelLabel;
	
	public GameObject Tribe;
	public UILabel TribeName;
	public UISprite TribeBGRight;
	public UISprite TribeBGCenter;
	public UISprite TribeIcon;
	public UISprite TribeEdge;
	public UISprite TribeSymbol;
	
	Map map;
	/// <summary>
	/// Each holds the ID of a pending request, or -1 once its callback has run: requestID1 is tribe
	/// info, requestID2 ocean info, requestID3 local loot.
	/// </summary>
	int requestID1 = -1;
	int requestID2 = -1;
	int requestID3 = -1;
	
	
	void Start()
	{
		// The popup's position is the local position of its great-grandparent transform, and the
		// enclosing Map centres on it.
		Vector3 spawnLocalPos = transform.parent.parent.parent.localPosition;
		map = GetComponentInParent<Map>();
		if (map != null)
		{
			map.CenterColony(spawnLocalPos);
		}
	}
	
	void	OnDestroy(){
		
		// Cancels whichever requests may still be pending; IDs already reset to -1 are passed too.
		NetworkManager.Instance.CancelOfflineRequest(requestID3);
		NetworkManager.Instance.CancelOfflineRequest(requestID2);
		NetworkManager.Instance.CancelOfflineRequest(requestID1);
	}
	
	/// <summary>
	/// Shows a colony target: NPC info, stars and attack button come from SetColonyInfo, and the
	/// loot labels show what remains of the level's gold and rum after what the player has already
	/// looted.
	/// </summary>
	internal void SetData(eColonyDifficulty sceneDifficulty, string sceneName, int sceneID, string sceneString, string name, MapVillageSpawn spawn)
	{
		SetColonyInfo(sceneDifficulty, sceneName, sceneID, sceneString, name, spawn);
        int gold = 0;
        int rum = 0;
		ColonyData data = GameManager.Instance.GetColoniesData().Find(delegate(ColonyData match) { return match.Id == sceneName; });
        if (data != null)
        {
            gold = data.GoldLooted;
            rum = data.RumLooted;
        }

        int currentGold = 0;
        int currentRum = 0;
		GameManager.PveLevelData pveData = GameManager.Instance.GetLevelPveData(sceneName);
        if (pveData != null)
        {
            currentGold = pveData.goldAmount;
            currentRum = pveData.rumAmount;
        }

        // Remaining loot is the level amount minus the looted amount, floored at zero: 1000 gold
        // with 300 looted shows 700, and with 1200 looted shows 0.
        int goldWin = Mathf.Max(currentGold - gold, 0);
        int rumWin = Mathf.Max(currentRum - rum, 0);

        // The colony path passes false as isBoss, the boss path below true; SetData uses it for
        // the extra label and loot height.
        SetData(goldWin,rumWin, 0, false);
		
		// The full level amounts, not the remaining ones, go to the raid manager.
		RaidManager.Instance.populateOceanLoot(currentGold, currentRum);
		
		if (NpcInfoLabel)
        {
            NpcInfoLabel.text = Language.Get("NONE", "Map");
        }
	}
	
	/// <summary>
	/// Differs from the colony path only in passing the boss flag, labelling the NPC info with the
	/// boss text and showing the given name.
	/// </summary>
	internal void SetBossData(eColonyDifficulty sceneDifficulty, string sceneName, int sceneID, string sceneString, string name, MapVillageSpawn spawn)
	{
		SetColonyInfo(sceneDifficulty, sceneName, sceneID, sceneString, name, spawn);
        int gold = 0;
        int rum = 0;
		ColonyData colonyData = GameManager.Instance.GetColoniesData().Find(delegate(ColonyData match) { return match.Id == sceneName; });
        if (colonyData != null)
        {
            gold = colonyData.GoldLooted;
            rum = colonyData.RumLooted;
        }

        int currentGold = 0;
        int currentRum = 0;
		
		GameManager.PveLevelData data = GameManager.Instance.GetLevelPveData(sceneName);
        if (data != null)
        {
            currentGold = data.goldAmount;
            currentRum = data.rumAmount;
        }

        int goldWin = Mathf.Max(currentGold - gold, 0);
        int rumWin = Mathf.Max(currentRum - rum, 0);
        
        SetData(goldWin,rumWin,0,true);
		
		RaidManager.Instance.populateOceanLoot(currentGold, currentRum);
		
	   if (NpcInfoLabel)
        {
            NpcInfoLabel.text = Language.Get("BOSS", "Map");
        }
	   if(NameLabel != null)
		{
			NameLabel.text = name;
		}
	}
	
	/// <summary>
	/// Shows another player's harbour: hides image, social icon, NPC info, rank, stars, tribe and
	/// attack button, and makes the visit button load that player's stronghold. Rank, level and
	/// tribe are filled later by fetchCompleteOceanInfo, and the loot labels by
	/// fetchCompleteOceanInfoLocal.
	/// </summary>
	internal void SetData( string uid, string name, string pictureURL)
    {
		if(PlayerImage)
		{
			NGUITools.SetActive(PlayerImage.gameObject,false);	
		}
        if (SocialIcon)
        {
            NGUITools.SetActive(SocialIcon, false);	
        }
        
		if (Loot)
			NGUITools.SetActive(Loot, true);
        if (NpcInfo)
        {
            NGUITools.SetActive(NpcInfo, false);
			}
        if (Rank)
        {
            NGUITools.SetActive(Rank, false);    
        }
		if (Stars)
		{
			NGUITools.SetActive(Stars,false);	
		}
		if(Tribe)
		{
			NGUITools.SetActive(Tribe, false);
		}
		if (VisitButton){
			NGUITools.SetActive(VisitButton, true);
			// Uses the assigned LoadFriendStronghold, else one already on the button, else adds a
			// new one, so the button carries one before its data is set.
			if(VisitStronghold == null)
				VisitStronghold = VisitButton.GetComponent<LoadFriendStronghold>();
			if(VisitStronghold == null)
				VisitStronghold = VisitButton.AddComponent<LoadFriendStronghold>();
			if(VisitStronghold){
				VisitStronghold.SetData(uid, name, false, GameManager.BASE_NAME);
                VisitStronghold.SetSource(VisitSource.Map);
			}
		}
		if(AttackButton != null)
		{
			NGUITools.SetActive(AttackButton, false);
		}
		
		 if(NameLabel != null)
        {
            NameLabel.text = name;
        }
		
		// The local loot request path embeds the current player's ID followed by the target's uid.
		requestID2 = NetworkManager.Instance.Send_Request(new UserOceanInfoRequest(uid, true, fetchCompleteOceanInfo));
        
        string requestString = string.Format("rank/harborLocal/1/29/{0}/{1}", GameManager.Instance.GetPlayerId(), uid);
        requestID3 = NetworkManager.Instance.Send_Request(new OceanLootRequest(requestString, null, fetchCompleteOceanInfoLocal, false));
    }
	
	/// <summary>
	/// Same as SetData for a player, except that the player image starts visible, and with a valid
	/// Facebook session and a non-empty picture URL the social icon shows while the profile image
	/// is fetched.
	/// </summary>
	internal void SetFriendData(string uid, string name, string pictureURL)
    {
		if(PlayerImage)
		{
			NGUITools.SetActive(PlayerImage.gameObject, true);	
		}
        if (SocialIcon)
        {
            NGUITools.SetActive(SocialIcon, false);	
        }
		if (Loot)
			NGUITools.SetActive(Loot, true);
        if (NpcInfo)
        {
            NGUITools.SetActive(NpcInfo, false);
			}
        if (Rank)
        {
            NGUITools.SetActive(Rank, false);    
        }
		if (Stars)
		{
			NGUITools.SetActive(Stars,false);	
		}
		if(Tribe)
		{
			NGUITools.SetActive(Tribe, false);
		}
 
		if(AttackButton != null)
		{
			NGUITools.SetActive(AttackButton, false);
		}
		if (VisitButton != null){
			NGUITools.SetActive(VisitButton, true);
			if(VisitStronghold == null)
				VisitStronghold = VisitButton.GetComponent<LoadFriendStronghold>();
			if(VisitStronghold == null)
				VisitStronghold = VisitButton.AddComponent<LoadFriendStronghold>();
			if(VisitStronghold){
				VisitStronghold.SetData(uid, name, false, GameManager.BASE_NAME);
                VisitStronghold.SetSource(VisitSource.Map);
			}
		}
		
		if(NameLabel != null)
        {
            NameLabel.text = name;
        }
		
		// The network ID is stripped from the picture URL before both the empty check and the
		// Facebook fetch use it.
		pictureURL = NetworkManager.removeNetworkIDFromString(pictureURL);
		requestID2 = NetworkManager.Instance.Send_Request(new UserOceanInfoRequest(uid, true, fetchCompleteOceanInfo));
        
        string requestString = string.Format("rank/harborLocal/1/29/{0}/{1}", GameManager.Instance.GetPlayerId(), uid);
        requestID3 = NetworkManager.Instance.Send_Request(new OceanLootRequest(requestString, null, fetchCompleteOceanInfoLocal, false));
        
        bool isLoggedInFacebook = false;
    	isLoggedInFacebook = FacebookCombo.isSessionValid();
        if (isLoggedInFacebook && pictureURL != string.Empty)
        {
            if (SocialIcon)
            {
                NGUITools.SetActive(SocialIcon, true);
            }
            // The player image stays hidden until FBProfileImageResponse receives a texture.
            if (PlayerImage)
            {
                NGUITools.SetActive(PlayerImage.cachedGameObject, false);
            }
            Facebook.instance.fetchProfileImageForUserId(pictureURL, delegate(Texture2D texture) { FBProfileImageResponse(texture); });
        }
    }

    /// <summary>
    /// Hides every star, then shows the first ones up to the count, capped at three: stars 2 shows
    /// StarSprites 0 and 1. The percentage is shown with a percent sign, such as 75%.
    /// </summary>
    void SetStarData(int stars,int percentage)
	{
		foreach(UISprite starIcon in StarSprites)
		{
			if(starIcon)
			{
				NGUITools.SetActive(starIcon.gameObject,false);	
			}
		}
		
		if(stars >= 1 && StarSprites[0] != null)
		{
		  StarSprites[0].gameObject.SetActive(true);
		}
		if(stars >= 2 && StarSprites[1] != null)
		{
		  StarSprites[1].gameObject.SetActive(true);
		}
		if(stars >= 3 && StarSprites[2] != null)
		{
		  StarSprites[2].gameObject.SetActive(true);
		}
		if(StarPercentageLabel)
		{
			StarPercentageLabel.text = percentage + "%";	
		}
	}
	
	/// <summary>
	/// Fills the loot labels; ExtraLabel shows only for a boss, and the loot sprite is 198 high
	/// when a percentage is given or the target is a boss, else 134.
	/// </summary>
	void SetData(int gold, int rum, int percentage, bool isBoss)
    {
        if (ExtraLabel)
        {
            NGUITools.SetActive(ExtraLabel.gameObject, isBoss);
        }
        if (GoldLabel)
        {
            GoldLabel.text = gold.ToString();
        }
        
        if (RumLabel)
        {
            RumLabel.text = rum.ToString();
        }

        if (LootSprite)
        {
            if (percentage > 0 || isBoss)
            {
                LootSprite.height = 198;
            }
            else
            {
                LootSprite.height = 134;
            }
        }
    }

    /// <summary>
    /// Looks up the colony's saved record by scene name, shows NPC info, loot and stars, and hides
    /// the player elements and the visit button. The attack button gets a LoadColony, found or
    /// added, loaded with the target's scene data and spawn. Stars and percentage come from the
    /// record, or are 0 and 0 when the colony has none.
    /// </summary>
    void SetColonyInfo(eColonyDifficulty sceneDifficulty, string sceneName, int sceneID, string sceneString, string name, MapVillageSpawn spawn)
    {
		ColonyData data = GameManager.Instance.GetColoniesData().Find(delegate(ColonyData match) { return match.Id == sceneName; });
		
        if (PlayerImage)
        {
            NGUITools.SetActive(PlayerImage.gameObject, false);	
        }
        if (SocialIcon)
        {
            NGUITools.SetActive(SocialIcon, false);	
        }
   		if (Loot)
			NGUITools.SetActive(Loot, true);
        if (NpcInfo)
        {
            NGUITools.SetActive(NpcInfo, true);
		}
        if (Rank)
        {
            NGUITools.SetActive(Rank, false);
        }
		if (Stars)
		{
			NGUITools.SetActive(Stars, true);	
		}
		if(Tribe)
		{
			NGUITools.SetActive(Tribe, false);
		}
		if (VisitButton)
		{
			NGUITools.SetActive(VisitButton, false);
		}
        if (AttackButton)
        {
            if (AttackColony == null)
			{
                AttackColony = AttackButton.GetComponent<LoadColony>();	
			}
			if (AttackColony == null)
			{
                AttackColony = AttackButton.AddComponent<LoadColony>();	
			}
            if (AttackColony)
            {
                AttackColony.colonyID = sceneName;
                AttackColony.sceneDifficulty = sceneDifficulty;
                AttackColony.colonySceneID = sceneID;
                AttackColony.colonySceneString = sceneString;
                AttackColony.targetName = name;
				AttackColony.m_MVS = spawn;
            }
        }
		if(data != null)
		{
			SetStarData(data.Stars,data.Percentage);	
		}
		else
		{
			SetStarData(0,0);	
		}
    }

    /// <summary>
    /// Handles the tribe reply: a null JSON hides the tribe block; otherwise the emblem is drawn
    /// from the reply, defaulting to a DarkBlue background, a LightGreen icon and symbol 1 for
    /// missing fields.
    /// </summary>
    void ReceiveUserTribeInfo(string data)
	{
		
		requestID1 = -1;
		JSONObject json = new JSONObject(data);
		if (json.IsNull)
		{
			if(Tribe)
			{
				NGUITools.SetActive(Tribe, false);
			}
		}
		else
		{
			if(Tribe)
			{
				NGUITools.SetActive(Tribe, true);
				BaseTribePanel.EmblemColor bgColor = BaseTribePanel.EmblemColor.DarkBlue;
				BaseTribePanel.EmblemColor iconColor = BaseTribePanel.EmblemColor.LightGreen;
				int symbolNo = 1;
				
				if(json.HasField("bgColour"))
				{
					// Colour names are matched to EmblemColor members ignoring case.
					bgColor = (BaseTribePanel.EmblemColor)System.Enum.Parse(typeof(BaseTribePanel.EmblemColor), json["bgColour"].str, true);
				}
				if(json.HasField("iconColour"))
				{
					iconColor = (BaseTribePanel.EmblemColor)System.Enum.Parse(typeof(BaseTribePanel.EmblemColor), json["iconColour"].str, true);
				}
				if(json.HasField("tribeEmblemSymbolIndex"))
				{
					symbolNo = (int)json["tribeEmblemSymbolIndex"].n; 
				}
				
				TribeName.text = NetworkManager.ModifyString(GetCleanStringFromJSON(json,"name"));
				TribeIcon.color = BaseTribePanel.EnumToColor(bgColor);
				// The icon and both background pieces share the background colour, while symbol
				// and edge share the icon colour; symbol index 3 picks the sprite CrestIcon3.
				TribeBGCenter.color = TribeBGRight.color = TribeIcon.color;
				
				TribeSymbol.color = BaseTribePanel.EnumToColor(iconColor);
				TribeEdge.color = TribeSymbol.color;
				TribeSymbol.spriteName = "CrestIcon" + symbolNo;
			}
		}
	}
	
	/// <summary>
	/// Returns an empty string when the field is absent instead of reading str from null.
	/// </summary>
	string GetCleanStringFromJSON(JSONObject json,string field)
	{
		if(json[field] == null)
		{
			return string.Empty;
		}
		else
		{
			return json[field].str;
		}
	}
	
	/// <summary>
	/// Handles the ocean info reply: a null JSON hides the rank block and ends here; otherwise rank
	/// is shown, the level label is set when the point field is numeric, and a non-empty player ID
	/// sends the tribe request, whose ID goes into requestID1.
	/// </summary>
	void fetchCompleteOceanInfo(string args)
	{
		 requestID2 = -1;
        JSONObject json = new JSONObject(args);
        if (json.IsNull)
        {
            if (Rank)
            {
                NGUITools.SetActive(Rank, false);    
            }
            return;
        }
        else
        {
            if (Rank)
            {
                NGUITools.SetActive(Rank, true);
            }
        }
        JSONObject levelObj = json.GetField(NetworkManager.KEYS[NetworkManager.KEY_POINT]);
        if (levelObj != null && levelObj.IsNumber)
        {
            // Example: a point value of 12 gives the localized ocean level text, a space and 12.
            LevelLabel.text = Language.Get("OCEANLEVEL", "Leaderboard") + " " + levelObj.n.ToString();	
        }

        //get tribe info
        JSONObject playerIDField = json.GetField(NetworkManager.KEY_PLAYER_ID);
        if (playerIDField != null && !string.IsNullOrEmpty(playerIDField.str))
        {
			requestID1 = NetworkManager.Instance.Send_Request(new UserTribeRequest(playerIDField.str, true, ReceiveUserTribeInfo));
        }
	}
	
	void fetchCompleteOceanInfoLocal(string args)
	{
		requestID3 = -1;
		JSONObject json = new JSONObject(args);
		// Missing fields count as 0, so a reply without percentage keeps the loot sprite at its
		// short height of 134.
		int goldWon = json.HasField("goldWon") ? (int)json["goldWon"].n : 0;
		int rumWon = json.HasField("rumWon") ? (int)json["rumWon"].n : 0;
		int percentage = json.HasField("percentage")? (int)json["percentage"].n : 0;
		
		SetData(goldWon,rumWon,percentage,false);
	}
	
	/// <summary>
	/// Ignores a null texture or a missing PlayerImage, leaving the image hidden.
	/// </summary>
	void FBProfileImageResponse(Texture2D texture)
	{
		if (texture != null && PlayerImage != null)
		{
            PlayerImage.mainTexture = texture;
            NGUITools.SetActive(PlayerImage.cachedGameObject, true);
		}
	}
}

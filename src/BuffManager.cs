/*
 * Keeps the server's static buff catalogue and two sets of active buffs: the local player's own,
 * and those of the base being raided or viewed. On player load it waits for BuildingManager and
 * resets both sets. Once buildings are loaded and a lighthouse exists, it requests the catalogue,
 * whose reply fills AllBuffs and then loads the player's active buff. When the tracked own buff is
 * removed, a once-per-second loop drops expired buffs by server time. Callers choose between the
 * two sets with the myBuff or ismine flag.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using P31RestKit;
using P31.ThirdParty.Json;

public class BuffManager : MonoBehaviour
{
	/// <summary>
	/// The first manager to wake sets this, and every later copy destroys itself.
	/// </summary>
	private static BuffManager _instance;
	private static bool _applicationIsQuitting;
    /// <summary>
    /// Set once a catalogue reply is parsed and the own active buff is fetched; while it is true,
    /// further catalogue replies are ignored.
    /// </summary>
    internal bool hasReceivedBuffData = false;
	/// <summary>
	/// Keeps a second copy of the expiry loop from starting.
	/// </summary>
	private bool _isUpdatingBuffs;
	
	private DateTime lastSenteBuffReq = new DateTime();
	private TimeSpan fetchBuffDelay = new TimeSpan(0,0, 3); //=3 sec
	
	internal List<StaticBuff> AllBuffs = new List<StaticBuff>();
	
    private ActiveBuffContainer _MyActiveBuffs = new ActiveBuffContainer();
    private ActiveBuffContainer _RaidActiveBuffs = new ActiveBuffContainer();

    /// <summary>The player's own active buffs.</summary>
    internal ActiveBuffContainer MyActiveBuffs { get { return _MyActiveBuffs; } }

    /// <summary>
    /// -1 means no active buff is tracked for that side.
    /// </summary>
    private int _myActiveBuffID = -1;
    private int _raidActiveBuffID = -1;

	/// <summary>
	/// A single cached wait instruction is reused on every tick of the expiry loop.
	/// </summary>
	private WaitForSeconds _updateDelay = new WaitForSeconds(1.0f);
	
    GameObject staticBuffAtlas;
    GameObject activeBuffAtlas;
    GameObject currencyEffectAtlas;

    UIAtlas staticBuffAtlasObject;
    UIAtlas activeBuffAtlasObject;
    UIAtlas currencyEffectAtlasObject;
    
    internal static System.Action onShowBuySPUButton;
    internal static System.Action<BuffID, bool, bool> onOpenBuffDetailPanel;
    /// <summary>
    /// Raised when a buff starts or ends: the buff, whether it is now active, and whether it belongs
    /// to a peeked (other player's) session.
    /// </summary>
    internal static System.Action<BuffID, bool, bool> OnPlayerStateChanged;
    /// <summary>
    /// Raised when the peeked session's buffs are cleared or one of them is removed.
    /// </summary>
    internal static System.Action OnStopCountDown;


	public static BuffManager Instance { get { return _instance; } }
	
	void InitSingleton()
	{
		if( _instance != null )
		{
			Destroy(gameObject);
			return;
		}
		ToolKit.DontDestroyOnLoad ( gameObject );
		_instance = this;
	}

	void OnApplicationQuit()
	{
		_applicationIsQuitting = true;
	}
	
	void Awake()
	{
		InitSingleton();
		// A copy that was just marked for destruction must not subscribe to events or load
		// atlases.
		if( _instance != this )
			return;

        GameManager.onPlayerLoaded += OnPlayerLoaded;

        // A missing atlas leaves its UIAtlas field null, and GetYieldTypeSprite then does nothing.
        staticBuffAtlas = Resources.Load("UI/Atlases/StaticBuffAtlas") as GameObject;
        activeBuffAtlas = Resources.Load("UI/Atlases/GUI_GamePanels") as GameObject;
        currencyEffectAtlas = Resources.Load("UI/Atlases/ChatSpeechbubble") as GameObject;

        if (staticBuffAtlas != null)
        {
            staticBuffAtlasObject = staticBuffAtlas.GetComponent<UIAtlas>();
        }
        if (activeBuffAtlas != null)
        {
            activeBuffAtlasObject = activeBuffAtlas.GetComponent<UIAtlas>();
        }
        if (currencyEffectAtlas != null)
        {
            currencyEffectAtlasObject = currencyEffectAtlas.GetComponent<UIAtlas>();
        }
	}
	
    void OnPlayerLoaded()
    {
        StartCoroutine(_RequestBuffData());
    }

    IEnumerator _RequestBuffData()
    {
        // Polls once per frame until BuildingManager exists, because its event is subscribed next.
        while (BuildingManager.Instance == null)
            yield return null;

        // The handler named for removal is hooked to OnActiveBuffsReceived and receives an index.
        ActiveBuffContainer.OnActiveBuffsReceived += ActiveBuffContainer_OnMyActiveBuffRemoved;
        BuildingManager.Instance.onBuildingsLoaded += OnBuildingsLoaded;

        // Fresh containers drop any buffs left from an earlier player load.
        _MyActiveBuffs = new ActiveBuffContainer();
        _RaidActiveBuffs = new ActiveBuffContainer();

        yield break;
    }
	
	void OnBuildingsLoaded( bool loaded )
	{	
		// Without a lighthouse no request is sent and the handler stays subscribed, so the next
		// building load checks again.
		if( BuildingManager.Instance.HasLighthouse() == false )
			return;
		
		NetworkManager.Instance.Send_Request( new GetRequest( "buffs/static" , null , HandleStaicBuffsReceived , false ) );
		// Unsubscribing after the send means the catalogue is requested only once.
		BuildingManager.Instance.onBuildingsLoaded -= OnBuildingsLoaded;
	}

	void HandleStaicBuffsReceived( string result )
	{
		// Bails out if the manager was destroyed, a catalogue is already held, there is no reply,
		// or the reply contains the "!result" marker.
		if(	this == null || hasReceivedBuffData || result == null || result.Contains("!result") )
			return;

        JSONObject jsonObject = new JSONObject(result);

        List<JSONObject> itemsList = jsonObject.list;
        // An empty list keeps the previous catalogue rather than clearing it.
        if (itemsList.Count == 0) return;
        if (AllBuffs != null)
            AllBuffs.Clear();
        StaticBuff staticBuff;
        for (int i = 0; i < itemsList.Count; i++)
        {
            staticBuff = new StaticBuff();
            staticBuff.Init();
			// An item whose buffID, category, yieldType or currency doesn't parse into its enum is
			// skipped with a warning. Missing numeric fields become 0 and missing strings become
			// empty.
			if ( ! ToolKit.TryParseEnum( ref staticBuff.rowingtype , GetString(itemsList[i] , "buffID" ) ) )
			{
				PrintFromJsonNodeWarning( "buffID" );
				continue;
			}
			if ( ! ToolKit.TryParseEnum( ref staticBuff.category , GetString(itemsList[i] , "category" ) ) )
			{
				PrintFromJsonNodeWarning( "category" );
				continue;
			}
			if ( ! ToolKit.TryParseEnum( ref staticBuff.yieldType , GetString(itemsList[i] , "yieldType" ) ) )
			{
				PrintFromJsonNodeWarning( "yieldType" );
				continue;
			}
			if ( ! ToolKit.TryParseEnum( ref staticBuff.currency , GetString(itemsList[i] , "currency" ) ) )
			{
				PrintFromJsonNodeWarning( "currency" );
				continue;
			}
			
            staticBuff.yieldMin 		= GetInt(itemsList[i] , "yieldMin");
            staticBuff.yieldMax			= GetInt(itemsList[i] , "yieldMax");
			staticBuff.bundleAmount 	= GetInt(itemsList[i] , "bundleAmount" );
            staticBuff.productID 		= GetString(itemsList[i] , "productID");
            staticBuff.duration			= GetInt(itemsList[i] , "duration");
            staticBuff.price			= GetInt(itemsList[i], "price" );
			
			if( AllBuffs != null )
            	AllBuffs.Add(staticBuff);
        }
		
		hasReceivedBuffData = true;
		
		// If the own active buff can't be fetched, the flag is cleared again so the next catalogue
		// reply is parsed anew.
		if( AllBuffs != null && AllBuffs.Count > 0 && GameManager.Instance != null && _MyActiveBuffs != null && _MyActiveBuffs.GetActiveBuffInfo(GameManager.Instance.GetPlayerId() , ref _myActiveBuffID) == false )
		{
			Debug.LogWarning("Buff Manager did not fetch active buff!");
			hasReceivedBuffData = false;
		}
    }

    private void ActiveBuffContainer_OnMyActiveBuffRemoved(int index)
    {
        // Only removal of the tracked own buff restarts the expiry loop; for the raid side the id
        // is just reset.
        if (_myActiveBuffID == index)
        {
            _myActiveBuffID = -1;
            StartBuffUpdates();
        }
        if (_raidActiveBuffID == index)
        {
            _raidActiveBuffID = -1;
        }
    }

	internal void StartBuffUpdates()
	{
		if( !_isUpdatingBuffs )
			StartCoroutine(UpdateMyBuffsCoroutine());
	}
	
	IEnumerator UpdateMyBuffsCoroutine()
	{
		if( _MyActiveBuffs == null )
			yield break;

		_isUpdatingBuffs = true;
		// Runs as long as _isUpdatingBuffs stays true, checking once per second.
		while( _isUpdatingBuffs )
		{
			yield return _updateDelay;
			for( int i = 0; i < _MyActiveBuffs.m_ActiveBuffs.Count; ++i )
			{
				// Expiry is compared with the server time, not the device clock.
				if( _MyActiveBuffs.m_ActiveBuffs[i].expirationTime < NetworkManager.GetServerTime() )
				{
					// buff has expired
					_MyActiveBuffs.RemoveBuff(_MyActiveBuffs.m_ActiveBuffs[i].buff , true , true );
				}
			}
		}
	}
	
	internal void SetPlayerActiveBuff ( string id )
	{
		// The raid buff is read for the current level's player, and only once the catalogue is
		// loaded.
		if( AllBuffs != null && AllBuffs.Count > 0 && GameManager.Instance != null && _RaidActiveBuffs != null && GameManager.Instance.CurrentLevel != null )
		{
			if(	_RaidActiveBuffs.GetActiveBuffInfo ( GameManager.Instance.CurrentLevel.PlayerId , ref _raidActiveBuffID ) == false )
			{	
				Debug.LogWarning("Buff Manager did not fetch Player active buff!");
			}
		}
	}
	
	internal bool SatisfiesActiveBuff( BuffCategory searchCategory)
	{
		// Gives false when there is no raid container.
		return _RaidActiveBuffs != null && _RaidActiveBuffs.HasBuffCategory ( searchCategory );
	}
	
	internal float GetBuffPercentage ( bool myBuff , BuffID buffId ) 
	{
		if( myBuff )
		{
			if( _MyActiveBuffs != null )
				return _MyActiveBuffs.GetCategoryYield ( buffId );
		}
		else
		{
			if( _RaidActiveBuffs != null )
				return _RaidActiveBuffs.GetCategoryYield ( buffId );
		}
		// 1.0 is the neutral multiplier, so a missing container changes no value.
		return 1.0f;
	}
	
	internal float GetBuffPercentage ( bool myBuff , buffYieldType yieldType)
	{
		if(myBuff)
		{
			if(_MyActiveBuffs != null)
				return _MyActiveBuffs.GetCategoryYield(yieldType);
		}
		else if( _RaidActiveBuffs != null )
			return _RaidActiveBuffs.GetCategoryYield(yieldType);
		
		return 1.0f;
	}
	
	internal bool GetBuffCurrencyEffect ( bool myBuff , BuffID buffId )
	{
		if( myBuff )
		{
			if( _MyActiveBuffs != null )
				return _MyActiveBuffs.HasBuffActive ( buffId );
		}
		else
		{
			if( _RaidActiveBuffs != null )
				return _RaidActiveBuffs.HasBuffActive ( buffId );
		}
		return false;
	}
	
	internal ActiveBuff GetActiveBuff ( bool ismine , BuffID buffid )
	{
		if(ismine)
		{
			if(_MyActiveBuffs != null)
				return _MyActiveBuffs.GetActiveBuff(buffid);
		}
		else 
		{
			if(_RaidActiveBuffs != null)
				return _RaidActiveBuffs.GetActiveBuff(buffid);
		}
		// return empty buff
		ActiveBuff activeBuff = new ActiveBuff();
		activeBuff.Init();
		return activeBuff;
	}
	
	internal void RemoveActiveBuffs(BuffID buffid)
	{
		if( _MyActiveBuffs != null )
			_MyActiveBuffs.RemoveActiveBuff(buffid);
	}
	
	internal void ChangeBuffDuration(BuffID buffid , int duration)
	{
		if( _MyActiveBuffs != null )
			_MyActiveBuffs.ChangeMyBuffDuration(buffid , duration);
	}
	
	internal bool GetStaticBuff( BuffID buffID , ref StaticBuff staticBuff)
	{
		if( AllBuffs == null ) return false;

		// The first catalogue entry with a matching rowingtype wins; if none matches, staticBuff
		// is left unchanged and false is returned.
		foreach( StaticBuff item in AllBuffs )
		{
			if( item.rowingtype == buffID )
			{
				staticBuff = item;
				return true;
			}
		}
		return false;
	}

	internal bool IsActive( bool myBuff , BuffID buffId )
	{
		return GetBuffCurrencyEffect( myBuff , buffId );
	}

	/// <summary>
	/// The active buff's effect in per cent: a multiplier of 1.25 gives 25, no active buff gives 0.
	/// </summary>
	internal float GetBuffEffect( bool myBuff , BuffID buffId )
	{
		return ( GetBuffPercentage( myBuff , buffId ) - 1.0f ) * 100.0f;
	}

	/// <summary>
	/// Asks again for the buffs of the player whose base is shown.
	/// </summary>
	internal void RefreshDefenseBuffData()
	{
		if( GameManager.Instance != null && GameManager.Instance.CurrentLevel != null )
			SetPlayerActiveBuff( GameManager.Instance.CurrentLevel.PlayerId );
	}

	/// <summary>
	/// Drops, locally only, the buffs held for another player's base (a replay or a visit), so none
	/// of them applies to the level being loaded.
	/// </summary>
	internal void disableBuffs( string playerId )
	{
		// Calls with the local player's own id are ignored.
		if( _RaidActiveBuffs == null || GameManager.Instance == null || playerId == GameManager.Instance.GetPlayerId() )
			return;
		_RaidActiveBuffs.ClearActiveBuffs( false );
		_raidActiveBuffID = -1;
	}

	internal void RaidFinishedEvent()
	{
		// Unlike disableBuffs, this keeps _raidActiveBuffID and needs a current level.
		if( _RaidActiveBuffs != null && GameManager.Instance != null && GameManager.Instance.CurrentLevel != null)
			_RaidActiveBuffs.ClearActiveBuffs( false );
	}
	// supported parsing methods
    protected string GetString(JSONObject json, string name)
    {
        // Missing keys give defaults: an empty string, 0 or false; GetInt truncates, so 2.9
        // becomes 2.
        return json[name] == null ? string.Empty : json[name].str;
    }

    private int GetInt(JSONObject json, string name)
    {
        return json[name] == null ? 0 : (int)json[name].n;
    }

    private bool GetBool(JSONObject json, string name)
    {
        return json[name] == null ? false : json[name].b;
    }

    private void PrintFromJsonNodeWarning(string fieldName)
    {
        // name is this GameObject's name, so the log shows which object wrote it.
        Debug.LogWarning("BuffManager " + name + " - Didn't find a value for " + fieldName );
    }

    internal string GetCategoryGuiText(BuffCategory cat)
    {
        // Only the three shop categories have text; NONE and any other value give an empty string.
        switch (cat)
        {
            case BuffCategory.NONE: return string.Empty;
            case BuffCategory.BUFF_SHOP_STRONGHOLD: return Language.Get("Menu_Where_Stronghold");
            case BuffCategory.BUFF_SHOP_TACTICS: return Language.Get("Menu_Where_TacticsBoost");
            case BuffCategory.BUFF_SHOP_UNITS: return Language.Get("Menu_Where_Units");
        }
        return string.Empty;
    }

    internal void GetYieldTypeSprite(buffYieldType type, ref UISprite spriteLeft, ref UISprite spriteRight)
    {
        // Nothing is set unless all three atlases are loaded.
        if (staticBuffAtlasObject == null || activeBuffAtlasObject == null || currencyEffectAtlasObject == null) return;
        if (spriteLeft != null)
        {
            // The left icon shows what the buff affects; NONE clears the sprite name but keeps the
            // atlas, and unlisted types leave the sprite as it was.
            switch (type)
            {
                case buffYieldType.RESOURCE_HEALTH:
                case buffYieldType.WALLS_HEALTH:
                case buffYieldType.UNIT_HEALTH:
                    spriteLeft.atlas = staticBuffAtlasObject;
                    spriteLeft.spriteName = "Health_placeholder";
                    break;
                case buffYieldType.RAID_GOLD:
                    spriteLeft.atlas = currencyEffectAtlasObject;
                    spriteLeft.spriteName = "CoinDice";
                    break;
                case buffYieldType.RAID_RUM:
                    spriteLeft.atlas = currencyEffectAtlasObject;
                    spriteLeft.spriteName = "RumDice";
                    break;
                case buffYieldType.DEFENSIVE_TOWER_DAMAGE:
                case buffYieldType.UNIT_DAMAGE:
                    spriteLeft.atlas = staticBuffAtlasObject;
                    spriteLeft.spriteName = "DefensivePowerIcon";
                    break;
                case buffYieldType.RESOURCES_LOST:
                    spriteLeft.atlas = staticBuffAtlasObject;
                    spriteLeft.spriteName = "icon_loottresure";
                    break;
                case buffYieldType.NONE:
                    spriteLeft.spriteName = string.Empty;
                    break;
                default:
                    break;
            }
        }
        if (spriteRight != null)
        {
            // Gains get the right-pointing arrow, and RESOURCES_LOST, the only loss, gets the bad
            // arrow.
            switch (type)
            {
                case buffYieldType.RESOURCE_HEALTH:
                case buffYieldType.WALLS_HEALTH:
                case buffYieldType.DEFENSIVE_TOWER_DAMAGE:
                case buffYieldType.UNIT_HEALTH:
                case buffYieldType.UNIT_DAMAGE:
                case buffYieldType.RAID_GOLD:
                case buffYieldType.RAID_RUM:
                    spriteRight.atlas = activeBuffAtlasObject;
                    spriteRight.spriteName = "ArrowBuffRight";
                    break;
                case buffYieldType.RESOURCES_LOST:
                    spriteRight.atlas = staticBuffAtlasObject;
                    spriteRight.spriteName = "ArrowBuffBad";
                    break;
                case buffYieldType.NONE:
                    spriteRight.spriteName = string.Empty;
                    break;
                default:
                    break;
            }
        }
    }
	
}

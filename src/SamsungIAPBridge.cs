/*
 * Connects the game to an Android purchase plugin through AndroidJavaClass and keeps one instance
 * alive across scenes. Awake keeps the first instance and starts InitRoutine, which polls until
 * the Java class and its static instance exist, picks a mode from two NetworkManager flags, then
 * calls the plugin's init with this object's name. GetItemList and GetInboxList reset static lists
 * that the per-item callbacks fill, and callbackOnGetAllItems hands the item list to registered
 * handlers. Purchase and login results reach the static handler delegates, and login success also
 * sets isLoggedIn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class SamsungIAPBridge : MonoBehaviour
{
	/// <summary>
	/// Java class and method names, resolved once when the type is initialized.
	/// </summary>
	private static string javaClassName = bl.wn(-1075567737);
	private static string startMethodName = bl.wn(-1075567671);
	private static string initMethodName = bl.wn(-1075567657);
	private static string getItemListMethodName = bl.wn(-1075565534);
	private static string getInboxListMethodName = bl.wn(-1075565517);
	private static string purchaseMethodName = bl.wn(-1075565568);
	public const string mPackageName = "com.example.android.raidsofglory.rowsamsung";
	public const string mGroupID = "YOUR_ITEM_GROUP_ID";
	/// <summary>
	/// Callers assign these, and each callback invokes its handler only when one is set.
	/// </summary>
	internal static Action<string> paymentSuccessHandler = null;
	internal static Action<string> paymentFailureHandler = null;
	internal static Action<string> loginSuccessHandler = null;
	internal static Action<string> loginFailureHandler = null;
	public static SamsungIAPBridge instance = null;
	public delegate void BuildingsLoaded(bool result);
	
	internal enum IAPMode
	{
		IAPMode_Success,
		IAPMode_Fail,
		IAPMode_Commercial
	}
	
	private static int itemFieldCount = 6;
	private static char itemSeparator = '|';
	/// <summary>
	/// Static and shared, replaced on each list request, so items gathered for an earlier request
	/// are dropped.
	/// </summary>
	private static List<IAPItem> itemList = null;
	private static List<string> inboxList = null;
	private BuildingsLoaded buildingsLoaded;
	
	public class IAPItem
	{
		public string mID;
		public string mName;
		public string mPrice;
		public string mFormattedPrice;
		public string mCurrency;
		public string mDescription;
		public IAPItem ( string[] strInfo)
		{
			// With a wrong field count the constructor returns and leaves every field null.
			if( strInfo == null || strInfo.Length != itemFieldCount  )
			{
				return;
			}			

			mID = strInfo[0];
			mName = strInfo[1];
			mPrice = strInfo[2];
			mFormattedPrice = strInfo[3];
			mCurrency = strInfo[4];
			mDescription = strInfo[5];
		}
	}
	
	public event BuildingsLoaded onBuildingsLoaded{ add { buildingsLoaded += value; } remove {buildingsLoaded -= value; } } 
	
	private static AndroidJavaClass pluginClass = null;
	private static AndroidJavaObject pluginInstance = null;
	internal static bool isLoggedIn = false;
	internal static IAPMode iapMode = IAPMode.IAPMode_Success;
	
	/// <summary>
	/// The list is passed by ref, so a handler that assigns the parameter replaces the static
	/// itemList.
	/// </summary>
	internal delegate void SamsungIAPBridgeEventHandler(ref List<IAPItem> itemList, string groupName);
	private static SamsungIAPBridgeEventHandler itemListLoaded = null;
	
	internal static void AddItemListHandler( SamsungIAPBridgeEventHandler inSamsungIAPBridgeEventHandler )
	{
		itemListLoaded += inSamsungIAPBridgeEventHandler;
	}
	
	internal static void RemoveItemListHandler( SamsungIAPBridgeEventHandler inSamsungIAPBridgeEventHandler )
	{
		itemListLoaded -= inSamsungIAPBridgeEventHandler;
	}
	
	public void Awake()
	{
		// DontDestroyOnLoad runs before the duplicate check, and Destroy(this) removes only this
		// component, so a duplicate's GameObject stays across scenes. The duplicate still clears
		// isLoggedIn and starts InitRoutine, because Destroy takes effect at the end of the frame.
		DontDestroyOnLoad(gameObject);	
		if (instance == null)
		{
			instance = this;
		}
		else 
		{
			Destroy(this);
		}
		isLoggedIn = false;
		StartCoroutine( InitRoutine() );
	
	}
	
	internal void ResetLogin()
	{
		Log( bl.wn(-1075565542) );
		// Only callbackOnLoginSuccess sets this back to true.
		isLoggedIn = false;
		Log( bl.wn(-1075565442) );
		if( Application.bundleIdentifier == bl.wn(-1075563387) )
		{
			StopCoroutine( InitRoutine() );
			StartCoroutine( InitRoutine() );
		}
	}
	
	private IEnumerator InitRoutine()
	{
		Log ( bl.wn(-1075567868) );
		// Waits two seconds first, then retries every 0.3 seconds until the Java class handle is
		// created.
		yield return new WaitForSeconds (2);
		
		while ( pluginClass == null ) 
		{
			yield return new WaitForSeconds (0.3f);
			pluginClass = new AndroidJavaClass(javaClassName);	
			// Unity's overloaded equality makes this true once the component is destroyed, which
			// ends the coroutine.
			if( this == null )
			{
				yield break;
			}
		}
		Log ( bl.wn(-1075567768) );

		while (pluginInstance == null) 
		{
			yield return new WaitForSeconds (0.3f);
			pluginInstance = pluginClass.GetStatic<AndroidJavaObject>(bl.wn(-1075567799));
			if( this == null )
			{
				yield break;
			}
		}
		
		// Either flag selects IAPMode_Success, sent as 0. Otherwise IAPMode_Commercial is sent as
		// 2.
		if ( NetworkManager.fhn || NetworkManager.fho )
		{
			iapMode = IAPMode.IAPMode_Success;
		}
		else
		{
			iapMode = IAPMode.IAPMode_Commercial;
		}		
		Log ( bl.wn(-1075567778) + iapMode);
		Init (bl.wn(-1075567686),(int)iapMode);
	}
	
	#region Public Methods
	private void Init( string groupName, int iapModeValue )		 	
	{
		Log ( bl.wn(-1075567657) );
		// Reached only after pluginInstance is set, so no null check is needed here.
		pluginInstance.Call( initMethodName, groupName, gameObject.name, iapModeValue);
	}
	
	//비동기적으로 Item 목록을 불러온다. 각각을 callbackOnGetOneItem, 전체에 대해서는 callbackonGetAllItems가 불러진다. 
	internal void GetItemList( ok inType )
	{
		// The list is reset before the null check, so without a plugin instance callers keep an
		// empty list and nothing is requested.
		itemList = new List<IAPItem>();//가져오기
		if ( pluginInstance == null )
		{
			return;
		}
		pluginInstance.Call( getItemListMethodName, (int)inType );
	}
	
	internal void callbackOnGetOneItem( string jsonItem )
	{
		if( this == null )
		{
			return;
		}
		
		if( string.IsNullOrEmpty(jsonItem) )
		{
			LogError( bl.wn(-1075565393));
			return;
		}
		
		// For example "id|name|100|1.00|cur|text" splits into six fields and is added, while five
		// or seven fields are logged and dropped.
		string[] strInfoArray = jsonItem.Split(itemSeparator);
		if( strInfoArray == null || strInfoArray.Length != itemFieldCount  )
		{
			LogError( bl.wn(-1075565411));
			return;
		}
		
		itemList.Add(new IAPItem( strInfoArray ) );
	}
	
	internal void callbackOnGetAllItems( string inGroupName )
	{	
		if( this == null )
		{
			return;
		}
		if( itemListLoaded != null )
		{
			itemListLoaded( ref itemList, inGroupName );
		}
	}
	
	
	//비동기적으로 Inbox 목록을 불러온다. 각각은 callbackOnGetOneInbox를 사용하고 을, 전체에 대해서는 callbackOnGetAllInbox가 불러진다. 
	internal void GetInboxList()
	{
		inboxList = new List<string>();//Inbox아이템 리스트
		if ( pluginInstance == null )
		{
			return;
		}
		pluginInstance.Call( getInboxListMethodName );
	}
	
	internal void callbackOnGetOneInbox( string jsonInboxItem )
	{
		if( this == null )
		{
			return;
		}
		
		if( string.IsNullOrEmpty(jsonInboxItem) )
		{
			LogError( bl.wn(-1075565376));
			return;
		}
		
		// Inbox entries are stored as raw strings without parsing.
		inboxList.Add(jsonInboxItem);
	}
	
	internal void callbackOnGetAllInbox( string jsonInbox )
	{
		if( this == null )
		{
			return;
		}
	}
	
	internal void RequestPurchase( string purchaseId )
	{
		if( this == null )
		{
			return;
		}
		if ( pluginInstance == null )
		{
			return;
		}
		// When the plugin is not ready this returns silently and no failure handler runs.
		pluginInstance.Call( purchaseMethodName, purchaseId );
	}
		
	internal void callbackOnPaymentSuccess( string resultCode )
	{
		if( this == null )
		{
			return;
		}
		if( paymentSuccessHandler != null )
		{
			paymentSuccessHandler.Invoke( resultCode );
		}
	}
	
	internal void callbackOnPaymentFailure( string resultCode )
	{
		if( this == null )
		{
			return;
		}
		
		if( paymentFailureHandler != null )
		{
			paymentFailureHandler.Invoke( resultCode );
		}
	}
	
	internal void callbackOnLoginSuccess( string inString )
	{
		if( this == null )
		{
			return;
		}
		// Set before the handler runs, so the handler already sees the logged-in state.
		isLoggedIn = true;

		if( loginSuccessHandler != null )
		{
			loginSuccessHandler.Invoke( inString );
		}
	}
	
	internal void callbackOnLoginFailure( string inString ) 
	{	
		if( this == null )
		{
			return;
		}

		// A failure leaves isLoggedIn unchanged.
		if( loginFailureHandler != null )
		{
			loginFailureHandler.Invoke( inString );
		}
	}	
	#endregion
	
	#region Private Methods
	/// <summary>
	/// Both log helpers prefix messages with the same tag.
	/// </summary>
	private static void Log(string inString)
	{
		Debug.Log(bl.wn(-1075460477) + inString);					
	}
	
	private static void LogError(string inString)
	{
		Debug.LogError(bl.wn(-1075460477) + inString);					
	}	
	#endregion
	
}

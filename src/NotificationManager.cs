/*
 * Provides one persistent notification component per run, created on demand through Instance
 * unless the application is quitting. On Awake it keeps the first instance alive across scene
 * loads and destroys later copies. It also registers a callback that stores the device token in a
 * static field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NotificationManager  : MonoBehaviour{
	/// <summary>
	/// Notification groups of building upgrades: the prefix plus the building's id names one
	/// building's group, Priority1 the group of the "upgrade completed" reminder. Each is its own name.
	/// </summary>
	public const string GroupUpgradeBuildingPrefix = nameof(GroupUpgradeBuildingPrefix);
	public const string GroupUpgradePriority1 = nameof(GroupUpgradePriority1);

	private static NotificationManager instance = null;	
	public static NotificationManager Instance{
		get{
			// The quit flag stops a new object from being created when Instance is read during
			// shutdown, so Instance may return null after OnApplicationQuit.
			if (instance == null && !quit) { 
				instance = new GameObject(StringTable.LookupString(-1075514061)).AddComponent<NotificationManager>();
			}
			return instance;
		}
	} 

	private static bool quit = false;

	private void OnApplicationQuit(){
		quit = true;
	}

	private void _CheckInstance(){
		if( instance != null ){  
			//remove game object from scene
			Destroy(gameObject);
		}
		else{
			//make sure it's not destroyed if game is restarted
			ToolKit.DontDestroyOnLoad( gameObject );
			instance = this;  
		}
	}

	private void Awake(){		
		_CheckInstance();		

		Debug.Log(StringTable.LookupString(-1075474693) + name + StringTable.LookupString(-1075474740));
		RegisterForNotifications(_OnRegister);

		CancelScheduledNotifications();
	}

	public void ScheduleComeBackNotifications(int dayCount, int time){
	}

	private void OnApplicationPause(bool isPaused){
		ClearReceivedNotifications();
	}

	///Conver day to second
	private int _Day(int day){ 
		// For example, 2 days gives 2 × 86,400 = 172,800 seconds.
		return day * 24 * 60 * 60;
	}

	public void Schedule(int index, string title, string message = "NONE", int badgeCount = 1 ){
	}


	private void Schedule_Test(){
		Schedule(0, string.Empty, string.Empty, -1);
	}

	public void CancelScheduledNotifications(){
	}

	public void CancelScheduledNotificationsByGroup (string groupname){
	}

	public void ClearReceivedNotifications(){
	}

	private void RegisterForNotifications ( System.Action<string> onRegister )
	{
	}

	IEnumerator _RegisterForRemoteNotifications (System.Action<string> onRegister){
		yield break;
	}

	private void _OnRegister(string deviceToken){
		Debug.LogWarning(StringTable.LookupString(-1075514091) + deviceToken);
		m_NotificationToken = deviceToken;
	}

	/// <summary>
	/// The field is static, so the token stays readable without the instance; it holds the empty
	/// string until _OnRegister runs.
	/// </summary>
	public static string m_NotificationToken = string.Empty;
}

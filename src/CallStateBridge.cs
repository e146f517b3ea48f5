/*
 * Bridges Android phone-call state into Unity audio. On startup it registers a Java handler that
 * calls back with state strings. While a call is ringing or active, all sound stays muted and
 * paused, and it is restored when another state arrives.
 */
using UnityEngine;

public class CallStateBridge : MonoBehaviour {
	private bool _isInCall = false;
	private AndroidJavaObject _javaBridge = null;
	
	void Start() {
		Debug.Log("Getting Android Java Object");
		AndroidJNI.AttachCurrentThread();
		_javaBridge = new AndroidJavaClass("com.valdavio.phone.PhoneHandler");
		// The Java class receives this object's name and the name of the callback method, so that
		// it can call OnCallStateChange.
		_javaBridge.CallStatic("Init", new object[2] { gameObject.name, "OnCallStateChange" });
	}
	
	public void OnCallStateChange(string state) {
		Debug.LogError("Phone Call Received in Unity with State " + state);
		// Any state other than these two, including unexpected strings, is treated as the call
		// having ended.
		if(state == "OFFHOOK" || state == "RINGING") {
			_isInCall = true;
			MuteMusic();
		}
		else {
			_isInCall = false;
			RestoreMusic();
		}
	}
	
	void Update() {
		if(_isInCall == false) {
			return;
		}
		
		// The mute is reapplied every frame during a call, so anything that turns sound back on is
		// overridden.
		MuteMusic();
	}
	
	private void MuteMusic()
	{
		AudioManager.sharedInstance.muteAllSound = true;
		if(MusicManager.OnPhoneStateChanged != null)
			MusicManager.OnPhoneStateChanged(true);
		AudioListener.pause = true;
	}
	
	private void RestoreMusic()
	{
		AudioManager.sharedInstance.muteAllSound = false;
		if(MusicManager.OnPhoneStateChanged != null)
			MusicManager.OnPhoneStateChanged(false);
		AudioListener.pause = false;
	}
	
	public int CheckCallStatus() {
		// This returns 0 if Start has not run yet and there is no Java handle.
		if(_javaBridge == null)
			return 0;
		return _javaBridge.CallStatic<int>("CheckPhoneCallStatus");
	}
}

/*
 * Picks a Flurry API key from the inspector fields according to NetworkManager's platform flags,
 * starts the analytics session in Awake and logs the chosen key with the platform.
 */
using UnityEngine;
using Prime31;



public class FlurryAnalyticsConfigurator : MonoBehaviour
{
	public string Flurry_iOS_APIKey_Development = string.Empty;					// You can obtain a APIKey from http://www.flurry.com/
	public string Flurry_iOS_APIKey_Staging = string.Empty;						// You can obtain a APIKey from http://www.flurry.com/
	public string Flurry_iOS_APIKey_Production = string.Empty;					// You can obtain a APIKey from http://www.flurry.com/
	public string Flurry_Android_APIKey_Development = string.Empty;
	public string Flurry_Android_APIKey_Staging = string.Empty;
	public string Flurry_Android_APIKey_Production = string.Empty;

	public bool EnableCrashReporting = true;
	public bool UseHTTPS;
	public bool EnableDebugging = true;


	private void Awake()
	{
		string apiKey = string.Empty;
		// Android is tested first, so if both flags were set the platform would read "Android".
		// With neither flag set it reads "Unknown".
		string appPlatform = NetworkManager.IS_ANDROID ? "Android" : (NetworkManager.IS_IOS ? "iOS" : "Unknown");
		string bundleID = "com.battlenations.app";
		bundleID = "com.battlenations.app";
		
		// Every branch reads an Android field: "Unknown" takes production, "iOS" takes staging,
		// and anything else, including "Android", takes development.
		switch (appPlatform)
		{
			case "Unknown":
				apiKey = Flurry_Android_APIKey_Production;
				break;
			case "iOS":
				apiKey = Flurry_Android_APIKey_Staging;
				break;
			default:
				apiKey = Flurry_Android_APIKey_Development;
				break;
		}

		// you should call this method when your app finishes launching
		FlurryAnalytics.startSession(apiKey, EnableDebugging);
		Debug.Log("Flurry start session with bundleID("+bundleID+"), Platform("+appPlatform+"), Key="+apiKey);
	}
}

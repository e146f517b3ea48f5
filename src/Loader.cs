/*
 * Runs the first startup. After ToolKit.Initialize, if no GameDataManager exists yet it logs
 * device details and registers with Terms for both age-verification outcomes. The first callback
 * to arrive forwards its outcome to ZalrizoManager and starts AppStart, and the static Running
 * flag turns later callbacks into log-only calls. AppStart plays the splash movie once per run,
 * guarded by the static VideoPlayed, then loads the menu scene additively.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class Loader : MonoBehaviour
{
    public static float StartupTime;
    public static bool  Running;

    private static bool VideoPlayed = false;

    void Start()
    {
		ToolKit.Initialize();

        if (!GameDataManager.Instance)
        {
            StringBuilder sb = new StringBuilder(256);

            sb.Append(StringTable.Get(-1075542139));
            sb.Append(StringTable.Get(-1075542123));
            sb.Append(StringTable.Get(-1075542021)).Append(SystemInfo.deviceName);
            sb.Append(StringTable.Get(-1075542074)).Append(SystemInfo.deviceModel);
            sb.Append(StringTable.Get(-1075544020)).Append(SystemInfo.deviceType);
            sb.Append(StringTable.Get(-1075544005)).Append(SystemInfo.deviceUniqueIdentifier);
            sb.Append(StringTable.Get(-1075544035)).Append(SystemInfo.operatingSystem);
            sb.Append(StringTable.Get(-1075543954)).Append(SystemInfo.graphicsDeviceName);
            sb.Append(StringTable.Get(-1075543951)).Append(SystemInfo.graphicsDeviceVendor);
            Debug.Log(sb.ToString());

            Running = false;
            Debug.Log(StringTable.Get(-1075543974));
            // Both outcomes are registered, and each callback ends in the same AppStart sequence.
            Terms.registerForTermsNotification(Terms.AgeVerificationCallbackIdentifier.HIGHEST_AGE_VERIFICATION_CRITERIA_MET, StringTable.Get(-1075495740), "OnAgeVerificationCriteriaMet");       
			Terms.registerForTermsNotification(Terms.AgeVerificationCallbackIdentifier.HIGHEST_AGE_VERIFICATION_CRITERIA_NOT_MET, StringTable.Get(-1075495740), "OnAgeVerificationCriteriaNotMet");
        }
        else
        {
            Debug.Log("[Global Data Manager already exists] Just load the game");
        }
    }

    void OnAgeVerificationCriteriaMet()
    {
        Debug.Log(StringTable.Get(-1075543774));

        // Running is static and set at the top of AppStart, so only the first of the two callbacks
        // starts the sequence.
        if (Running)
        {
            Debug.Log(StringTable.Get(-1075543699));
            return;
        }

        // DontRequireReceiver keeps SendMessage from raising an error when no component handles
        // the message.
        ZalrizoManager.sharedInstance.SendMessage("OnAgeVerificationCriteriaMet", SendMessageOptions.DontRequireReceiver);
        StartCoroutine(AppStart());
    }

    void OnAgeVerificationCriteriaNotMet()
    {
        Debug.Log(StringTable.Get(-1075543641));

        if (Running)
        {
            Debug.Log(StringTable.Get(-1075543699));
            return;
        }

        ZalrizoManager.sharedInstance.SendMessage("OnAgeVerificationCriteriaNotMet", SendMessageOptions.DontRequireReceiver);
        StartCoroutine(AppStart());
    }
        
    IEnumerator AppStart()
    {
        Running = true;

        // The movie has a 1 s wait before and after playback; once VideoPlayed is set, later runs
        // go straight to the menu.
        if (!VideoPlayed)
        {
            Debug.Log(StringTable.Get(-1075542275));
            yield return new WaitForSeconds(1.0f);

            Debug.Log(StringTable.Get(-1075542232));
            Handheld.PlayFullScreenMovie("TELLEREL_PirateIslands_SPLASH.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);

            yield return new WaitForSeconds(1.0f);
            VideoPlayed = true;
        }

        Debug.Log("[Done with Video]");
        Debug.Log("[Loader] Loading Menu");
        // The additive load keeps this loader scene's objects alive alongside the menu.
        Application.LoadLevelAdditive(StringTable.Get(-1075542086));
        yield return null;
    }
}

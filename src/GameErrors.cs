/*
 * Persistent singleton that records the latest game error, notifies static subscribers and shows
 * the error's localized text as an important message.
 */
using UnityEngine;

public class GameErrors : MonoBehaviour
{
	private static GameErrors mInstance = null;

	public static GameErrors Instance
	{
		get
		{
			return mInstance;
		}
	}
	

	public eGameError LastError;

	public static System.Action<eGameError> onErrorOccured;

	void InitAndCheckSingleton()
	{
		if (mInstance != null)
		{
			
			Destroy(this.gameObject);
			return;
		}

		ToolKit.DontDestroyOnLoad(this.gameObject);

		mInstance = this;  
	}
	
	void Awake()
	{
		InitAndCheckSingleton();
	}

	public void SetError( eGameError aError)
	{
		LastError = aError;

		if (onErrorOccured != null) {
			onErrorOccured(aError);
		}

		string errorText = GetErrorText(aError);
		GUIManager.Instance.ShowImportantMessage(ref errorText);

	}

	/// <summary>
	/// Read-once: returns the stored error and resets it to ERROR_NONE, so a second call reports no
	/// error.
	/// </summary>
	public eGameError GetLastError()
	{
		eGameError err = LastError;
		LastError = eGameError.ERROR_NONE;

		return err;
	}

	public string GetErrorText(eGameError aError)
	{
		// Uses the enum member's name as the lookup key, with "GameErrors" as the second argument.
		return Language.Get(aError.ToString(), "GameErrors");
	}




}

/*
 * Shows a share button that opens a Facebook share dialog and reports the outcome to the player
 * and to analytics. OnEnable rebuilds the localized dialog parameters when needed, hides or shows
 * the button depending on tutorial progress, and subscribes to static FacebookManager events,
 * which OnDisable removes again. A click waits half a second before opening the dialog. The
 * failure callback shows a localized warning with an error code, while the share and
 * URL-completion callbacks both go through logEvent, which sends the same player data as a share
 * or an invitation event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Prime31;

public class FacebookButton : MonoBehaviour
{
	public enum ButtonTypes
	{
		ShareDialog = 0x1,
	}
	
	public ButtonTypes ClickFunctionality = ButtonTypes.ShareDialog;
	/// <summary>
	/// Starts at LanguageCode.AA so OnEnable can tell when the game language has changed since the
	/// parameters were built.
	/// </summary>
	private LanguageCode _language = LanguageCode.AA;
	private Dictionary<string, object> _shareDialogParam = new Dictionary<string, object>();
	private Dictionary<string,string> _invitaionDialogTitles = new Dictionary<string, string>();
	
	[Tooltip("The game objects which need to be deactivated when button is not available")]
	public List<GameObject> HidableObjects = new List<GameObject>();
	
	public BoxCollider buttonBoxCollider;
	
	public Action<string, UnityEngine.Object> MessageSent;
	
	#region Unity Callbacks	
	void OnEnable()
	{
		if(ClickFunctionality == ButtonTypes.ShareDialog)
		{
			// Rebuilds on first enable, when the dictionary is empty, or when the language has
			// changed, so the caption, description and message text match the current language.
			if(_shareDialogParam.Values.Count == 0 || Language.CurrentLanguage() != _language)
			{
				createShareDialogParameters();
			}			
			checkForTutorial();
			registerEvents();
		}		
		
		// Recorded after the check so the next enable compares against the language the parameters
		// were last built for.
		_language = Language.CurrentLanguage();
	}

	void OnDisable()
	{
		if(ClickFunctionality == ButtonTypes.ShareDialog)
		{
			// Subscriptions are on static events, so they must be removed here; otherwise a
			// disabled button would still receive dialog results.
			unregisterEvents();
		}		
	}
	
	void OnClick()
	{
		// Invoke calls by method name, so renaming OnButtonPressed silently stops the button from
		// working.
		this.Invoke("OnButtonPressed",0.5f);
	}
	#endregion
	
	private void OnButtonPressed()
	{
		if(ClickFunctionality == ButtonTypes.ShareDialog)
		{
			FacebookCombo.showFacebookShareDialog(_shareDialogParam);
		}
	}
	
	#region FB Callbacks
	void facebookDialogFailed( P31Error error )
	{
		// Stays empty when error is null; userInfo is preferred over the error's own text when it
		// is present.
		string errorString = string.Empty;
		if(error != null)
		{
			if(error.userInfo != null)
			{
				errorString = error.userInfo.ToString();	
			}
			else
			{
				errorString = error.ToString();
			}
		}
		
		// The {ERROR_CODE} placeholder in the localized text is replaced with the code
		// NetworkManager derives from the error string.
		if(GUIManager.Instance) GUIManager.Instance.ShowOkDialog(Language.Get("USER_WARNING"), Language.Get("FACEBOOK_FAILED_POST_TEXT").Replace("{ERROR_CODE}",NetworkManager.getErrorCode(errorString)), Language.Get("OK_BUTTON"));
		if(error != null)
			Debug.LogWarning("Failed SHARE:" + error.ToString());
	}
	
	void facebookShareSucceeded( Dictionary<string,object> result)
	{
		if(ClickFunctionality == ButtonTypes.ShareDialog)
		{
			logEvent(false);
		}
		Debug.LogWarning("Succeeded SHARE:" + result.ToString());
	}
	#endregion
	
	
	#region Private
	private void createShareDialogParameters() 
	{
		if(ClickFunctionality == ButtonTypes.ShareDialog)
		{
			// Cleared first so a rebuild after a language change does not fail on duplicate keys
			// in Add.
			_shareDialogParam.Clear();
			_shareDialogParam.Add("name",Language.Get("FACEBOOK_SHARE_DIALOG_CAPTION"));
			_shareDialogParam.Add("link","http://appstore.com/bloodandbattle2");
			_shareDialogParam.Add("picture","Common/Sprites/Icons/Icon_andgame.png");
			_shareDialogParam.Add("description",Language.Get("FACEBOOK_SHARE_DIALOG_DESCRIPTION"));
			_shareDialogParam.Add("message",Language.Get("FACEBOOK_SHARE_DIALOG_MESSAGE"));
		}
	}
	
	private void checkForTutorial()
	{
		// While main tutorials remain, every hidable object is deactivated and the collider is
		// disabled so the button cannot be clicked; otherwise all of them are restored.
		if(TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
		{
			if(this.HidableObjects.Count > 0)
			{
				for (int i = 0; i < this.HidableObjects.Count; i++) 
				{
					NGUITools.SetActive(this.HidableObjects[i],false);
					
				}
			}
			if(buttonBoxCollider != null)
			{
				buttonBoxCollider.enabled = false;
			}
			
		}
		else
		{
			if(this.HidableObjects.Count > 0)
			{
				for (int i = 0; i < this.HidableObjects.Count; i++) 
				{
					NGUITools.SetActive(this.HidableObjects[i],true);
				}
			}
			if(buttonBoxCollider != null)
			{
				buttonBoxCollider.enabled = true;
			}
		}
	}
	
	private void registerEvents()
	{		
		FacebookManager.shareDialogFailedEvent += facebookDialogFailed;
		FacebookManager.shareDialogSucceededEvent += facebookShareSucceeded;
		
		// The same failure handler is attached to both failure events, so either one shows the
		// warning dialog.
		FacebookManager.dialogFailedEvent += facebookDialogFailed;	
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompletedWithUrl;	
	}
	
	private void unregisterEvents()
	{
		FacebookManager.shareDialogFailedEvent -= facebookDialogFailed;
		FacebookManager.shareDialogSucceededEvent -= facebookShareSucceeded;
		
		FacebookManager.dialogFailedEvent -= facebookDialogFailed;	
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompletedWithUrl;					
	}
	
	private void dialogCompletedWithUrl( string url )
	{
		// Completion with a URL is logged as an invitation rather than a share.
		logEvent(true);
		Debug.LogWarning("Succeeded INVITATION:" + url);	
	}
	
	private void logEvent(bool isInvitation)
	{
		// Defaults describe a share; an invitation swaps both the API event name and the activity
		// text.
		string event_name = "FB_SHARE";
		string event_text = "SHARE";
		if(isInvitation)
		{
			event_name = "FB_INVITATION";
			event_text = "INVITATION";
		}
		Hashtable hash = new Hashtable ();
		hash.Add("ID",GameManager.Instance.GetPlayerId());
		hash.Add("CurrentLocationName",GameManager.Instance.getCurrentLocationName());
		if(GameManager.Instance.getFriendId() != String.Empty && GameManager.Instance.getFriendId() != String.Empty)
		hash.Add("Has Friend",true);
		else
		hash.Add("Has Friend",false);
		if(GameManager.Instance.GetFacebookID() != String.Empty && FacebookCombo.isSessionValid())
		hash.Add("has Session",true);
		else
		hash.Add("has Session",false);
		// The same hashtable goes into two events: an activity event under FACEBOOK and an API
		// event named after the action.
		EventManager.Instance.AddEvent(new EMEvent("FACEBOOK", "FB_ACTIVITY", event_text, hash, new System.Type[]{ typeof(FlurrySender)}, false));
		EventManager.Instance.AddAPIEvent (new EMEvent(event_name, hash, new System.Type[]{ typeof(FlurrySender)}, true));
	}	
	#endregion
}

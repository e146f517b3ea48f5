// Stand-in for the UniRate plug-in (app rating prompt): the scene's UniRate object and its events; no
// rating dialog or store page can be shown on this host, so a prompt asks its listener and then
// stays unanswered.
using UnityEngine;

public class UniRate : MonoBehaviour
{
	/// <summary>Why a rating step failed (no step fails here: nothing is attempted).</summary>
	public enum Error
	{
	}

	public delegate bool ShouldUniRatePromptForRatingDelegate();
	public delegate bool ShouldUniRateOpenRatePageDelegate();
	public delegate void OnPromptedForRatingDelegate();
	public delegate void OnDetectAppUpdatedDelegate();
	public delegate void OnUniRateFaildDelegate(Error error);
	public delegate void OnUserAttemptToRateDelegate();
	public delegate void OnUserDeclinedToRateDelegate();
	public delegate void OnUserWantReminderToRateDelegate();

	static UniRate instance;

	/// <summary>The UniRate in the scene, or null when there is none.</summary>
	public static UniRate Instance { get { return instance; } }

	/// <summary>Whether the prompt offers a "remind me later" choice.</summary>
	public bool remindPopup;

	public event ShouldUniRatePromptForRatingDelegate ShouldUniRatePromptForRating;
	public event ShouldUniRateOpenRatePageDelegate ShouldUniRateOpenRatePage;
	public event OnPromptedForRatingDelegate OnPromptedForRating;
	public event OnDetectAppUpdatedDelegate OnDetectAppUpdated;
	public event OnUniRateFaildDelegate OnUniRateFaild;
	public event OnUserAttemptToRateDelegate OnUserAttemptToRate;
	public event OnUserDeclinedToRateDelegate OnUserDeclinedToRate;
	public event OnUserWantReminderToRateDelegate OnUserWantReminderToRate;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// Shows the rating prompt when ShouldUniRatePromptForRating (if set) allows it, and reports it
	/// through OnPromptedForRating. No one can answer the prompt here, so no answer event follows.
	/// </summary>
	public void ShowPrompt()
	{
		if (ShouldUniRatePromptForRating != null && !ShouldUniRatePromptForRating())
			return;
		if (OnPromptedForRating != null)
			OnPromptedForRating();
	}
}

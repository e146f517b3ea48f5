/*
 * Shows the button only when kUsingFB is set and the level isn't "tutorial"; a click outside the
 * tutorial refreshes users and resets UniRateListener.
 */
using TapDaq;
using UnityEngine;

public class ResetButton : MonoBehaviour
{
	void Start()
	{
		if (NetworkManager.kUsingFB && GameManager.Instance.GetCurrentStrongholdLevel() != "tutorial") {
			NGUITools.SetActive(gameObject, true);
		}else{
			NGUITools.SetActive(gameObject, false);
		}
	}

	void OnClick()
	{
		// Reset everything
		if (GameManager.Instance.GetCurrentStrongholdLevel() != "tutorial") 
		{
			// Either login flag is enough to refresh all users.
			if (NetworkManager.kUsingFB || NetworkManager.kUsingGC) //user is logged in
				NetworkManager.Instance.UpdateAllUsers();

			if (UniRateListener.instance)
				UniRateListener.instance.FullReset();
		}
	}
}

/*
 * A click toggles the assigned window between active and inactive, and does nothing when none is
 * assigned.
 */
using UnityEngine;

public class ShowColonyButton : MonoBehaviour 
{
	public GameObject window;

	void OnClick()
	{
		if(window == null)
		{
			return;
		}

		if(window.activeSelf)
		{
			NGUITools.SetActive(window, false);
		}
		else if(!window.activeSelf)
		{
			NGUITools.SetActive(window, true);
		}
	}
}

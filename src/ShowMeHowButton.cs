/*
 * Attaches a "show me how" button to a daily mission item or to a standalone show-me-how item. For
 * a mission, Update hides the button once the mission is completed, and a coroutine shows it again
 * when it is no longer completed. A click closes the current in-game panel, chooses the guide type
 * and starts it through ShowMeHowManager after logging the event.
 */
using System.Collections;
using UnityEngine;

public class ShowMeHowButton : MonoBehaviour
{
	public DailyMissionItem _dailyMissionItem;
	public ShowMeHowItem _showMeHowItem;

	private void Update()
	{
		if (_dailyMissionItem != null && _dailyMissionItem._mission != null)
		{
			// Runs every frame while shown; once hidden, the mission item waits for the mission to
			// become incomplete again and shows the button.
			if (gameObject.activeSelf && _dailyMissionItem._mission.DailyMissionCompleted)
			{
				gameObject.SetActive(false);
				// The coroutine runs on the mission item because coroutines on this button would
				// stop once it is deactivated.
				_dailyMissionItem.StartCoroutine(ShowWhenMissionIncomplete());
			}
			else if (!gameObject.activeSelf && !_dailyMissionItem._mission.DailyMissionCompleted)
			{
				gameObject.SetActive(true);
			}
		}
	}
	
	private IEnumerator ShowWhenMissionIncomplete()
	{
		while (_dailyMissionItem != null && _dailyMissionItem._mission != null && _dailyMissionItem._mission.DailyMissionCompleted)
			yield return null;
		// this != null catches a button destroyed while the coroutine was waiting.
		if (this != null && _dailyMissionItem != null && _dailyMissionItem._mission != null)
			gameObject.SetActive(true);
	}

	private void OnClick()
	{
		if (GUIManager.Instance == null || ShowMeHowManager.Instance == null)
			return;

		GUIManager.Instance.HideCurrentInGamePanel();
		
		ShowMeHowManager.ShowMeHow showMeHowType = ShowMeHowManager.ShowMeHow.NONE;
		// A mission item takes precedence over _showMeHowItem. With neither set, the type stays
		// NONE and that value is still logged and played.
		if (_dailyMissionItem)
		{
			if (BuildingManager.Instance)
			{
				// The active building is cleared before a mission-driven guide, and the guide type
				// comes from the mission itself.
				BuildingManager.Instance.activeBuilding = null;
			}
			showMeHowType = ShowMeHowManager.Instance.GetShowMeHowTypeOfMission(_dailyMissionItem._mission);
		}
		else if (_showMeHowItem)
		{
			showMeHowType = _showMeHowItem._showMeHowType;
			// A standalone item also supplies the target object that guides such as FinishNow read
			// from ShowMeHowManager.Target.
			ShowMeHowManager.Instance.Target = _showMeHowItem._objectRef;
		}
		
		PirateEventCreator.ShowMeHow(showMeHowType);
		ShowMeHowManager.Instance.Play(showMeHowType);
	}
}

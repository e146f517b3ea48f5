/*
 * Handles the claim button inside a mission or achievement list entry. Start copies the parent
 * MissionItem's id into any TutorialElement on this object. A click claims the rewards through
 * MissionManager for whichever parent entry exists, re-checks daily missions and spawns a reward
 * message box next to the button.
 */
using UnityEngine;

public class CollectMissionRewards : MonoBehaviour
{
	public UILabel	expAmount;
	public UILabel	skullsAmount;

	public void Start()
	{
		if (gameObject != null)
		{
			TutorialElement tutElement = gameObject.GetComponent<TutorialElement>();
			if (tutElement != null)
			{
				MissionItem missionItem = NGUITools.FindInParents<MissionItem>(gameObject);
				if (missionItem != null)
				{
					tutElement.descriptor.missionID = missionItem.missionId;
				}
			}
		}
	}

	/// <summary>
	/// Triggered when clicked.
	/// </summary>
	private void OnClick()
	{
		MissionItem item = NGUITools.FindInParents<MissionItem>(gameObject);
		if (item != null)
		{
			MissionManager.Instance.ReapTheRewards(item.missionId);
		}
		AchievementItem achItem;
		achItem = NGUITools.FindInParents<AchievementItem>(gameObject);
		if(achItem != null) {
			// The returned mission's level after claiming picks the finished-achievement icon,
			// which is then tinted half grey.
			BaseMission mission = MissionManager.Instance.ReapTheRewards(achItem._missionID);
			/*Update new level the reward icon*/
			achItem._award.spriteName = "Achievement_FINISHED_"+mission.CurrentLevel;
			achItem._award.color = new Color(0.5f,0.5f,0.5f,1f);
		}
		DailyMissionManager.Instance.CheckDailyMissions();
		
		// The message box is parented to this button's parent, so its fixed local position and 50x
		// scale are in that parent's space.
		GameObject messageBox = Instantiate(Resources.Load("GUITraditional/IAPRewardMessages/RewardAchievementGot")) as GameObject;
		messageBox.transform.parent = gameObject.transform.parent;
		messageBox.transform.localPosition = new Vector3(0, -480, 0);
		messageBox.transform.localScale = new Vector3(50,50,50);
	}
}

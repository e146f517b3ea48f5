/*
 * Holds the widget references for one raid mission row and the mission id that RaidCamp uses to
 * find it again. SetEnabled passes the state on to the start button. It also switches both
 * background sprites between their normal and sepia-faded versions.
 */
using UnityEngine;

public class RaidCampMissionItem : MonoBehaviour
{
	public StartRaidCampMission buttonScript;

	public string missionId;

	public UISprite bgLeft;

	public UISprite bgRight;

	public UISprite awardSprite;

	public UISprite skullIcon;

	public UILabel durationLabel;

	public UILabel nameLabel;

	public UILabel goldLabel;

	public UILabel rumLabel;

	public UILabel skullLabel;

	public GameObject queueBar;

	public RaidCamp parentPanel;

	public void SetEnabled(bool isEnabled)
	{
		if (buttonScript)
		{
			buttonScript.SetEnabled(isEnabled);
		}
		if (bgLeft)
		{
			bgLeft.spriteName = ((!isEnabled) ? "Stronghold-InstanceList_Mission_Left-SepiaFade" : "Stronghold-InstanceList_Mission_Left");
		}
		if (bgRight)
		{
			bgRight.spriteName = ((!isEnabled) ? "Stronghold-InstanceList_Mission_Right-SepiaFade" : "Stronghold-InstanceList_Mission_Right-Red");
		}
	}
}

/*
 * A component with only public fields, which Unity serializes so they can be assigned in the
 * Inspector.
 */
using UnityEngine;

public class AchievementItem : MonoBehaviour
{
	public string _missionID;
	public UILabel _name;
	public UILabel _description;
	public UILabel _progressLabel;
	public UISprite _award;
	public UISlider _progress;
	public UIButton _collectButton;
}

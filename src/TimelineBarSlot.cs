using UnityEngine;

/// <summary>
/// One day on the daily card game's streak timeline: the day number, whether the streak has
/// reached it, and a marker on the day the timeline centres on.
/// </summary>
public class TimelineBarSlot : MonoBehaviour
{
	public UILabel dayLabel;
	public UISprite background;
	public GameObject reachedMark;
	public GameObject currentMark;
	public Color reachedColor = Color.white;
	public Color openColor = Color.grey;

	/// <summary>
	/// day is the day this slot shows (days before the first are left blank), reachedDay the last
	/// day of the streak so far and currentDay the day that is marked.
	/// </summary>
	public void Init(int day, int reachedDay, int currentDay)
	{
		bool valid = day >= 1;
		bool reached = valid && day <= reachedDay;
		if (dayLabel != null)
		{
			dayLabel.text = valid ? day.ToString() : string.Empty;
		}
		if (background != null)
		{
			background.color = reached ? reachedColor : openColor;
		}
		if (reachedMark != null)
		{
			NGUITools.SetActive(reachedMark, reached);
		}
		if (currentMark != null)
		{
			NGUITools.SetActive(currentMark, valid && day == currentDay);
		}
	}
}

using UnityEngine;

/// <summary>
/// Progress bar shown over a building while it constructs, trains, heals or raids. The owning bar
/// (BaseBar) places it on screen and feeds it the progress and the time text.
/// </summary>
public class ConstructionBar : MonoBehaviour
{
	public UISlider slider;
	public UILabel timeLabel;

	private void Awake()
	{
		if (slider == null)
		{
			slider = GetComponentInChildren<UISlider>();
		}
		if (timeLabel == null)
		{
			timeLabel = GetComponentInChildren<UILabel>();
		}
	}

	/// <summary>
	/// Empties the bar and clears its text.
	/// </summary>
	public void Reset()
	{
		if (slider != null)
		{
			slider.value = 0f;
		}
		if (timeLabel != null)
		{
			timeLabel.text = string.Empty;
		}
	}

	public void UpdateBar(float value)
	{
		if (slider != null)
		{
			slider.value = Mathf.Clamp01(value);
		}
	}

	public void UpdateBar(float value, ref string text)
	{
		UpdateBar(value);
		if (timeLabel != null)
		{
			timeLabel.text = text;
		}
	}
}

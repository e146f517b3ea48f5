using UnityEngine;

/// <summary>
/// Button for the power saving mode in the graphics settings; status is the pending state (on
/// means the 30 frames per second cap), which the settings panel switches and applies.
/// </summary>
public class PowerConsumptionButton : MonoBehaviour
{
	public UILabel label;
	public bool status;

	private void Awake()
	{
		status = Application.targetFrameRate == 30;
	}

	public void UpdateLabel()
	{
		if (label != null)
		{
			label.text = Language.Get(status ? "SETTINGS_ON" : "SETTINGS_OFF", "UI");
		}
	}
}

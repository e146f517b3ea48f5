using UnityEngine;

/// <summary>
/// The HUD's one tooltip; it is closed on a touch in the world or when a panel opens.
/// </summary>
public class HUDElementTooltip : MonoBehaviour
{
	public static HUDElementTooltip tooltipInstance;

	public UILabel textLabel;

	private void Awake()
	{
		tooltipInstance = this;
	}

	private void OnDestroy()
	{
		if (tooltipInstance == this)
		{
			tooltipInstance = null;
		}
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}
}

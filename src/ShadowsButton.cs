using UnityEngine;

/// <summary>
/// On/off button for dynamic shadows in the graphics settings. A click flips the wanted state;
/// the settings panel applies it. Shadows are offered only from minQualityLevel up.
/// </summary>
public class ShadowsButton : MonoBehaviour
{
	public UILabel label;
	public UISprite background;
	public int minQualityLevel = 3;
	public bool wantedDynamicShadowState;

	private bool _available = true;

	private void Start()
	{
		if (QualitySetter.Instance != null)
		{
			wantedDynamicShadowState = QualitySetter.Instance.DynamicShadows;
		}
		UpdateLabel();
	}

	/// <summary>
	/// Enables the button for quality levels that allow shadows; below that the wanted state is
	/// off.
	/// </summary>
	public void CheckAvailability(int qualityLevel)
	{
		_available = qualityLevel >= minQualityLevel;
		if (!_available)
		{
			wantedDynamicShadowState = false;
		}
		Collider buttonCollider = GetComponent<Collider>();
		if (buttonCollider != null)
		{
			buttonCollider.enabled = _available;
		}
		if (background != null)
		{
			background.color = _available ? Color.white : Color.grey;
		}
		UpdateLabel();
	}

	private void OnClick()
	{
		if (!_available)
		{
			return;
		}
		wantedDynamicShadowState = !wantedDynamicShadowState;
		UpdateLabel();
	}

	private void UpdateLabel()
	{
		if (label != null)
		{
			label.text = Language.Get(wantedDynamicShadowState ? "SETTINGS_ON" : "SETTINGS_OFF", "UI");
		}
	}
}

using UnityEngine;

/// <summary>
/// Button for the shader quality in the graphics settings; it shows the pending level, which the
/// settings panel switches and applies.
/// </summary>
public class ShaderQualityButton : MonoBehaviour
{
	public UILabel label;
	public int qualityLevel = QualitySetter.ShaderLODLowest;

	private void Awake()
	{
		if (QualitySetter.Instance != null)
		{
			qualityLevel = QualitySetter.Instance.GetShaderQuality();
		}
	}

	public void UpdateLabel()
	{
		if (label != null)
		{
			label.text = Language.Get(qualityLevel >= QualitySetter.ShaderLODHighest ? "SETTINGS_HIGH" : "SETTINGS_LOW", "UI");
		}
	}
}

/*
 * Holds pending graphics choices (quality level, UI size, shader quality, dynamic shadows, power
 * consumption) in the panel and its buttons, and commits them only when the apply button is
 * clicked. Start seeds the pending values from the current settings and wires the click handlers,
 * and each handler edits one pending value and refreshes its label or button. LateUpdate compares
 * pending against live values every frame to enable the apply button. Apply pushes each differing
 * setting to QualitySetter, then restarts through GameManager.
 */
using System.Collections; // required for Coroutines
using UnityEngine;

public class GraphicsSettingsPanel: SettingsPopupPanel 
{
	public GraphicsApplyButton applyButton;
	public UILabel  qualityLabel;
	public UISprite increaseQualityButton;
	public UISprite decreaseQualityButton;
	
	public UILabel  uiSizeLabel;
	public UISprite increaseUiSizeButton;
	public UISprite decreaseUiSizeButton;
		
	public ShadowsButton dynamicShadowsButton;
	public PowerConsumptionButton powerConsumptionButton;
	public ShaderQualityButton shaderQualityButton;
	
	private int          qualitySetting;
	private int          shaderQualitySetting;
	/// <summary>
	/// Cached result of Changed from the latest LateUpdate; the apply handler ignores clicks while
	/// it is false.
	/// </summary>
	private bool         changed;
	
	private QualitySetter.DeviceScreenSize  uiSize = QualitySetter.DeviceScreenSize.BIG;
	
	protected override void Start ()
	{
		base.Start();
		
        if (applyButton) UIEventListener.Get(applyButton.gameObject).onClick += OnApplySettingsButtonClicked;
		
		// update back to correct settings
		qualitySetting       = QualitySettings.GetQualityLevel();
		shaderQualitySetting = QualitySetter.Instance.GetShaderQuality();
		uiSize               = QualitySetter.Instance.GetDeviceScreenSize();
		
		if (increaseQualityButton) UIEventListener.Get(increaseQualityButton.cachedGameObject).onClick   += OnIncreaseQualityButtonClicked;
		if (decreaseQualityButton) UIEventListener.Get(decreaseQualityButton.cachedGameObject).onClick   += OnDecreaseQualityButtonClicked;
		if (increaseUiSizeButton)  UIEventListener.Get(increaseUiSizeButton.cachedGameObject).onClick    += OnIncreaseUISizeButtonClicked;
		if (decreaseUiSizeButton)  UIEventListener.Get(decreaseUiSizeButton.cachedGameObject).onClick    += OnDecreaseUISizeButtonClicked;
		if (shaderQualityButton)   UIEventListener.Get(shaderQualityButton.gameObject).onClick           += OnShaderQualityButtonClicked;
		if (powerConsumptionButton)UIEventListener.Get(powerConsumptionButton.gameObject).onClick         += OnPowerConsumptionButtonClicked;
		
		// Runs after the pending values are read, so labels and arrow colours match the live
		// settings when the panel opens.
		UpdateAllLabels();
	}
	
	private void LateUpdate()
	{
		if (applyButton)
		{
			// Recomputed every frame after Update, so the apply button follows edits from every
			// handler and from the shadows button, whose wanted state is read in
			// DynamicShadowsChanged.
			changed = Changed();
			applyButton.SetEnabled(changed);
		}
	}
	
	private void UpdateAllLabels()
	{
		UpdateQualityLables();
		UpdateUiSizeLables();
		UpdateShaderQualityButtonState();
		UpdateShadowsButtonState();
		UpdatePowerConsumptionButtonState();
	}
	
    private void OnApplySettingsButtonClicked(GameObject obj)
    {
		// Guards against clicks while the button shows as disabled; the flag comes from the last
		// LateUpdate.
		if (changed == false)
			return;
		
        if (QualityLevelChanged())
        {
            QualitySetter.Instance.SetQuality(this.qualitySetting);            
        }

		if (UiSizeChanged())
		{
			QualitySetter.Instance.SetUISize(this.uiSize);
		}
        if (ShaderQualityChanged())
        {
            // Shader quality, shadows and power are toggles, so each is flipped only when its
            // pending value differs from the live one; calling them unconditionally would invert
            // settings the user left alone.
            QualitySetter.Instance.ToggleShaderQuality();
        }
        if (DynamicShadowsChanged())
        {
            QualitySetter.Instance.ToggleDynamicShadows();
        }
        if(PowerConsumptionChanged())
        {
            QualitySetter.Instance.TogglePowerConsumption();
        }
		
		// Runs after all differing settings have been pushed, whichever ones they were.
		GameManager.Instance.Restart();
    }

	
	private void UpdateShadowsButtonState()
	{
		if (dynamicShadowsButton)
			dynamicShadowsButton.CheckAvailability(qualitySetting);
	}
	
	private void UpdatePowerConsumptionButtonState()
	{
		if (powerConsumptionButton)
			powerConsumptionButton.UpdateLabel();
	}
	
	private void UpdateShaderQualityButtonState()
	{
		if (shaderQualityButton)
			shaderQualityButton.UpdateLabel();
	}
	
	public bool QualityLevelChanged()
	{
		return qualitySetting != QualitySettings.GetQualityLevel();
	}
	
	public bool UiSizeChanged()
	{
		return uiSize != QualitySetter.Instance.GetDeviceScreenSize();
	}
	
	public bool DynamicShadowsChanged()
	{
		if (dynamicShadowsButton == false)
			return false;
		
		return dynamicShadowsButton.wantedDynamicShadowState != QualitySetter.Instance.DynamicShadows;
	}
	
	public bool PowerConsumptionChanged()
	{
		if (powerConsumptionButton == false)
			return false;
		
		// The live power mode is inferred from the frame rate: exactly 30 counts as low power, so
		// a status of true stands for the low-power choice. For example, a targetFrameRate of 60
		// with status true reports a change.
		bool lowPower = (Application.targetFrameRate == 30);
		
		return (powerConsumptionButton.status != lowPower);
	}
	
	public bool ShaderQualityChanged()
	{
		if (shaderQualityButton == false)
			return false;
		
		return shaderQualityButton.qualityLevel != QualitySetter.Instance.GetShaderQuality();
	}
	
	/// <summary>
	/// Returns on the first differing setting; the order only decides which comparisons actually
	/// run.
	/// </summary>
	public bool Changed()
	{
		if (QualityLevelChanged())
			return true;
		
		if (UiSizeChanged())
			return true;
		
		if (ShaderQualityChanged())
			return true;
		
		if (DynamicShadowsChanged())
			return true;
		
		if (PowerConsumptionChanged())
			return true;
		
		return false;
	}
	
	
	// ---------   GUI Callbacks   --
	
	private void UpdateQualityLables()
	{
		if (qualityLabel)
			qualityLabel.text = Language.Get("SETTINGS_QUALITY" + QualitySetter.Instance.SettingsName[this.qualitySetting], "UI");
		
		if (increaseQualityButton)
			increaseQualityButton.color = qualitySetting >= (QualitySetter.Instance.SettingsName.Length -1) ? Color.gray : Color.white;
		
		if (decreaseQualityButton)
			decreaseQualityButton.color = qualitySetting <= 0 ? Color.gray : Color.white;
	}
	
	private void UpdateUiSizeLables()
	{
		if (uiSizeLabel)
		{
			// Any value other than BIG or SMALL falls back to the medium key.
			string size = "SIZE_MEDIUM";
			if (uiSize == QualitySetter.DeviceScreenSize.BIG)
			{
				size = "SIZE_BIG";
			}
			else if (uiSize == QualitySetter.DeviceScreenSize.SMALL)
			{
				size = "SIZE_SMALL";
			}
			
			uiSizeLabel.text = Language.Get("SETTINGS_UISIZE" + size, "UI");
		}
		
		if (increaseUiSizeButton)
			increaseUiSizeButton.color =  uiSize == QualitySetter.DeviceScreenSize.BIG ? Color.gray : Color.white;
		
		if (decreaseUiSizeButton)
			decreaseUiSizeButton.color =    uiSize == QualitySetter.DeviceScreenSize.SMALL ? Color.gray : Color.white;
	}
	private void OnIncreaseQualityButtonClicked(GameObject obj)
	{
		qualitySetting ++;
		
		int maxQualityLevel = QualitySetter.Instance.SettingsName.Length -1;
		if (qualitySetting >= maxQualityLevel)
		{
			qualitySetting = maxQualityLevel;
		}
		
		UpdateQualityLables();
		// Shadow availability depends on the pending quality level, so it is rechecked after each
		// step.
		UpdateShadowsButtonState();
	}
	private void OnDecreaseQualityButtonClicked(GameObject obj)
	{
		qualitySetting --;
		if (qualitySetting <= 0)
		{
			qualitySetting = 0;
		}

		UpdateQualityLables();
		UpdateShadowsButtonState();
	}
	
	private void OnIncreaseUISizeButtonClicked(GameObject obj)
	{
		int high = (int)QualitySetter.DeviceScreenSize.BIG;
		
		// Steps through the enum by its integer value and clamps at BIG, which relies on BIG being
		// the highest value and SMALL the lowest.
		int setting = (int)uiSize + 1;
		
		if (setting >= high)
		{
			setting = high;
		}
		
		uiSize = (QualitySetter.DeviceScreenSize)setting;
		UpdateUiSizeLables();
	}
	
	private void OnDecreaseUISizeButtonClicked(GameObject obj)
	{
		int low = (int)QualitySetter.DeviceScreenSize.SMALL;
		
		int setting = (int)uiSize - 1;
		
		
		if (setting <= low)
		{
			setting = low;
		}
		
		uiSize = (QualitySetter.DeviceScreenSize)setting;
		
		UpdateUiSizeLables();
	}
	
	
	private void OnShaderQualityButtonClicked(GameObject obj)
	{
		if (shaderQualityButton)
		{
			// Only the lowest and highest LOD are offered; any other value becomes lowest on the
			// first click.
			if (shaderQualityButton.qualityLevel == QualitySetter.ShaderLODLowest)
			{
				// high
				shaderQualityButton.qualityLevel = QualitySetter.ShaderLODHighest;
			}
			else
			{
				// low
				shaderQualityButton.qualityLevel = QualitySetter.ShaderLODLowest;
			}
			
			shaderQualityButton.UpdateLabel();
		}
	}
	private void OnPowerConsumptionButtonClicked(GameObject obj)
	{
		if (powerConsumptionButton)
		{
			// Only the pending status flips here; the live power mode changes on apply.
			powerConsumptionButton.status = ! powerConsumptionButton.status;
			powerConsumptionButton.UpdateLabel();
		}
	}
}

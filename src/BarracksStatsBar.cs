/*
 * Shows one stat as a name label, an icon, a whole-number amount and a slider fill; Awake sets the
 * icon and does the first refresh.
 */
using UnityEngine;

public class BarracksStatsBar : MonoBehaviour 
{
	public UILabel Label;
	public string Name = "DamageBar";
	public string ImageName = "icon_fire";
	public UILabel LabelAmount;
	private UISlider slider;
	public UISprite Image;
	
	public float MaxValue = 1.0f;
	public float CurrentValue;

	void Awake()
	{
		slider = GetComponent<UISlider>();
		SetImage(ImageName);
		Refresh();
	}
	public void SetImage(string imageName)
	{
		if (!Image)
			return;
		Image.spriteName = imageName;
		ToolKit.MakeProportional(Image, ToolKit.ProportionScale.Automatic);
	}

	public void Refresh()
	{
		if(Label)
			Label.text = Name;
		// The cast truncates, so a CurrentValue of 30.7 shows as 30.
		if(LabelAmount)
			LabelAmount.text = ((int)(CurrentValue)).ToString();
		
		// Fill is CurrentValue/MaxValue clamped to 0..1; for example, 30 of 120 gives 0.25.
		if (slider)
		 	slider.value = Mathf.Clamp01(CurrentValue/MaxValue);
	}
}

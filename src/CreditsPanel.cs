/*
 * Sets the header and credits labels, when assigned, to localized text after the base panel's
 * start.
 */
using UnityEngine;

public class CreditsPanel : SettingsPopupPanel
{
	public UILabel headerLabel;
	public UILabel creditsLabel;
	
	protected override void Start()
	{
		base.Start();
		
		if(headerLabel)
			headerLabel.text = Language.Get("CREDITS_TITLE","Popups");
		
		if(creditsLabel)
			creditsLabel.text = Language.Get("CREDITS_TEXT","Popups");
		
	}
}

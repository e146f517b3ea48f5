/*
 * Two-click button that finishes a running upgrade at once. The first click changes the label to
 * CONFIRM and switches the NGUI click sound to the construction clip. The second click resets the
 * label, restores the plain click sound and finishes the upgrade through the owning panel three
 * levels up or, without one, through UnitManager. Losing selection resets only the label and the
 * flag; the panel is not told.
 */
using UnityEngine;

public class UpgradeUnitInstaFinishButton : UIButton
{
	private UpgradeUnitPanel panel;
	public UnitTypes unitType;
	public UpgradeType upgradeType;
	
	private bool waitingForConfirm = false;
	private UILabel text;
	
	void Awake(){
		Transform parent = transform;
		
		if (parent.parent != null && parent.parent.parent != null) {
			panel = parent.parent.parent.gameObject.GetComponent<UpgradeUnitPanel> ();
		}
		
		if((text = GetComponentInChildren<UILabel>())){
			text.text = Language.Get ("FINISH");
		}

		UIPlaySound sound = GetComponent<UIPlaySound>();
		
		if(sound){
			sound.audioClip = Instantiate(Resources.Load("click")) as AudioClip;
		}
	}
	
	protected override void OnSelect(bool isSelected)
	{
		if (!isSelected)
		{
			ResetConfirmation();
		}
	}
	
	protected override void OnClick()
	{
		if(!waitingForConfirm){
			StartConfirmation ();
			waitingForConfirm = true;

			UIPlaySound sound = GetComponent<UIPlaySound>();
			
			if(sound){
				// From here until the confirming click, the button's click sound is the
				// construction clip.
				sound.audioClip = Resources.Load("vr_construction_start") as AudioClip;
			}
		}
		else
		{
			ResetConfirmation();

			if(panel){
				panel.FinishUpgradeInstantly();
			}else{
				UnitManager.Instance.InstantFinishUpgrade(unitType, upgradeType);
			}

			UIPlaySound sound = GetComponent<UIPlaySound>();
			
			if(sound){
				sound.audioClip = Resources.Load("click") as AudioClip;
			}
		}
	}
	
	public void ResetConfirmation()
	{
		waitingForConfirm = false;
		if (text)
		{
			text.text = Language.Get ("FINISH");
		}
	}
	
	private void StartConfirmation()
	{
		if(text){
			text.text = Language.Get ("CONFIRM");
		}
	}
}

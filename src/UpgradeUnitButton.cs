/*
 * Turns an upgrade press into a two-step confirm. The first click changes the label to CONFIRM and
 * tells the owning panel. The second click starts the upgrade through that panel or, if no panel
 * was found, directly through UnitManager. Losing selection cancels a pending confirmation.
 */
using UnityEngine;

public class UpgradeUnitButton : UIButton 
{
	private UpgradeUnitPanel panel;

	public UnitTypes unitType;
	public UpgradeType upgradeType;

	private bool waitingForConfirm = false;
	private UILabel text;
	
	void Awake(){
		Transform parent = transform;
		
		// The owning panel is looked for exactly three levels up. If the hierarchy is shallower or
		// has no panel there, panel stays null and the confirmed click calls UnitManager directly.
		if (parent.parent != null && parent.parent.parent != null) {
			panel = parent.parent.parent.gameObject.GetComponent<UpgradeUnitPanel> ();
		}

		if((text = GetComponentInChildren<UILabel>())){
			text.text = Language.Get("UPGRADE");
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
			AudioManager.sharedInstance.PlaySound("click", true);

			StartConfirmation ();
			waitingForConfirm = true;

			if(panel){
				panel.WaitingForConfirm();
			}
		}
		else
		{
			ResetConfirmation();

			AudioManager.sharedInstance.PlaySound("vr_construction_start", true);

			if(panel){
				panel.StartUpgrade();
			}else{
				UnitManager.Instance.StartUpgrading(unitType, upgradeType);
			}
		}
	}

	public void ResetConfirmation()
	{
		waitingForConfirm = false;
		if (panel)
		{
			panel.CancelConfirm ();
		}
		if (text)
		{
			text.text = Language.Get ("UPGRADE");			
		}
	}

	private void StartConfirmation()
	{
		if(text){
			text.text = Language.Get ("CONFIRM");
		}
	}
}

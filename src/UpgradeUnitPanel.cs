/*
 * Drives one forge row for a single unit type and upgrade type, reading levels, stats and timers
 * from UnitManager and the blacksmith level from BuildingManager. Init must run first: it finds
 * the child widgets by name, stores the owning blacksmith panel and calls Refresh. Refresh
 * rebuilds the row and, while an upgrade runs, starts the Poller coroutine, which redraws
 * countdown, progress bar and instant-finish price every tenth of a second and refreshes again
 * once the upgrade ends. The buttons call WaitingForConfirm, CancelConfirm, StartUpgrade and
 * FinishUpgradeInstantly.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;

public class UpgradeUnitPanel : MonoBehaviour {
	public UnitTypes unitType;
	public UpgradeType upgradeType;
	
	/// <summary>
	/// Set by WaitingForConfirm and cleared by CancelConfirm and StartUpgrade; SetUpgradeAmount
	/// reads it to show or hide the bonus-to-add label.
	/// </summary>
	private bool showConfirm = false;
	internal BuildingBlacksmithPanel blacksmithPanel;
	
	private UILabel titleField;
	private UISprite sprite;
	private LevelBar barIndicator;
	
	private UILabel goldPriceField;
	
	private UISlider progressBar;
	private UILabel progressPercentageLabel;
	
	private UILabel upgradeBonusField;
	private UILabel upgradeBonusToAddField;
	
	private UpgradeUnitButton button;
	private GameObject buttonBg;
	
	private GameObject quickFinishBG;
	private UILabel quickFinishPriceField;
	
	/// <summary>
	/// Cached result of UnitManager.IsUpgrading. The Poller loop runs while it is true and re-reads
	/// it after each wait.
	/// </summary>
	private bool upgrading;
	
	/// <summary>
	/// True while a Poller run is active, so Refresh starts no second one.
	/// </summary>
	private bool pollerRunning;
	
	private GameObject infoMsgBoxContainer;
	private UILabel infoMsgBoxLabel;
	private GameObject infoMsgBox;
	private UILabel infoMsgBoxMessage;
	
	/// <summary>
	/// Refilled with the localized UPGRADING text at the start of each Poller run; the time builder
	/// is cut back to this length on every tick.
	/// </summary>
	string BASE_PROGRESS_TIME_MSG = string.Empty;

	public void Init(BuildingBlacksmithPanel panel){

		blacksmithPanel = panel;
		
		// Each widget is found by child name. A missing child leaves its field null, and the
		// setters below skip null fields.
		Transform t = transform.FindChild ("Header_01");
		if (t != null && t.gameObject != null) {
			titleField = t.gameObject.GetComponent<UILabel> ();
			titleField.text = GetName(unitType);
		}
		
		t = transform.FindChild ("Icon_01");
		if (t != null && t.gameObject != null) {
			sprite = t.gameObject.GetComponent<UISprite> ();
			sprite.spriteName = GetSprite(upgradeType);
		}
		
		t = transform.FindChild ("Info");
		if(t != null && t.gameObject != null)
		{
			infoMsgBoxContainer = t.gameObject;
			infoMsgBoxLabel = infoMsgBoxContainer.GetComponentInChildren<UILabel>();
		}
		
		barIndicator = GetComponentInChildren<LevelBar>();

		t = transform.FindChild ("ProgressBar");
		if (t != null && t.gameObject != null) {
			progressBar = t.gameObject.GetComponent<UISlider>();
			t = progressBar.gameObject.transform.FindChild ("Remaining_time");
			if(t != null && t.gameObject != null){
				progressPercentageLabel = t.gameObject.GetComponent<UILabel>();
			}
		}
		
		t = transform.FindChild ("Value_01");
		if (t != null && t.gameObject != null) {
			upgradeBonusField = t.gameObject.GetComponent<UILabel> ();
		}

		t = transform.FindChild ("Value_02");
		if(t != null && t.gameObject != null){
			upgradeBonusToAddField = t.gameObject.GetComponent<UILabel>();
		}
		
		t = transform.FindChild ("Button");
		if (t != null && t.gameObject != null) {
			buttonBg = t.gameObject;
			button = t.gameObject.GetComponentInChildren<UpgradeUnitButton> ();
			t = buttonBg.transform.FindChild ("Price");
			if (t != null && t.gameObject != null) {
				goldPriceField = t.gameObject.GetComponent<UILabel> ();
			}
		}
		
		t = transform.FindChild ("QuickFinish");
		if (t != null && t.gameObject != null) {
			quickFinishBG = t.gameObject;
			t = quickFinishBG.transform.FindChild ("Price");
			if (t != null && t.gameObject != null) {
				quickFinishPriceField = t.gameObject.GetComponent<UILabel> ();
			}
		}
		
		t = infoMsgBoxContainer != null ? infoMsgBoxContainer.transform.FindChild("Info_Msg") : null;
		if (t != null)
		{
			infoMsgBox = t.gameObject;
			infoMsgBoxMessage = infoMsgBox.GetComponentInChildren<UILabel>();
			infoMsgBox.SetActive(false);
		}

		Refresh();
	}
	
	public void StartUpgrade(){
		// Panels whose unit type is NONE do nothing here.
		if(unitType != UnitTypes.NONE){
			if(UnitManager.Instance != null){
				UnitManager.Instance.StartUpgrading(unitType, upgradeType, this);
				showConfirm = false;	

				if(blacksmithPanel){
					blacksmithPanel.StartedUpgrade(unitType, upgradeType);
				}
				Refresh();
			}
		}
	}
	
	internal void FinishUpgradeInstantly(){
		// Finishes whichever upgrade UnitManager reports as running, taking unit and upgrade type
		// from it rather than from this panel's own fields.
		UnitUpgrade upgradingUpgrade = UnitManager.Instance.GetUpgradeUpgrading ();
		if(UnitManager.Instance != null){
			UnitManager.Instance.InstantFinishUpgrade(upgradingUpgrade.unitType, upgradingUpgrade.upgradeType);
			Refresh ();
			if(!pollerRunning){
				blacksmithPanel.FinishedUpgrade(upgradingUpgrade.unitType);
			}
		}
	}
	
	public string GetSprite(UpgradeType type){
		// Matches on the lowercased enum name, and any name not matched falls back to the damage
		// icon. FIRST_MAID gets the armor icon in place of hitpoints.
		string typeStr = type.ToString ().ToLower ();
		if(typeStr == "damage"){
			return "icon_damage";
		}else if(typeStr == "hitpoints"){
			if(unitType == UnitTypes.FIRST_MAID){
				return "icon_armor";
			}else{
				return "icon_hitpoints";
			}
		}else if(typeStr == "movementspeed"){
			return "icon_speed";
		}
		
		return "icon_damage";
	}
	
	public string GetName(UnitTypes unitType){
		// The label comes from the upgradeType field; the parameter only picks armor or health for
		// hitpoints. An unmatched type returns its lowercase name without localization.
		string typeStr = upgradeType.ToString ().ToLower ();
		if(typeStr == "damage"){
			return Language.Get ("DAMAGE");
		}else if(typeStr == "hitpoints"){
			if(unitType == UnitTypes.FIRST_MAID){
				return Language.Get ("ARMOR");
			}else{
				return Language.Get ("HEALTH");
			}
		}else if(typeStr == "movementspeed"){
			return Language.Get ("SPEED");
		}
		
		return typeStr;
		
	}
	
	public void Refresh()
	{
		// Level is the stored upgrade count, or 0 when the unit or upgrade type has no entry yet.
		// Example: a stored 2 shows 3 on the level bar, reads the stats for levels 2 and 3, and
		// prices the row with level 3's rumPrice.
		int level = 0;
		System.Collections.Generic.Dictionary<UnitTypes, System.Collections.Generic.Dictionary<UpgradeType, int>> upgrades = UnitManager.Instance.PlayerUpgrades;
		if(upgrades.ContainsKey(unitType) && upgrades[unitType].ContainsKey(upgradeType)){
			level = upgrades[unitType][upgradeType];
		}
		SetLevel(level+1);
		
		UpgradeStat nextLevelStat = UnitManager.Instance.GetUpgradeStat(unitType, upgradeType, level+1);
		UpgradeStat currentLevelStat = UnitManager.Instance.GetUpgradeStat(unitType, upgradeType, level);
		
		
		// A missing stat on either side is passed as 0; with no next-level stat the price shows 0.
		if(currentLevelStat != null && nextLevelStat != null){
			SetUpgradeAmount(currentLevelStat.amount,nextLevelStat.amount);
			SetPrice(nextLevelStat.rumPrice);
		}else if(currentLevelStat != null){
			SetPrice(0);
			SetUpgradeAmount(currentLevelStat.amount,0);
		}else if(nextLevelStat != null){
			SetPrice(nextLevelStat.rumPrice);
			SetUpgradeAmount(0,nextLevelStat.amount);
		}else{
			SetPrice(0);
			SetUpgradeAmount(0,0);
		}

		// Stays true when CheckRequirements passes. It is cleared only when the blacksmith level
		// blocks the next upgrade, which shows the requirement box and a disabled button.
		bool lockedByMaxLevel = true;
		
		string infoMessage = string.Empty;
		if(CheckRequirements(level, ref infoMessage)){
			if(upgradeType == UpgradeType.Damage){
				if(unitType == UnitTypes.FIRST_MAID){
					infoMessage = Language.Get ("UPDATE_THIRD_GREENBOTTLE");
				}else{
					infoMessage = Language.Get("UPDATE_BLACKSMITH_TO_UPGRADE");
				}
			}else if(upgradeType == UpgradeType.Hitpoints){
				infoMessage = Language.Get("UPDATE_HEALTH_ON_WAVE");
			}else if(upgradeType == UpgradeType.MovementSpeed){
				infoMessage = Language.Get("UPDATE_SPEED_ON_WAVE");
			}
			
			// Requirements met: the message box is hidden, and the info label shows a hint chosen
			// by upgrade type.
			if (infoMsgBox) infoMsgBox.SetActive(false);
			SetInfoText(infoMessage);
		}else{
			lockedByMaxLevel = false;
			if (infoMsgBox)
			{
				infoMsgBox.SetActive(true);
				infoMsgBoxMessage.text = infoMessage;
			}
			SetInfoText(infoMessage);
		}
			
		upgrading = UnitManager.Instance.IsUpgrading(unitType, upgradeType);
		if(!upgrading){

			if(progressBar != null){
				NGUITools.SetActive(progressBar.gameObject, false);
			}
			
			if(buttonBg != null){
				// Not blocked: the button shows only while the current level is below the maximum,
				// taken from the level bar or else 10. Example without a bar: stored level 9 gives
				// current 10, so the button is hidden.
				if(lockedByMaxLevel){

					// Fix for non upgradeable units
					const int defaultMaxLevel = 10;
					int maxLevel = defaultMaxLevel;					
					int currentLevel = level+1;
					if(barIndicator) {
					    maxLevel = barIndicator.LevelCount;
						currentLevel = barIndicator.CurrentLevel;
					}
					NGUITools.SetActive(buttonBg, (currentLevel < maxLevel));
					if(button != null){
						button.isEnabled = true;
					}
				}else{
					NGUITools.SetActive(buttonBg, true);
					if(button != null){
						button.isEnabled = false;
					}
				}
				
			}

			if(quickFinishBG != null){
				NGUITools.SetActive(quickFinishBG, false);
			}

			if(infoMsgBoxContainer != null){
				NGUITools.SetActive(infoMsgBoxContainer.gameObject, true);
			}

			if(barIndicator) {
				barIndicator.HighlightNextLevel = false;
			}
		}else{

			if(progressBar != null){
				NGUITools.SetActive(progressBar.gameObject, true);
			}
			
			if(infoMsgBoxContainer != null){
				NGUITools.SetActive(infoMsgBoxContainer.gameObject, false);
			}
			
			if(buttonBg != null){
				NGUITools.SetActive(buttonBg, false);
			}
			if(quickFinishBG != null){
				NGUITools.SetActive(quickFinishBG, true);
			}

			if(barIndicator) {
				barIndicator.HighlightNextLevel = true;
			}

			if(!pollerRunning){
				StartCoroutine(Poller());
			}
		}
	}
	
	private void OnEnable(){
		// Coroutines stop when the GameObject is deactivated, so re-enabling restarts the
		// countdown. If nothing is upgrading, the loop is skipped and the row is refreshed at
		// once.
		StartCoroutine(Poller ());
	}
	
	IEnumerator Poller(){
		pollerRunning = true;
		bool wasUpgrading = upgrading;
		TimeSpan timeLeft = new TimeSpan(0);
		
		BASE_PROGRESS_TIME_MSG = Language.Get("UPGRADING");
		StringBuilder timeBuilder = new StringBuilder(BASE_PROGRESS_TIME_MSG, 32);
		
		while(upgrading){		
			// format the string
			timeBuilder.Length = BASE_PROGRESS_TIME_MSG.Length;

			timeLeft = UnitManager.Instance.GetUpgradeTimeLeft(unitType, upgradeType);

			// The instant-finish price is derived by NetworkManager from the remaining minutes,
			// which may be fractional.
			int instantFinishPrice = QuabefenAppParameters.AmountToSkulls(timeLeft.TotalMinutes, QuabefenAppParameters.ResourceToSkullsType.TIME, false);
			SetInstantFinishPrice(instantFinishPrice);

			float secondsLeft = (float)timeLeft.TotalSeconds;
			// don't go below 0
			secondsLeft = Mathf.Max(secondsLeft, 0);
			// Example: a 600 s upgrade with 150 s left gives 1 - 150/600 = 0.75.
			float progressFraction = 1f - (secondsLeft / UnitManager.Instance.GetUpgradeDuration(unitType, upgradeType));
			// don't go above 1
			progressFraction = Mathf.Clamp01(progressFraction);

			if(progressBar != null){
				progressBar.value = progressFraction;
			}
			
			// Days show only when positive. Hours show when days or hours are positive, and
			// minutes when hours or minutes are. Seconds always show. Example: 1 h 0 m 5 s shows
			// hours, a 0 for minutes and 5 seconds, each followed by its localized suffix.
			timeBuilder.Append(' ');
			if (timeLeft.Days > 0) {
				timeBuilder.Append(timeLeft.Days);
				timeBuilder.Append(Language.Get("_D")+" ");
			}
			if(timeLeft.Hours > 0 || timeLeft.Days > 0){
				timeBuilder.Append(timeLeft.Hours);
				timeBuilder.Append(Language.Get("_H")+" ");
			}
			if(timeLeft.Minutes > 0 || timeLeft.Hours > 0){
				timeBuilder.Append(timeLeft.Minutes);
				timeBuilder.Append(Language.Get("_M")+" ");
			}
			timeBuilder.Append(timeLeft.Seconds);
			timeBuilder.Append(Language.Get("_S"));

			if(progressPercentageLabel != null){
				progressPercentageLabel.text = timeBuilder.ToString();
			}
			
			yield return new WaitForSeconds(0.1f);
			upgrading = UnitManager.Instance.IsUpgrading(unitType, upgradeType);
		}
		
		// Reached once UnitManager no longer reports the upgrade. The row switches back to its
		// idle layout, and the blacksmith panel is told which unit finished.
		pollerRunning = false;
		Refresh();
		if(wasUpgrading && blacksmithPanel){
			blacksmithPanel.FinishedUpgrade(unitType);
		}
	}
	
	public void SetMaxLevel(int maxLevel){
		if(barIndicator) barIndicator.LevelCount = maxLevel;
	}
	
	public void SetLevel(int newLevel){
		if(barIndicator) barIndicator.Level = newLevel;
	}
	
	public void SetPrice(int newPrice){
		if(goldPriceField != null){
			goldPriceField.text = newPrice.ToString();
		}
	}
	
	public void SetInstantFinishPrice(int newPrice)
	{
		if(quickFinishPriceField != null)
		{
			// Any price below 1 shows the localized FREE text in place of a number.
			if(newPrice < 1)
			{
				quickFinishPriceField.text = Language.Get("FREE");
			}
			else
			{
				quickFinishPriceField.text = newPrice.ToString();
            }
        }
	}
	
	public void SetUpgradeAmount(int current, int toAdd){

		UnitStat unitStats = UnitManager.Instance.GetUnitStats (unitType);
		float defaultEffectValue = 0;

		// Base unit stat for this upgrade type; the upgrade amounts are added on top of it.
		if(upgradeType == UpgradeType.Hitpoints){
			defaultEffectValue = unitStats.maxHitpoints;
		}else if(upgradeType == UpgradeType.MovementSpeed){
			defaultEffectValue = (float)unitStats.walkSpeed;
		}else if(upgradeType == UpgradeType.Damage){
			defaultEffectValue = unitStats.damage;
		}

		if(upgradeBonusField != null){
			// Speed amounts are in hundredths. Example: base walk speed 2.5 with current 50 shows
			// 3.
			if(upgradeType == UpgradeType.MovementSpeed)
				upgradeBonusField.text = (defaultEffectValue+((float)current/100)).ToString();
			else
				upgradeBonusField.text = (defaultEffectValue+current).ToString ();
				
		}

		if(upgradeBonusToAddField != null){
			NGUITools.SetActive(upgradeBonusToAddField.gameObject, showConfirm);
			// Shows the step to the next level, for example current 10 and next 15 give +5, with %
			// appended for speed.
			upgradeBonusToAddField.text = "+"+(toAdd-current).ToString();
			if(upgradeType == UpgradeType.MovementSpeed)
				upgradeBonusToAddField.text += "%";
		}
	}
	
	public void WaitingForConfirm(){
		if(blacksmithPanel){
			blacksmithPanel.StartedConfirm(unitType, upgradeType);
		}
		showConfirm = true;
		if(upgradeBonusToAddField != null){
			NGUITools.SetActive(upgradeBonusToAddField.gameObject, showConfirm);
		}
	}
	
	public void SetInfoText(string msg)
	{
		if(infoMsgBoxLabel != null)
		{
			infoMsgBoxLabel.text = msg;
		}
	}
	
	private bool CheckRequirements(int level, ref string msg)
	{
		int blackSmithLevel = BuildingManager.Instance.GetBuildingLevel(eBuildingType.BLACKSMITH); 
		
		// Level 3 and above needs blacksmith level 2, and level 6 and above needs blacksmith level
		// 3. The first failing rule fills #LEVEL# in the message. Example: level 6 with blacksmith
		// level 1 asks for level 2 first.
		if(level >= 3 && blackSmithLevel < 2)
		{
			msg = Language.Get("UPDATE_BLACKSMITH_TO_UPGRADE").Replace("#LEVEL#","2");
			return false;
		}
		else if(level >= 6 && blackSmithLevel < 3)
		{
			msg = Language.Get("UPDATE_BLACKSMITH_TO_UPGRADE").Replace("#LEVEL#","3");
			return false;
		}
		
		return true;
	}
	
	public void CancelConfirm()
	{
		if(blacksmithPanel){
			blacksmithPanel.FinishedConfirm(unitType, upgradeType);
		}
		showConfirm = false;
		
		if(upgradeBonusToAddField != null){
			NGUITools.SetActive(upgradeBonusToAddField.gameObject, showConfirm);
		}
	}
}

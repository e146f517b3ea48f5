/*
 * Exposes the mansion's gold and rum storage figures and shows a pulsing on-screen mission
 * indicator over it. setMissionIndicatorVisible creates the indicator through GUIManager and links
 * it back to this building. It refuses only when a current level is known and is not a stronghold.
 * LateUpdate keeps the indicator at the building's projected screen position. Hiding the indicator
 * or disabling the building destroys it.
 */
using System;
using UnityEngine;

public class BuildingMansion : Building
{
	public GameObject missionIndicatorEffect;

	private GameObject missionIndicatorInstance;
	public float MissionIndicatorHeight = 5.5f;
	
	public bool missionIndicatorVisible()
	{
		return missionIndicatorInstance != null;
	}

	#region Properties
	public override string GetValueString()
	{
		return Language.Get("BUILDING_MANSION_GOLD_DETAIL").Replace("[GOLD_AMOUNT]", Data.GoldAmount.ToString()).Replace("[GOLD_STORAGE_SPACE]", Data.GetGoldStorageSpace(true).ToString());
	}

	public override float GetValueMin()
	{
		return 0f;
	}

	public override float GetValueMax()
	{
		return Data.GetGoldStorageSpace(true);
	}

	public override float GetValueCurrent()
	{
		return Data.GoldAmount;
	}

	// Gold
	public override bool HasGoldStorageSpace() { return true; }
	public override int  GetGoldStorageMaxSpace() { return Data.GetGoldStorageSpace(true); }
	/// <summary>
	/// Space left is capacity minus stored gold, e.g. 1000 capacity with 400 stored gives 600.
	/// </summary>
	public override int  GetGoldStorageSpaceLeft() { return Data.GetGoldStorageSpace(true) - Data.GoldAmount; }
	public override int  GetGoldAmountInStorage() { return Data.GoldAmount; }

	// Rum
	public override bool HasRumStorageSpace()      { return true; }
	public override int  GetRumStorageMaxSpace()   { return Data.RumStorageSpace; }
	public override int  GetRumStorageSpaceLeft()  { return Data.RumStorageSpace - Data.RumAmount; }
	public override int  GetRumAmountInStorage()   { return Data.RumAmount; }
	#endregion
	
	#region Building Data/State

	public override void Start()
	{
		base.Start();

		AllowAnimationCulling = false;

		// Missions are checked after base.Start, and only when a current level exists and is a
		// stronghold.
		if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType == LevelType.STRONGHOLD) {
			MissionManager.Instance.CheckMissions();
		}
	}

	public void OnDisable() {
		if (missionIndicatorInstance != null) {
			GameObject.Destroy(missionIndicatorInstance);
			// Clearing the field lets a later show call create a new indicator instead of
			// returning early.
			missionIndicatorInstance = null;
		}
	}

	protected override void LateUpdate() {
		base.LateUpdate();

		if (missionIndicatorInstance != null && missionIndicatorInstance.activeSelf) {
			// Anchors on centerAnchor when assigned, otherwise on the building's own position,
			// then raises it by MissionIndicatorHeight world units before projecting to screen.
			Vector3 p = !centerAnchor ? cachedTransform.position : centerAnchor.position;
			Vector3 p2 = ToolKit.GetPositionOnScreen(p + Vector3.up * MissionIndicatorHeight);
			missionIndicatorInstance.transform.localPosition = new Vector3(p2.x, p2.y, 0);
		}
	}

	#endregion

	internal void setMissionIndicatorVisible(bool enable) {
		// With no GameManager or no current level the call goes ahead; only a known non-stronghold
		// level blocks it.
		if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null && GameManager.Instance.CurrentLevel.LevelType != LevelType.STRONGHOLD) {
			return;
		}

		if (enable) {
			if (missionIndicatorInstance != null)
				return;

			missionIndicatorInstance = GUIManager.Instance.AddMissionIndicator();
			// AddMissionIndicator can yield nothing, in which case no link or tween is set up.
			if (missionIndicatorInstance) {
				MissionIndicator missionInd = missionIndicatorInstance.GetComponent<MissionIndicator>();
				if (missionInd) {
					missionInd.Building = this;
				}

				TweenScale tF = null;
				tF = missionIndicatorInstance.GetComponent<TweenScale>();
				if (tF == null) {
					tF = missionIndicatorInstance.AddComponent<TweenScale>();
				}
				if (tF != null) {
					// Pulses between 0.85 and 1.25 scale, one second each way, after a random
					// start delay of 0.5 to 1 second.
					tF.from = new Vector3(0.85f, 0.85f, 0.85f);
					tF.to = new Vector3(1.25f, 1.25f, 1.25f);
					tF.duration = 1f;
					tF.style = UITweener.Style.PingPong;
					tF.method = UITweener.Method.BounceOut;
					tF.ResetToBeginning();
					tF.enabled = true;
					tF.delay = UnityEngine.Random.Range(0.5f, 1f);
				}
			}
		} else {
			if (missionIndicatorInstance != null) {
				GameObject.Destroy(missionIndicatorInstance);
				missionIndicatorInstance = null;
			}
		}
	}
}

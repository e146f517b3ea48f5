/*
 * Adjusts the hit points of enemy walls and storage-type buildings by the shop's defense buffs,
 * and keeps a buff indicator over friend or enemy shops. Start subscribes to buff and
 * building-destroyed events and adds the indicator when the stronghold shop buff is active. An
 * enemy shop scales every qualifying building up once on its first Update, and again when new buff
 * data arrives in an enemy stronghold. When the shop itself is destroyed, it divides the factor
 * back out. OnDestroy and HandleOnBuildingDestroyed share the work of removing the subscriptions.
 */
using System;
using UnityEngine;

public class BuildingBuffShop : Building
{
	/// <summary>
	/// When false, the next Update runs the one-time refresh; Start sets it true for non-enemy
	/// shops, so only enemy shops ever do that refresh.
	/// </summary>
	bool m_bDoUpdate = false;
	/// <summary>
	/// Passed to GetBuffPercentage; RefreshAllBuildingsHighlight sets it false on stronghold levels
	/// and true on raids.
	/// </summary>
	bool m_bIsDefendingNpcBase;
	public UnityEngine.Object indicatorPrefab;

	/// <summary>
	/// The indicator that GUIManager shows over this shop, once added.
	/// </summary>
	GameObject m_SBuildingIndicator
	{
		get { return GUIManager.Instance != null ? GUIManager.Instance.GetBuildingIndicator(this) : null; }
	}
	
	#region Initialization
	override public void Start()
	{
		base.Start();
		BuffManager.OnPlayerStateChanged += HandleOnBuffDataReceived;
		BuildingManager.onBuildingDestroyed += HandleOnBuildingDestroyed;
		
		if (!this.enemyBuilding)
			m_bDoUpdate = true;
		else
			BuffManager.OnStopCountDown += HandleOnBuffsChanged;
			
		if (this.friendBuilding || this.enemyBuilding)
		{
			if ((GUIManager.Instance != null) && (BuffManager.Instance != null) 
				&& BuffManager.Instance.SatisfiesActiveBuff(BuffCategory.BUFF_SHOP_STRONGHOLD) 
				&& (indicatorPrefab != null))
			{
				GUIManager.Instance.AddBuildingIndicator(this, ref indicatorPrefab, false);
			}
		}
	}
	
	/// <summary>
	/// Shows the indicator while the stronghold shop buff is active on a friend or enemy shop, and
	/// hides it in every other case.
	/// </summary>
	void HandleOnBuffsChanged()
	{
		if ((this.friendBuilding || this.enemyBuilding) && (BuffManager.Instance != null))
			NGUITools.SetActive(m_SBuildingIndicator, BuffManager.Instance.SatisfiesActiveBuff(BuffCategory.BUFF_SHOP_STRONGHOLD));
		else
			NGUITools.SetActive(m_SBuildingIndicator, false);
	}

	
	override public void OnDestroy()
	{
		// Skipped for a building already marked Destroyed; HandleOnBuildingDestroyed makes the
		// same removals when the destroy event names this shop.
		if (!Destroyed) {
			BuffManager.OnPlayerStateChanged -= HandleOnBuffDataReceived;
			BuildingManager.onBuildingDestroyed -= HandleOnBuildingDestroyed;
			
			if (this.friendBuilding || this.enemyBuilding)
			{
				BuffManager.OnStopCountDown -= HandleOnBuffsChanged;
			}
		}

		// Losing an enemy shop changes the defense buffs, so the buff data is recalculated.
		if (this.enemyBuilding && (BuffManager.Instance != null))
		{
			BuffManager.Instance.RefreshDefenseBuffData();
		}
		
		if (this.friendBuilding || this.enemyBuilding)
		{
			if ((GUIManager.Instance != null) && (m_SBuildingIndicator != null))
				GUIManager.Instance.HideBuildingIndicator(this);
		}
		
		base.OnDestroy();
	}
	#endregion
	
	#region Invent callbacks
	void HandleOnBuildingDestroyed(Building building)
	{
		if (building != this)
			return;
		
		BuffManager.OnPlayerStateChanged -= HandleOnBuffDataReceived;
		BuildingManager.onBuildingDestroyed -= HandleOnBuildingDestroyed;
			
		if (this.friendBuilding || this.enemyBuilding)
		{
			BuffManager.OnStopCountDown -= HandleOnBuffsChanged;
		}
		// When an enemy shop falls, the factor is divided back out of every enemy wall and storage
		// building before the defense data is refreshed.
		if (enemyBuilding) {
			//clear all buildings of buff
			for (int i=0; i<Building.AllInstances.Count; i++) {

				RefreshBuffAndHealth(Building.AllInstances[i],false);
			}
			if (BuffManager.Instance != null)
			{
				BuffManager.Instance.RefreshDefenseBuffData();
			}
		}
	}
	#endregion
	
	#region Handling of staticbuff changes
	protected override void Update ()
	{
		base.Update ();
		if(m_bDoUpdate)
			return;
		
		// Set before refreshing, so the multiplication happens only once per shop.
		m_bDoUpdate = true;
		RefreshAllBuildingsHighlight();
	}
		
	void RefreshAllBuildingsHighlight()
	{
		// Other level types return before any building is touched.
		if(GameManager.Instance.CurrentLevel.LevelType == LevelType.ENEMY_STRONGHOLD
			|| GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_STRONGHOLD)
		{
			m_bIsDefendingNpcBase = false;
		}
		else if(GameManager.Instance.CurrentLevel.LevelType == LevelType.RAID)
		{
			m_bIsDefendingNpcBase = true;
		}
		else
		{
			return;
		}
		
		for (int i=0; i<Building.AllInstances.Count; i++) {
			RefreshBuffAndHealth(Building.AllInstances[i],true);
		}
	}
	
	void HandleOnBuffDataReceived (BuffID varBuffID, bool buffApplied, bool newBuffApplied)
	{
		// Unity's overloaded null check catches a destroyed shop whose handler is still
		// registered.
		if ((this == null)
			|| ((varBuffID != BuffID.BOLSTER_LOCKS) && (varBuffID != BuffID.FORTIFY_WALLS)))
			return;
		
		// Only a newly applied buff in an enemy stronghold rescales; other notifications return
		// early.
		if((GameManager.Instance.CurrentLevel.LevelType != LevelType.ENEMY_STRONGHOLD)
			|| !newBuffApplied)
			return;		
		
		foreach ( Building building in Building.AllInstances ) {
			// Walls only follow the fortify buff; every other type only follows the bolster buff.
			if ((building != null)
				&& (((building.buildingType == eBuildingType.WALL) || (building.buildingType == eBuildingType.WALL_CORNER))
					== (varBuffID == BuffID.FORTIFY_WALLS)))
				RefreshBuffAndHealth( building,buffApplied);
		}
	}

    internal void RefreshBuffAndHealth(Building building, bool applyBuff)
	{
		if ((building == null) 
			|| !building.enemyBuilding
			|| building.Destroyed)
			return;
		
		BuildingManager.Instance.GetBuildingHitPointsMax(building.buildingType, building.Level);
		float finalFactor = 1.0f;
		StaticBuff staticBuff = default(StaticBuff);
		if(GameManager.Instance != null)
		{
			// Walls use the fortify percentage, while the distillery, storages and raid camp use
			// the bolster one; any other type returns unchanged.
			if ((building.buildingType == eBuildingType.WALL) 
				|| (building.buildingType == eBuildingType.WALL_CORNER))
			{
				finalFactor = BuffManager.Instance.GetBuffPercentage(m_bIsDefendingNpcBase, BuffID.FORTIFY_WALLS);
				BuffManager.Instance.GetStaticBuff(BuffID.FORTIFY_WALLS, ref staticBuff);
			}
			else if ((building.buildingType == eBuildingType.DISTILLERY) 
				|| (building.buildingType == eBuildingType.RUM_STORAGE) 
				|| (building.buildingType == eBuildingType.GOLD_STORAGE) 
				|| (building.buildingType == eBuildingType.RAID_CAMP))
			{
				finalFactor = BuffManager.Instance.GetBuffPercentage(m_bIsDefendingNpcBase, BuffID.BOLSTER_LOCKS);
				BuffManager.Instance.GetStaticBuff(BuffID.BOLSTER_LOCKS, ref staticBuff);
			}
			else
			{
				return;
			}
			
			// Removal divides by the factor and application multiplies, truncating to int and
			// clamping hit points into 0..maxHitpoints; e.g. max 1000, hit points 600 and factor
			// 1.25 give 1250 and 750, and dividing restores 1000 and 600.
			if (!applyBuff)
			{
				if(finalFactor!= 1.0f)
				{
					building.maxHitpoints = (int)((float)building.maxHitpoints / finalFactor);
					building.Hitpoints = (int)((float)building.Hitpoints / finalFactor);
					building.Hitpoints = Mathf.Clamp(building.Hitpoints, 0, building.maxHitpoints);
				}
			}
			else
			{
				building.maxHitpoints = (int)((float)building.maxHitpoints * finalFactor);
				building.Hitpoints = (int)((float)building.Hitpoints * finalFactor);
				building.Hitpoints = Mathf.Clamp(building.Hitpoints, 0, building.maxHitpoints);
			}
		}
	}
	#endregion
}

using UnityEngine;
using System.Collections.Generic;
using System;

public class SquadBuilder : MonoBehaviour {

	public Squad m_Squad;

	public static Action onReset;
	public static Action<int> OnUnitCountChange;
	/// <summary>
	/// Each queued unit appears here and also as a disabled prefab keyed in m_SquadPlanDict;
	/// RemoveMember keeps both in step one entry at a time.
	/// </summary>
	public List<UnitTypes> m_SquadPlan = new List<UnitTypes>();//the ones on the buttons are not here, a prefab is created 
	public Dictionary<GameObject,UnitTypes> m_SquadPlanDict = new Dictionary<GameObject, UnitTypes>();
	public bool canSpawn = true;
	/// <summary>
	/// Captured from m_Threshold in Start, so it is the full crew budget that Reset and
	/// RemoveMember restore up to.
	/// </summary>
	private float MaximumThreshold;//this shouldnt get updated
	public float m_Threshold = 30;
	protected static List<SquadBuilder> allInstances;
	private static int s_SkipReleaseFrame = -1;
	public static List<SquadBuilder> AllInstances {
		get { if (allInstances == null) { allInstances = new List<SquadBuilder>(); } return allInstances; }
	}
	/// <summary>
	/// Counts prefab entries across all builders, so a builder whose prefab failed to load counts
	/// fewer than its plan holds.
	/// </summary>
	public static int UnitCountInPlans(){
		int m_Result = 0;
		if(allInstances != null){
			foreach(SquadBuilder mySB in allInstances){
				if(mySB != null && mySB.GetUnitAmountInPlan() > 0){
					m_Result += mySB.GetUnitAmountInPlan();
				}
			}
		}
		return m_Result;
	}
	public static int CertainUnitCountInPlans(UnitTypes ut){
		int m_Result = 0;
		if(allInstances != null){
			foreach(SquadBuilder mySB in allInstances){
				if(mySB != null && mySB.GetUnitAmountInPlan() > 0){
					m_Result += mySB.GetCertainUnitAmountInPlan(ut);
				}
			}
		}
		return m_Result;
	}
	protected static void AddInstance (SquadBuilder instance) {
		if(allInstances == null){ allInstances = new List<SquadBuilder>();}
		if (allInstances.Contains(instance)) {return;}
		allInstances.Add(instance);
	}
	
	protected static void RemoveInstance (SquadBuilder instance) {
		if(allInstances == null){ allInstances = new List<SquadBuilder>();}
		if (!allInstances.Contains(instance)) {return;}
		allInstances.Remove(instance);
	}
	
	private void Awake()
	{
		AllInstances.Add(this);
		TouchManager.onRelease += this.OnRelease;
	}
	
	private void OnDestroy()
	{
		AllInstances.Remove(this);
		TouchManager.onRelease -= this.OnRelease;
	}
	
	// Use this for initialization
	void Start () {
		// Copied before any AddMember, since later adds lower m_Threshold and the fill bar divides
		// by this value.
		MaximumThreshold = m_Threshold;
	}
	
	public void AddMember (UnitTypes unitType)
	{
		// The squad cap is checked before the budget, so a full squad list shows the message even
		// when the unit would fit.
		if(!SquadManager.Instance.CanSpawnSquad()){
			string message = Language.Get("LT_TOO_MANY_SQUADS_ALREADY", "Squads");
			GUIManager.Instance.ShowImportantMessage(ref message);
			return;
		}
		
		if (!CanAdd(unitType)){return;}

		SquadManager.Instance.ClearSelection();

		m_SquadPlan.Add(unitType);

		//Externalized, because we also need it when deserializing to avoid errors in the unit consumption
		CreateSquadMemberObject(unitType);

		// The budget can reach exactly zero, because CanAdd only rejects a negative leftover; e.g.
		// 30 minus crew values 10, 10, 10 leaves 0.
		m_Threshold -= UnitManager.Instance.GetUnitCrewValue(unitType);

		// notify the squad button
		CreateOrUpdateSquadButton();

		// Listeners get a delta of one per unit, not a total.
		if(OnUnitCountChange != null) { OnUnitCountChange.Invoke(1); }

		if (m_Squad) { m_Squad.AllocateCrew(unitType); }

		Debug.Log("Added Unit Type : " + unitType + ", reduced threshold to " + m_Threshold + " divide by " + MaximumThreshold);
	}

	/// <summary>
	/// The plan and the dictionary each lose one entry of this type; with none queued nothing
	/// changes.
	/// </summary>
	public void RemoveMember (UnitTypes unitType)
	{
		if (!m_SquadPlan.Remove(unitType)) { return; }

		m_Threshold += UnitManager.Instance.GetUnitCrewValue (unitType);

		// The cap stops repeated removals from raising the budget above its starting value.
		m_Threshold = Mathf.Min(m_Threshold, MaximumThreshold);

		// destroy unit object
		GameObject templateMember = null;
        // The first matching prefab is removed; which one is first follows dictionary order, and
        // any of that type serves.
        foreach (var pair in m_SquadPlanDict)
        {
            if (pair.Value == unitType)
            {
                templateMember = pair.Key;
                break;
            }
        }
		if (templateMember != null)
		{
			m_SquadPlanDict.Remove(templateMember);
			Destroy(templateMember);
		}
		//notify the squad button
		if (m_Squad) { m_Squad.DeallocateCrew(unitType); }

		if(OnUnitCountChange != null) { OnUnitCountChange.Invoke(-1); }

		// notify the squad button
		CreateOrUpdateSquadButton();

		Debug.Log("Removed "+unitType + ", increased threshold to " + m_Threshold + " divide by " + MaximumThreshold);
	}
	
	public bool CanAdd (UnitTypes unitType)
	{
		float cost = UnitManager.Instance.GetUnitCrewValue(unitType);
		// Example: budget 30, cost 12 leaves 18 so true; budget 5, cost 12 leaves -7 so false.
		float leftOver = m_Threshold - cost;
		if (leftOver < 0) {
			return false;
		}
		return true;
	}


	//This had constructed a whole array just for one unit to change
	//this will now create just this single unit to be used by new squad button buttons	
	private void CreateSquadMemberObject(UnitTypes unitType){
		// Leaders take levels from the leader's points, others from the player's per-type
		// upgrades.
		if(LeaderManager.Instance.UnitIsLeader(unitType)){//check if this is a leader type unit type

			int weaponLevel = LeaderManager.Instance.Leader_Points_Damage;
			int armourLevel = LeaderManager.Instance.Leader_Points_Hitpoints;
			
			UnityEngine.Object instance = UnitManager.Instance.GetPrefabForUnitType(unitType, armourLevel, false, null);
			if (instance){	
				GameObject squaddie = Instantiate(instance, Vector3.one, Quaternion.identity) as GameObject;
				BaseSoldierAI soldierAI = squaddie.GetComponent<BaseSoldierAI>();
				if (soldierAI != null) {
					soldierAI.LoadLeaderStats();
				}
				UnitManager.Instance.AttachWeaponPrefabForUnitType(unitType, squaddie, weaponLevel);
				m_SquadPlanDict.Add(squaddie,unitType);
				// The prefab stays disabled until spawned, so it is never seen or active while
				// only planned.
				squaddie.SetActive(false);
			}
		}else{
			//get the current upgrade stats for this new one too
			Dictionary<UnitTypes, Dictionary<UpgradeType, int>> pUS = UnitManager.Instance.PlayerUpgrades;
			// Missing upgrade entries leave both levels at zero.
			int weaponLevel = 0;//max upgrade level apparently zero based = not upgraded
			int armourLevel = 0;//max upgrade level apparently zero based = not upgraded
			
			if (pUS != null)
			{
				if (pUS.ContainsKey(unitType))
				{
					if (pUS[unitType].ContainsKey(UpgradeType.Damage))
					{
						weaponLevel = pUS[unitType][UpgradeType.Damage];
					}
					if (pUS[unitType].ContainsKey(UpgradeType.Hitpoints))
					{
						armourLevel = pUS[unitType][UpgradeType.Hitpoints];
					}
				}
			}
			
			UnityEngine.Object instance = UnitManager.Instance.GetPrefabForUnitType(unitType, armourLevel, false, null);
			if (instance){	
				GameObject squaddie = Instantiate(instance, Vector3.one, Quaternion.identity) as GameObject;
				BaseSoldierAI soldierAI = squaddie.GetComponent<BaseSoldierAI>();
				if (soldierAI != null) {
					soldierAI.LoadStats(unitType, UnitManager.Instance.PlayerUpgrades, true);
				}
				UnitManager.Instance.AttachWeaponPrefabForUnitType(unitType, squaddie, weaponLevel);
				m_SquadPlanDict.Add(squaddie,unitType);
				squaddie.SetActive(false);
			}
		}		
	}

	public void Reset (bool destroyObjects)
	{
		//send the delete first
		if(OnUnitCountChange != null) { OnUnitCountChange.Invoke(-m_SquadPlan.Count); }

		m_SquadPlan.Clear ();
		if (destroyObjects)
		{
			foreach(KeyValuePair <GameObject,UnitTypes> myKVP in m_SquadPlanDict){
				Destroy(myKVP.Key);
			}
		}
		m_SquadPlanDict.Clear();
		// Skipped while MaximumThreshold is still zero, i.e. before Start, so the inspector budget
		// is not overwritten.
		if (MaximumThreshold > 0) {
			m_Threshold = MaximumThreshold;
		}
		CreateOrUpdateSquadButton();
		if(onReset != null) { onReset.Invoke();}
	}

	public static void ResetAll (bool destroyObjects)
	{
		if (AllInstances.Count == 0) { return; }
		
		// Indexes by position; a Reset that destroyed and removed a builder would shift later
		// entries.
		for (int i = 0; i < AllInstances.Count; i++)
		{
			AllInstances[i].Reset(destroyObjects);
		}
	}

	private void CreateOrUpdateSquadButton ()
	{
		//if no units, remove the squad
		if (m_SquadPlan.Count == 0)
		{
			//check if squad button is available
			if (m_Squad != null)
			{
				Destroy(m_Squad.gameObject);
				m_Squad = null;
				// Keeps the global squad counter in step with this destroyed button's squad,
				// matching the name numbering below.
				Squad.s_SquadIndex--;
			}
			
			return;
		} 
		
		if (m_Squad == null)
		{
			//create the chalange button
			GameObject myGO = new GameObject("Squad_" + (Squad.s_SquadIndex + 1));
			m_Squad = myGO.AddComponent<Squad>();
		}
		if (m_Squad != null)
		{
			m_Squad.CreateButton();
			// Fill is the used share of the budget; e.g. max 30, left 12 gives (30-12)/30 = 0.6.
			m_Squad.SetThresholdFill((MaximumThreshold - m_Threshold)/MaximumThreshold);
		}	
	}

	
	public int GetUnitAmountInPlan (){
		if (m_SquadPlanDict != null) {
			return m_SquadPlanDict.Count;
		}
		// -2 marks a missing dictionary; UnitCountInPlans skips it through its greater-than-zero
		// check.
		return -2;
	}
	public int GetCertainUnitAmountInPlan (UnitTypes ut){
		int m_Result = -2;
		if (m_SquadPlanDict != null) {
			m_Result = 0;
			foreach(KeyValuePair <GameObject,UnitTypes> myKVP in m_SquadPlanDict){
				if(myKVP.Value == ut){
					m_Result ++;
				}
			}
		}
		return m_Result;
	}
	private void OnRelease (GameObject target)
	{
		// A release that ends a leader skill use is consumed here, clearing the flag so that no
		// squad spawns.
		if (SquadManager.Instance.m_LeaderUseSkill)
		{
			s_SkipReleaseFrame = Time.frameCount;
			SquadManager.Instance.m_LeaderUseSkill = false;
			return;
		}
		if (s_SkipReleaseFrame == Time.frameCount) { return; }
		if (m_SquadPlanDict != null && m_SquadPlanDict.Count > 0)//this check is done in the spawner again, maybe spam target preparedness also to avoid gettingintodeadlocks by spam spawning ?
		{
			if(canSpawn){						
				if (TouchManager.Instance != null && TouchManager.Instance.gameObject != null) {
                    Spawner spawn = TouchManager.Instance.gameObject.GetComponent<Spawner>();
                    if (spawn != null) {
                        Squad _squad = spawn.SpawnCrewToTarget(this, target);
                        // The target is only assigned when one was hit; a squad spawned on empty
                        // ground keeps its default goal.
                        if (_squad != null && target != null) {
                            _squad.SetUserTarget(target);
                        }
                    }
					// drag to squad thing... its wear we spawn a squad based on the plan
				}
			}
		}
		else if (target != null && !SquadManager.Instance.ConsumeIgnoreClick())
		{
			SquadManager.Instance.OrderSelectedSquads(target);
		}
	}
}

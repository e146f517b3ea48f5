/*
 * Handles the attack button. A click runs a chain of client checks (no building being moved,
 * online, a lighthouse at level 2 or higher, units available, a valid target GUID), then sends a
 * start-attack request. OnBeginAttack reads battle_ok: 1 runs the DoStartAttack coroutine, and any
 * other value shows a localized error and re-enables the button one second later. ClickEnabled and
 * the collider keep repeat clicks from sending more requests while one is pending.
 */
using UnityEngine;
using System.Collections;

using P31RestKit;

public class BeginAttack : MonoBehaviour
{

	string systemErrorMsg = "(No Stronghold exists yet).";

	public string target = string.Empty;
	public string playerName = string.Empty;

	public bool ClickEnabled = true;


	void Start()
	{
		// The attack target defaults to the owner of the currently loaded level.
		if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null)
		{
			target = GameManager.Instance.CurrentLevel.PlayerId;
			playerName = GameManager.Instance.CurrentLevel.PlayerName;
		}
	}

	void OnClick()
	{
		if (!ClickEnabled)
		{
			return;
		}

		// Clicks are ignored while a building is being moved.
		if (BuildingManager.Instance.MovedBuilding != null)
			return;

		string errorMessage = string.Empty;

		if (!NetworkManager.Instance.IsOnline())
		{
			errorMessage = Language.Get("AI_SKIRMISH_OFFLINE");
			GUIManager.Instance.ShowImportantMessage(ref errorMessage);
			return;
		}
		// Set before the lighthouse, unit and target checks; only ReEnableAttackButton sets it
		// back to true.
		ClickEnabled = false;

		bool hasLighthouse = false;

		// Finds any lighthouse instance at level 2 or above; null entries and entries without Data
		// are skipped.
		for (int i = 0; i < Building.AllInstances.Count; ++i)
		{
			if (Building.AllInstances[i] != null && Building.AllInstances[i].Data != null && Building.AllInstances[i].buildingType == eBuildingType.LIGHTHOUSE && Building.AllInstances[i].Data.Level >= 2)
			{
				hasLighthouse = true;
				break;
			}
		}

		if (!hasLighthouse)
		{
			errorMessage = Language.Get("BUILD_LIGHTHOUSE_TO_LEVEL_2");
			GUIManager.Instance.ShowImportantMessage(ref errorMessage);
			return;
		}


		if (BuildingManager.Instance.GetBuildingLevel(eBuildingType.LIGHTHOUSE) <= 1)
		{
			errorMessage = Language.Get("ERROR_TOP_LIST_LIGHTHOUSE_LEVEL");
			GUIManager.Instance.ShowImportantMessage(ref errorMessage);
			return;
		}

		// No units on the ground blocks the attack, except on the tutorial level.
		if (UnitManager.Instance.GetCurrentPopulation() <= 0 && GameManager.Instance.IsTutorialLevel() != true)
		{
			errorMessage = Language.Get("ERROR_START_ATTACK_NO_UNITS_ON_GROUND");
			if (errorMessage.Length > 0)
				GUIManager.Instance.ShowImportantMessage(ref errorMessage);
			return;
		}

		if (!NetworkManager.IsValidGUID(target))
		{
			Debug.LogError(name + ":Get_Battle:Got bad target:" + target + ", Destroying this button just to be safe.");
			return;
		}

		if (GetComponent<Collider>())
		{ GetComponent<Collider>().enabled = false; }

		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("target", target);
		// sig is the MD5 hex of auth key + "attack_target_user_id" + target, left-padded with '0'
		// to 32 characters; the three stat hashes are sent with it.
		json.AddField("sig", GameUtils.CalculateMD5Hash(GameManager.Instance.GetWebsafeAuthKey() + "attack_target_user_id" + target).PadLeft(32, '0'));
		json.AddField("copy_of_unit_stats", (string)UnitManager.unitStatsDataHash);
		json.AddField("copy_of_item_stats", (string)UnitManager.consumableStatsDataHash);
		json.AddField("copy_of_unit_upgrades_stats", (string)UnitManager.unitUpgradeDataHash);

		Debug.Log(json.Print());

		GameManager.Instance._bLoggedIfRaidCompleteEver = false;

		EventManager.Instance.AddAPIEvent(PirateEventCreator.FlurryPvpPreview("Attack Matchmaking"));

		// The whole JSON goes as one form field, battle_start_request.
		NetworkManager.Instance.Send_Request(new Requests.ApiRequest(NetworkManager.ROUT_SYS_START_ATTACK + GameManager.Instance.GetWebsafeAuthKey(), new Hashtable() {
            { "battle_start_request", json.Print() }
        }, OnBeginAttack, false));
	}

	void OnBeginAttack(string _response)
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null, so a late
		// response is dropped.
		if (this == null)
		{ return; }

		if (string.IsNullOrEmpty(_response))
			return;

		//Show the attack screen
		JSONObject json = new JSONObject(_response);

		// Missing battle_ok counts as 0. Codes -1, -2 and -4 get their own messages; every other
		// non-1 value, including -5, 0 and -3, reports insufficient units.
		int battleOK = !json.HasField("battle_ok") ? 0 : ((int)json["battle_ok"].n);
		if (battleOK == 1)
		{
			StartAttack();
		}
		else
		{
			string errorMessage;
			switch (battleOK)
			{
				case -1:
					errorMessage = Language.Get("ERROR_TOP_LIST_LIGHTHOUSE_LEVEL");
					break;
				case -2:
					errorMessage = Language.Get("BUILD_LIGHTHOUSE_TO_LEVEL_2");
					break;
				case -4:
					errorMessage = Language.Get("ATTACK_ERROR_INVALID_TARGET");
					break;
				case -5:
				case 0:
				default:
					errorMessage = Language.Get("BATTLE_INSUFFICIENT_UNIT_COUNTS");
					break;
			}

			// server error
			GUIManager.Instance.ShowImportantMessage(ref errorMessage);
			// Invoke looks the method up by name, so renaming ReEnableAttackButton silently stops
			// the re-enable.
			Invoke("ReEnableAttackButton", 1f);
		}
	}

	void ReEnableAttackButton()
	{
		ClickEnabled = true;
		if (GetComponent<Collider>())
		{ GetComponent<Collider>().enabled = true; }
	}



	void StartAttack()
	{
		StartCoroutine(DoStartAttack());
	}

	/// <summary>
	/// Hides the prebattle HUD and shows the raid panel with its sound, waits two seconds, then
	/// removes the panel. It then starts the battle, battle HUD, raid and replay recording in that
	/// order, marks the level as an enemy stronghold and fires onChangedFromVisitToAttack.
	/// </summary>
	IEnumerator DoStartAttack()
	{
		HUDPanel hud = HUDPanel.instance;
		if (hud)
		{ hud.HidePrebattle(); }

		UIPanel raidPanel = GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.BEGIN_RAID, true);

		AudioManager.sharedInstance.PlaySound("AttackPreview", false);

		yield return new WaitForSeconds(2f);

		if (raidPanel && raidPanel.cachedGameObject)
		{
			Destroy(raidPanel.cachedGameObject);
		}

		// Start the battle.
		GameManager.Instance.StartBattle();

		// Battle panel is now showing
		GUIManager.Instance.ShowBattleHud();

		RaidManager.Instance.BattleStart();

		ReplayManager.Instance.OnAttackStart();

		if (GameManager.Instance != null && GameManager.Instance.CurrentLevel != null)
		{ GameManager.Instance.CurrentLevel.LevelType = LevelType.ENEMY_STRONGHOLD; }

		if (GameManager.onChangedFromVisitToAttack != null)
		{ GameManager.onChangedFromVisitToAttack(); }
	}
}

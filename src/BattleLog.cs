/*
 * Shows the player's battle history as a scrolling list of rows and brings back the HUD
 * afterwards. Start finds the Container child and its UIGrid, hides the main HUD elements and
 * requests the log. The JSON "log" array then goes through OnBattleLogData into SetBattleLogData,
 * which builds one prefab row per entry and sends a replay fetch for each entry that has a replay
 * path. Those fetches are tracked in _replayButtons by request id, so OnReplayData can reveal the
 * matching button. OnDestroy cancels whatever is still pending and re-shows the unlocked HUD
 * elements.
 */
using UnityEngine;

using System.Collections.Generic;

using P31RestKit;

public class BattleLog : MonoBehaviour
{
	/// <summary>
	/// Parent for every log row; if Start cannot find it, Start returns before the grid lookup and
	/// the log request.
	/// </summary>
	GameObject _container = null;
	UIGrid _grid = null;

	/// <summary>
	/// Maps the request id of each replay fetch still pending to the hidden replay button it will
	/// reveal; OnReplayData removes entries as they arrive, so OnDestroy cancels only fetches still
	/// outstanding.
	/// </summary>
	Dictionary<int, GameObject> _replayButtons = new Dictionary<int, GameObject>();
	/// <summary>
	/// -1 when no log request is outstanding; Start stores the id, OnBattleLogData resets it.
	/// </summary>
	int mCurrentLogGetRequestId = -1;

	void Start()
	{
		Transform t = transform.FindChild("Container");
		if (t != null)
		{ _container = t.gameObject; }

		if (_container == null)
		{ Debug.LogWarning("BattleLog requires its gameobject named Container to have a UIGrid"); return; }

		// Grid lookup and log request happen only once the container exists; the response is
		// handled by OnBattleLogData.
		_grid = _container.GetComponentInChildren<UIGrid>();

		// Get tha stronghold info
		mCurrentLogGetRequestId = NetworkManager.Instance.Send_Request(new Requests.ApiRequest(NetworkManager.ROUT_LOGGET + GameManager.Instance.GetWebsafeAuthKey(), null, OnBattleLogData, true));

		// Double check visibility.
		HUDElement.HideElement(eHUDElement.BLACK_MARKET);
		HUDElement.HideElement(eHUDElement.CONSTRUCTION);
		HUDElement.HideElement(eHUDElement.TOPLIST);
		HUDElement.HideElement(eHUDElement.SOCIAL_HUB);
		HUDElement.HideElement(eHUDElement.BATTLE_MENU);
		HUDElement.HideElement(eHUDElement.MAP);
		HUDElement.HideElement(eHUDElement.BATTLE_LOG);
		HUDElement.HideElement(eHUDElement.SETTINGS);
		HUDElement.HideElement(eHUDElement.CHAT);
		HUDElement.HideElement(eHUDElement.PEARL_SHOP);
	}

	/// <summary>
	/// Cancels the log request and each replay request left in _replayButtons. Then, for each of
	/// the ten HUD elements Start hid, it shows the element again only if IsUnlocked reports it as
	/// unlocked.
	/// </summary>
	void OnDestroy()
	{
		NetworkManager.Instance.CancelOfflineRequest(mCurrentLogGetRequestId);

		foreach (var kv in _replayButtons)
		{
			//Cancel the replay load
			NetworkManager.Instance.CancelOfflineRequest(kv.Key);
		}

		if (HUDElement.IsUnlocked(eHUDElement.BLACK_MARKET))
		{ HUDElement.ShowElement(eHUDElement.BLACK_MARKET); }

		if (HUDElement.IsUnlocked(eHUDElement.CONSTRUCTION))
		{ HUDElement.ShowElement(eHUDElement.CONSTRUCTION); }

		if (HUDElement.IsUnlocked(eHUDElement.TOPLIST))
		{ HUDElement.ShowElement(eHUDElement.TOPLIST); }

		if (HUDElement.IsUnlocked(eHUDElement.SOCIAL_HUB))
		{ HUDElement.ShowElement(eHUDElement.SOCIAL_HUB); }

		if (HUDElement.IsUnlocked(eHUDElement.BATTLE_MENU))
		{ HUDElement.ShowElement(eHUDElement.BATTLE_MENU); }

		if (HUDElement.IsUnlocked(eHUDElement.MAP))
		{ HUDElement.ShowElement(eHUDElement.MAP); }

		if (HUDElement.IsUnlocked(eHUDElement.BATTLE_LOG))
		{ HUDElement.ShowElement(eHUDElement.BATTLE_LOG); }

		if (HUDElement.IsUnlocked(eHUDElement.SETTINGS))
		{ HUDElement.ShowElement(eHUDElement.SETTINGS); }

		if (HUDElement.IsUnlocked(eHUDElement.CHAT))
		{ HUDElement.ShowElement(eHUDElement.CHAT); }

		if (HUDElement.IsUnlocked(eHUDElement.PEARL_SHOP))
		{ HUDElement.ShowElement(eHUDElement.PEARL_SHOP); }
	}

	void OnBattleLogData(string _response)
	{
		// Marks the log request as finished, so OnDestroy's cancel is passed -1.
		mCurrentLogGetRequestId = -1;

		JSONObject json = new JSONObject(_response);

		JSONObject log = json.GetField("log");
		// A missing or non-container "log" field leaves the panel with no rows.
		if (log == null) { return; }
		if (!log.isContainer) { return; }

		SetBattleLogData(ref log.list);
	}

	internal void SetBattleLogData(ref List<JSONObject> logs)
	{
		if (logs == null) { return; }

		int logCount = logs.Count;
		Transform t = null;

		// Drops mappings from any earlier call before this call's replay requests are added.
		_replayButtons.Clear();

		// Create a log item from the responses.
		for (int i = 0; i < logCount; i++)
		{
			JSONObject angularLog = logs[i];

			GameObject item = (GameObject)Instantiate(Resources.Load("Prefabs/GUI/Panels/BattleLogItem"));

			// Skipped entries still consume an index, so the Background striping below follows
			// entry position, not visible row count.
			if (item == null) { continue; }

			t = item.transform.FindChild("ReplayButton");
			GameObject replay = t != null ? t.gameObject : null;

			// Each replay button starts hidden. Only entries with replay_file_path get a fetch,
			// keyed by its request id, which OnReplayData later uses to reveal the button.
			if (replay != null)
			{
				if (angularLog.HasField("replay_file_path"))
				{
					int requestId = NetworkManager.Instance.Send_Request(new Requests.ApiRequest(NetworkManager.ROUT_GETREPLAY + angularLog["replay_file_path"].str, null, OnReplayData, false));
					_replayButtons.Add(requestId, replay);
				}

				NGUITools.SetActive(replay, false);
			}

			// Set the panel parent!
			item.transform.parent = _container.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;

			SetTransformText(item.transform, "Name", GetFieldText(angularLog, "name"));

			SetTransformText(item.transform, "Reward/Total/Money", GetFieldValue(angularLog, "gold_exp"));
			SetTransformText(item.transform, "Reward/Total/RumBarrels", GetFieldValue(angularLog, "rum_exp")); 
			// The localized notoriety string has its [VALUE] token replaced by ending_rating, read
			// as an int (0 when absent).
			SetTransformText(item.transform, "Notoriety", Language.Get("NOTORIETY_STRING", "MainMenu").Replace("[VALUE]", GetFieldValue(angularLog, "ending_rating").ToString()));

			t = item.transform.FindChild("SurvivingUnits");
			// With a survivor list, the row shows one icon per listed unit. Otherwise it shows the
			// fixed placeholder set of grayed icons with a zero count.
			UIGrid grid = t.GetComponent<UIGrid>();
			if (angularLog.HasField("surviving_units_on_attack"))
			{ CreateSurvivingUnits(grid, ref angularLog["surviving_units_on_attack"].list); }
			else
			{ CreateSurvivingUnits(grid); }

			t = item.transform.FindChild("Visit_Stronghold_Button");
			if ((bool)t.gameObject)
			{
				// Set the stronghold loader data.
				LoadFriendStronghold targetCommand = t.gameObject.GetComponent<LoadFriendStronghold>();
				if (targetCommand != null)
				{
					// Add the player id
					string tid = GetFieldText(angularLog, "battlelog_target_id");
					// Target id and name feed the stronghold visit button; an id failing
					// IsValidGUID destroys that button's object.
					targetCommand.SetData(tid, GetFieldText(angularLog, "name"), false, "(No Stronghold exists yet).");
					targetCommand.SetSource(PirateEventCreator.VisitSource.BattleLog);

					if (!NetworkManager.IsValidGUID(tid))
					{
						Debug.LogError(name + ":Got bad friend:" + tid + ", Destroying this button just to be safe.");
						Destroy(targetCommand.gameObject);
					}
				}
			}

			t = item.transform.FindChild("Show_Profile_Button");
			if ((bool)t.gameObject)
			{
				ShowPlayerProfile profile = t.gameObject.GetComponent<ShowPlayerProfile>();

				if (profile != null)
				{
					// Show_Profile_Button
					profile.playerId = GetFieldText(angularLog, "battlelog_target_id");

					// Same GUID check as the visit button: a bad id removes the profile button.
					if (!NetworkManager.IsValidGUID(profile.playerId))
					{
						Debug.LogError(name + ":Got bad friend:" + profile.playerId + ", Destroying this button just to be safe.");
						Destroy(profile.gameObject);
					}
				}
			}

			// Attack time
			int endTime = GetFieldValue(angularLog, "time_done");
			// The raw number is shown with " ago" appended and no unit conversion, e.g. 5 becomes
			// "5 ago".
			SetTransformText(item.transform, "AttackTime", endTime + " ago");

			// Totals!
			int notorietyLost = -1 * GetFieldValue(angularLog, "notoriety_lost");
			int attackResult = GetFieldValue(angularLog, "result");

			// Any result of 1 or more counts as a win for the Result label.
			bool activateWin = attackResult >= 1;

			t = item.transform.FindChild("Result/EventLostText");
			if ((bool)t)
			{
				UILabel notoriety = t.GetComponent<UILabel>();
				if ((bool)notoriety)
				{
					notoriety.text = notorietyLost.ToString();
					notoriety.color = notorietyLost < 0 ? Color.red : Color.green;
				}
			}

			t = item.transform.FindChild("Background");
			if ((bool)t && (bool)(t.gameObject))
			{ NGUITools.SetActive(t.gameObject, (i & 1) == 0); }

			// Winner/Loser text.
			SetTransformText(item.transform, "Result", !activateWin ? Language.Get("_BATTLELOG_BUTTON_LOSS", "MainMenu") : Language.Get("_BATTLELOG_BUTTON_WIN", "MainMenu"));

			// The three markers stack by result. For example, result 2 activates RedLoss and
			// RedWin but not GoldWin; result 0 or below shows none.
			t = item.transform.FindChild("Result/RedLoss");
			if ((bool)t.gameObject)
			{ NGUITools.SetActive(t.gameObject, attackResult >= 1); }
			t = item.transform.FindChild("Result/RedWin");
			if ((bool)t.gameObject)
			{ NGUITools.SetActive(t.gameObject, attackResult >= 2); }
			t = item.transform.FindChild("Result/GoldWin");
			if ((bool)t.gameObject)
			{ NGUITools.SetActive(t.gameObject, attackResult >= 3); }
		}

		// Lays out all rows once, after every row has been parented and zeroed.
		_grid.Reposition();
	}

	/// <summary>
	/// Placeholder when an entry has no survivor data: ten icons, the current leader first, each
	/// labelled "0" and tinted gray.
	/// </summary>
	void CreateSurvivingUnits(UIGrid grid)
	{
		GameObject item = null;

		UnitTypes[] unitTypes = new UnitTypes[] {
			LeaderManager.Instance.Leader,
			UnitTypes.SCALLYWAG,
			UnitTypes.SCOUNDRELL,
			UnitTypes.CLUBBER,
			UnitTypes.CRAZY_CANNONEER ,
			UnitTypes.CANNON_UNIT ,
			UnitTypes.ZEPPELIN,
			UnitTypes.SAPPER,
			UnitTypes.FIRST_MAID,
			UnitTypes.CALICO_KONG
		};


		item = null;

		Object item_res = Resources.Load("Prefabs/GUI/Panels/BattleLogUnitItem");
		// Nothing is created if the unit prefab fails to load or the row has no grid.
		if (!item_res || !grid)
			return;

		int numberOfUnitTypes = unitTypes.Length;
		for (int i = 0; i < numberOfUnitTypes; ++i)
		{
			item = Instantiate(item_res, grid.transform.position, Quaternion.identity) as GameObject;

			item.transform.parent = grid.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;

			// The survivor amount
			var label = item.transform.FindChild("Survivor").GetComponent<UILabel>();

			if (label != null)
			{ label.text = "0"; }

			UISprite sprite = item.GetComponent<UISprite>();
			if (sprite != null)
			{
				sprite.spriteName = UnitManager.Instance.GetUnitSpriteName(unitTypes[i]);

				// Gray out the sprite.
				sprite.color = Color.gray;
			}
		}
	}

	/// <summary>
	/// One icon per survivor entry. Entries missing either field are skipped; unit_type is parsed
	/// by name with Enum.Parse, and the count is truncated to int, e.g. 3 shows "x3".
	/// </summary>
	void CreateSurvivingUnits(UIGrid grid, ref List<JSONObject> survivors)
	{
		GameObject item = null;
		foreach (JSONObject survivor in survivors)
		{
			if (!survivor.HasField("unit_type") || !survivor.HasField("battle_survivors"))
				continue;

			// Parse the enum here.
			UnitTypes unit = (UnitTypes)System.Enum.Parse(typeof(UnitTypes), survivor["unit_type"].str);
			int count = (int)survivor["battle_survivors"].n;

			item = null;

			// A missing prefab or grid skips only this survivor, not the whole list.
			Object item_res = Resources.Load("Prefabs/GUI/Panels/BattleLogUnitItem");
			if (!item_res || !grid)
				continue;

			item = Instantiate(item_res, grid.transform.position, Quaternion.identity) as GameObject;

			item.transform.parent = grid.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;

			// The survivor amount
			var label = item.transform.FindChild("Survivor").GetComponent<UILabel>();

			if (label != null)
			{ label.text = "x" + count; }

			UISprite sprite = item.GetComponent<UISprite>();
			if (sprite != null)
			{ sprite.spriteName = UnitManager.Instance.GetUnitSpriteName(unit); }
		}
	}

	/// <summary>
	/// The response carries no request id, so the button is found through
	/// NetworkManager.m_LastRequestID. A missing or empty "replay" leaves the button hidden and its
	/// entry in the map. When the replay is found, the entry is removed, the button is shown and
	/// its LoadReplay receives the replay id.
	/// </summary>
	void OnReplayData(string _response)
	{
		JSONObject json = new JSONObject(_response);

		if (!json.HasField("replay") || string.IsNullOrEmpty(json["replay"].str))
			return;

		// Replay file found - so reset button interaction.
		int index = NetworkManager.Instance.m_LastRequestID;
		Debug.Log(this.name + ":OnReplayData:" + index + "::::" + json["replay"].str);
		GameObject button = _replayButtons.ContainsKey(index) ? _replayButtons[index] : null;
		if (button != null)
		{
			_replayButtons.Remove(index);

			LoadReplay replay = button.GetComponent<LoadReplay>();
			if (replay != null)
			{
				NGUITools.SetActive(button, true);

				button.transform.parent.GetComponent<Collider>().enabled = false;  //I bet we need to reset the collider in order to clean the hover state highlight.
				button.transform.parent.GetComponent<Collider>().enabled = true;

				replay.ReplayId = json["replay"].str;
			}
		}
	}

	/// <summary>
	/// Missing field gives an empty string instead of null.
	/// </summary>
	string GetFieldText(JSONObject angularLog, string p_field)
	{
		if (angularLog[p_field] == null)
		{ return string.Empty; }

		return angularLog[p_field].str;
	}

	/// <summary>
	/// Missing field gives 0; the JSON number is truncated, e.g. 12.7 becomes 12.
	/// </summary>
	int GetFieldValue(JSONObject angularLog, string p_field)
	{
		return angularLog[p_field] == null ? 0 : (int)angularLog[p_field].n;
	}

	void SetTransformText(Transform parent, string p_name, int p_value)
	{
		SetTransformText(parent, p_name, p_value.ToString());
	}

	/// <summary>
	/// A missing child or a child without a UILabel is ignored silently.
	/// </summary>
	void SetTransformText(Transform parent, string p_name, string p_text)
	{
		Transform t = parent.FindChild(p_name);
		UILabel label = t == null ? null : t.GetComponent<UILabel>();

		if ((bool)label)
		{ label.text = p_text; }
	}
}

/*
 * Starts a PvP raid from a button, either on a set target or on one the server picks for a gold
 * price. OnClick disables the collider and runs local checks. The server flow then goes through
 * OnGetTarget (paid pick only), OnReqStatusResponse and OnGetLockResponse, which loads the level.
 * Every path that stops before loading re-enables the collider through EnableCollider, so the
 * button stays disabled only while a request is pending or once a level starts.
 */
using UnityEngine;
using SimpleJSON;
using P31;

public class LoadPVP : MonoBehaviour
{
	public string scene = "LV_Stronghold_Var_01";
	public string target = string.Empty;
	public string playerName = string.Empty;
	public int price = 50;

	/// <summary>
	/// Set when the target came from the paid server pick; gold is spent only when such a raid
	/// actually loads.
	/// </summary>
	bool bartered = false;

	void OnClick()
	{
		if(GetComponent<Collider>())
			GetComponent<Collider>().enabled = false;

		string empty = string.Empty;

		// A lighthouse at level 1 or lower blocks PvP.
		if (BuildingManager.Instance.GetBuildingLevel(eBuildingType.LIGHTHOUSE) <= 1)
		{
			empty = Language.Get("MSG_NEED_LIGHTHOUSE", "GUI");
			EnableCollider();
			GUIManager.Instance.ShowImportantMessage(ref empty);
		}
		else if (UnitManager.Instance.GetCurrentPopulation(false) <= 0)
		{
			empty = Language.Get("PVP_MSG_NO_UNITS", "GUI");
			EnableCollider();
			if (empty.Length > 0)
			{
				GUIManager.Instance.ShowImportantMessage(ref empty);
			}
		}
		else if (this.target == "Test")
		{
			GUIManager.Instance.CloseAllPanels(null);
			GUIManager.Instance.HideCurrentPanel();
			GUIManager.Instance.HideCurrentInGamePanel();
			GameManager.Instance.StartLoadingLevel(scene, LevelType.ENEMY_STRONGHOLD, GameManager.Instance.GetPlayerId(), GameManager.Instance.GetPlayerName());
			GUIManager.Instance.ShowPanel(PanelContainer.ContainerID.HUD);
		}
		else if (this.target == string.Empty)
		{
			// An empty target means a paid pick: with price 50, a player with 50 gold proceeds and
			// one with 49 gets a message. Gold is not spent here.
			if (GameManager.Instance.GetTotalGold() >= price)
			{
				NetworkManager.Instance.Send_Request(new NWRequestURL(URLConstants.GetRaidLoot + GameManager.Instance.GetPlayerId(), null, OnGetTarget, false));
			}
			else
			{
				string b = Language.Get("NUMBER_DELAY_BROKEN", "GUI");
				EnableCollider();
				GUIManager.Instance.ShowImportantMessage(ref b);
			}
		}
		else
		{
			if (!NetworkManager.IsValidGUID(this.target))
			{
				Debug.LogError(base.name + ": invalid target (" + this.target + ")");
				EnableCollider();
				return;
			}
			NetworkManager.Instance.Send_Request(new NWRequestURL(URLConstants.RaidTakeOverShip + this.target, null, OnReqStatusResponse, false));
		}
	}

	void EnableCollider()
	{
		if(GetComponent<Collider>())
			GetComponent<Collider>().enabled = true;
	}

	void OnGetTarget(string v)
	{
		JSONObject _json = new JSONObject(v, -2, false, false);
		if (!_json.HasField("id"))
		{
			EnableCollider();
			return;
		}
		
		// Replaces target and playerName with the server's pick; a missing name becomes empty, and
		// a missing id has already stopped the chain above.
		target = _json["id"].str; 
		playerName = !_json.HasField("name")? string.Empty : _json["name"].str;
		if (!NetworkManager.IsValidGUID(target))
		{
			Debug.LogError(base.name + ": invalid target (" + target + ")");
			EnableCollider();
			return;
		}
        NetworkManager.Instance.Send_Request(new NWRequestURL(URLConstants.RaidTakeOverShip + this.target, null, OnReqStatusResponse, false));
		// Read later by OnGetLockResponse to decide whether to charge the price.
		bartered = true;
    }

	void OnReqStatusResponse(string v)
	{
		JSONObject jsonData = new JSONObject(v, -2, false, false);
		bool flag = false;
		// A missing key leaves flag false, so the lock is requested next.
		if (jsonData[StringTable.Get(-1075543482)] != null)
		{
			flag = jsonData[StringTable.Get(-1075543482)].b;
		}
		if (flag)
		{
			string msg = "This Stronghold is already being Plundered Right Now";
			EnableCollider();
			GUIManager.Instance.ShowImportantMessage(ref msg);
		}
		else
		{
			NetworkManager.Instance.Send_Request(new NWRequestURL(URLConstants.RaidTakeOverShipLock + this.target, null, OnGetLockResponse, false));
		}
	}

	void OnGetLockResponse(string v)
	{
		JSONObject jsonData = new JSONObject(v, -2, false, false);
		bool flag = false;
		if (jsonData[StringTable.Get(-1075543482)] != null)
		{
			flag = jsonData[StringTable.Get(-1075543482)].b;
		}
		// A true flag in the lock reply stops here with a message and re-enables the button.
		if (flag)
		{
			string msg = Language.Get(StringTable.Get(-1075474950), "GUI");
			EnableCollider();
			GUIManager.Instance.ShowImportantMessage(ref msg);
			return;
		}
		
		GUIManager.Instance.CloseAllPanels(null);
		GUIManager.Instance.HideCurrentPanel();
		GUIManager.Instance.HideCurrentInGamePanel();

		// Sent with no callback; loading does not wait for its reply.
		NetworkManager.Instance.Send_Request(new NWRequestURL(URLConstants.RaidSetShipHP + this.target, null, null, false));
		GameManager.Instance.StartLoadingLevel(scene, LevelType.ENEMY_STRONGHOLD, target, playerName);

		GUIManager.Instance.ShowPanel(PanelContainer.ContainerID.HUD);

		// The price is charged only after loading has started, so a pick that fails any later
		// check costs nothing.
		if(bartered)
			GameManager.Instance.SpendGold(price);
	}
}

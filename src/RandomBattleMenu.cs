/*
 * Drives the random opponent screen. On start it lays out the player's troops and consumables and,
 * if a lighthouse exists, asks the server for an opponent. A found opponent triggers two parallel
 * requests, stronghold info and loot limits, whose callbacks each set one of two flags;
 * CheckFinished shows the opponent panel only when both have arrived, and the stronghold callback
 * may start a further tribe emblem request. The Next button runs a coroutine that charges
 * priceForNext rum before loading another opponent. Pending request ids are kept so OnDestroy can
 * cancel them, and HUD elements hidden on start are shown again on destroy if unlocked.
 */
using System.Collections;
using UnityEngine;

public class RandomBattleMenu : MonoBehaviour
{
	public GameObject _attackButton;
	public GameObject _attackButtonDisabled;
	public GameObject _nextButton;
	public GameObject _nextButtonDisabled;
	public GameObject _loadingWheel;

	public GameObject _playersInfo;
	public GameObject _myInfo;
	public GameObject _opponentInfo;
	public GameObject _notAvailableInfo;
	public UILabel _notAvailableTitle;
	public UILabel _notAvailableText;

	public GameObject _troops;
	public GameObject _troopDisplayPrefab;
	public GameObject _consumableDisplayPrefab;
	public GameObject _leader;
	public GameObject _brawlPointContainer;

	/// <summary>
	/// Rum charged for each press of Next; Start resets it to 0, which overwrites any value set
	/// before that.
	/// </summary>
	public int priceForNext = 0;
	public UILabel _title;
	public UILabel _playerName;
	public UILabel _playerLevel;
	public UILabel _playerNotoriety;
	public UILabel _playerBrawlPoints;
	public UILabel _opponentNameLabel;
	public UILabel _opponentLevelLabel;
	public GameObject _opponentTribe;
	public UILabel _opponentTribeName;
	public UISprite _opponentTribeBGRight;
	public UISprite _opponentTribeBGCenter;
	public UISprite _opponentTribeIcon;
	public UISprite _opponentTribeEdge;
	public UISprite _opponentTribeSymbol;
	public UILabel _opponentNotorietyLabel;
	public UILabel _opponentLootGoldLabel;
	public UILabel _opponentLootRumLabel;
	public UILabel _opponentLootNotorietyLabel;
	public UILabel _opponentLoot3StarLabel;
	public UILabel _opponentLoot2StarLabel;
	public UILabel _opponentLoot1StarLabel;
	public GameObject _opponentLootGold;
	public GameObject _opponentLootRum;
	public GameObject _opponentLootNotoriety;
	public GameObject _opponentLootBrawlPoints1Star;
	public GameObject _opponentLootBrawlPoints2Star;
	public GameObject _opponentLootBrawlPoints3Star;
	/// <summary>
	/// _finished1 is set by the stronghold info callback and _finished2 by the loot callback; both
	/// must be true before the opponent panel appears.
	/// </summary>
	private bool _finished1;
	private bool _finished2;
	/// <summary>
	/// Ids of pending requests, kept so OnDestroy can cancel them; each callback sets its own id to
	/// -1 once it has answered.
	/// </summary>
	private int priceRequestID1;
	private int priceRequestID2;
	private int priceRequestID3;
	private int priceRequestID4;
	private string opponentStrongholdId = string.Empty;
	/// <summary>
	/// Id of the last opponent shown, compared with each new answer so a repeat can be skipped.
	/// </summary>
	private string old_opponentStrongholdId = string.Empty;

	/// <summary>
	/// Runs from the Next button. If rum is short, it opens the shortage dialog and polls every
	/// frame until the dialog closes, then decides whether to charge.
	/// </summary>
	private IEnumerator ShowNotEnoughRumDialog()
	{
		var rum = GameManager.Instance.GetTotalRum();
		if (rum < priceForNext)
		{
			UIPanel notEnoughRumDialog = GUIManager.Instance.ShowNotEnoughRumDialog(priceForNext - rum);

			while (GUIManager.Instance.NotEnoughDialogOpen)
			{
				yield return null;
			}
			if (notEnoughRumDialog)
			{
				Destroy(notEnoughRumDialog.gameObject);
			}
		}

		// Read again after the dialog, so the charge is judged on the current total and not on the
		// one from before the dialog opened.
		rum = GameManager.Instance.GetTotalRum();

		// With priceForNext at 0, this branch is skipped for any total of 0 or more, so Next
		// spends 0 and loads.
		if (rum < priceForNext)
		{
			string message = Language.Get("I_NOT_ENOUGH_RUM", "Labels");
			GUIManager.Instance.ShowImportantMessage(ref message);
		}
		else
		{
			// Rum is spent before LoadNext, so the loading state starts only after the price is
			// paid.
			GameManager.Instance.SpendRum(priceForNext);
			LoadNext();
			UpdateButtonColor();
		}
	}

	private void UpdateButtonColor()
	{
		if (_nextButton != null)
		{
			_nextButton.GetComponent<UIButton>().UpdateColor(false);
		}
	}

	/// <summary>
	/// Puts the menu into its loading state and hides the opponent panel, then starts the request
	/// chain. A regular PvP battle asks for a random encounter directly, while a brawl first seeks
	/// a match and waits for CheckBrawlEncounterPrice. Any other attack type sends nothing.
	/// </summary>
	private void LoadNext()
	{
		Loading(true);
		_opponentInfo.SetActive(false);

		NGUITools.SetActive(_loadingWheel, true);


		if (RaidManager.Instance._attackType == RaidManager.AttackType.REGULAR_PVP_BATTLE)
		{
			priceRequestID1 = NetworkManager.Instance.Send_Request(
			new GetCommand(
				"encounters/random?stronghold_id=" + GameManager.Instance.GetPlayerId(),
				null,
				new System.Action<string>(GetRandomEncounterSuccess),
				false
			));
		}
		else if (RaidManager.Instance._attackType == RaidManager.AttackType.BRAWL_MATCH)
		{
			NetworkManager.Instance.Send_Request(
				new SeekBrawlMatchCommand(
					"brawl/seek",
					new System.Action<string>(CheckBrawlEncounterPrice),
					false
					)
				);
		}
	}

	/// <summary>
	/// Handles the brawl seek answer. A true result goes on to the best-opponent search, which
	/// feeds the same encounter handler as PvP; otherwise both buttons stay in their disabled form
	/// and the wheel stops, so no opponent is shown.
	/// </summary>
	private void CheckBrawlEncounterPrice(string data)
	{
		JSONObject jsonO = new JSONObject(data);

		if (jsonO["result"].b)
		{
			priceRequestID1 = NetworkManager.Instance.Send_Request(new FindBestOpponentCommand(
					new System.Action<string>(GetRandomEncounterSuccess), null, false)
					);
		}
		else
		{
			_nextButton.SetActive(false);
			_attackButton.SetActive(false);
			_nextButtonDisabled.SetActive(true);
			_attackButtonDisabled.SetActive(true);
			NGUITools.SetActive(_loadingWheel, false);
		}
	}

	/// <summary>
	/// Receives an opponent and skips a repeat of the previous one. It then fires the stronghold
	/// info and loot requests in parallel and hands the opponent to the attack button's loader.
	/// </summary>
	private void GetRandomEncounterSuccess(string data)
	{
		// A destroyed MonoBehaviour compares equal to null in Unity, so answers that arrive after
		// the menu is gone are dropped.
		if(this == null || data == null)
			return;
		priceRequestID1 = -1;
		JSONObject jsonObjectEncounter = new JSONObject(data);
		// An answer without user_id leaves the menu in its loading state.
		if (!jsonObjectEncounter.HasField("user_id"))
		{
			return;
		}
		opponentStrongholdId = jsonObjectEncounter["user_id"].str;
		// The same opponent as last time is skipped by requesting once again; if the server answers
		// that id a second time, he is the one shown.
		if (opponentStrongholdId == old_opponentStrongholdId)
		{
			old_opponentStrongholdId = string.Empty;
			LoadNext();
			return;
		}
		// Remembers this opponent so the next answer can be checked against it.
		old_opponentStrongholdId = opponentStrongholdId;

		priceRequestID3 = NetworkManager.Instance.Send_Request(new GetStrongholdInfoCommand(opponentStrongholdId, true, getPlayerRumSuccess));

		// Asks for loot limits between the player's stronghold and this opponent;
		// GetEncounterBaseDataSuccess handles the answer.
		string url = string.Format("source_stronghold_id={0}&destination_stronghold_id={1}&all_loot_limits=true", GameManager.Instance.GetPlayerId(), opponentStrongholdId);
		priceRequestID2 = NetworkManager.Instance.Send_Request(new GetCommand(url, null, GetEncounterBaseDataSuccess, false));

		// An id that is not a valid GUID is logged, and the opponent name and attack button are
		// left unset.
		if (!NetworkManager.IsValidGUID(opponentStrongholdId))
		{
			Debug.LogError(name + ": [GetEncounterSuccess] Invalid encounter id! " + opponentStrongholdId + ".");
			return;
		}
		string opponentName = (!jsonObjectEncounter.HasField("name")) ? string.Empty : jsonObjectEncounter["name"].str;
		SetLabel(_opponentNameLabel, opponentName);
		if (_attackButton != null)
		{
			LoadFriendStronghold loadFriendStronghold = _attackButton.GetComponent<LoadFriendStronghold>();
			if ((bool)loadFriendStronghold)
			{
				// Passes whether the current attack is a brawl match, along with the source tag.
				loadFriendStronghold.SetData(opponentStrongholdId, opponentName, RaidManager.Instance._attackType == RaidManager.AttackType.BRAWL_MATCH, "RandomBattle");
				loadFriendStronghold.SetSource(PirateEventCreator.VisitSource.RandomBattle);
			}
		}
	}

	/// <summary>
	/// Fills the loot panel from the loot-limits answer: gold and rum for regular PvP, or the three
	/// star tiers from RaidManager for a brawl, hiding the other set. Missing fields count as 0,
	/// and float values are truncated to int, so 12.9 gold shows as 12.
	/// </summary>
	private void GetEncounterBaseDataSuccess(string data)
	{
		if (this == null || data == null)
		{
			return;
		}
		priceRequestID2 = -1;
		JSONObject jsonObjectEncounterBaseData = new JSONObject(data);

		int loot1 = 0;
		int loot2 = 0;

		if (RaidManager.Instance._attackType == RaidManager.AttackType.REGULAR_PVP_BATTLE)
		{
			_opponentLootGold.SetActive(true);
			_opponentLootRum.SetActive(true);

			loot1 = (!jsonObjectEncounterBaseData.HasField("loot_gold")) ? 0 : ((int)jsonObjectEncounterBaseData["loot_gold"].n);
			loot2 = (!jsonObjectEncounterBaseData.HasField("loot_rum")) ? 0 : ((int)jsonObjectEncounterBaseData["loot_rum"].n);
			SetLabel(_opponentLootGoldLabel, loot1.ToString());
			SetLabel(_opponentLootRumLabel, loot2.ToString());

			_opponentLootBrawlPoints3Star.SetActive(false);
			_opponentLootBrawlPoints2Star.SetActive(false);
			_opponentLootBrawlPoints1Star.SetActive(false);
		}
		else if (RaidManager.Instance._attackType == RaidManager.AttackType.BRAWL_MATCH)
		{
			_opponentLootBrawlPoints3Star.SetActive(true);
			_opponentLootBrawlPoints2Star.SetActive(true);
			_opponentLootBrawlPoints1Star.SetActive(true);

			SetLabel(_opponentLoot3StarLabel, RaidManager.Instance.GetBrawlLoot3Stars().ToString());
			SetLabel(_opponentLoot2StarLabel, RaidManager.Instance.GetBrawlLoot2Stars().ToString());
			SetLabel(_opponentLoot1StarLabel, RaidManager.Instance.GetBrawlLoot1Stars().ToString());

			_opponentLootGold.SetActive(false);
			_opponentLootRum.SetActive(false);
		}

		// Notoriety loot is shown in both modes.
		int notoriety = (!jsonObjectEncounterBaseData.HasField("loot_notoriety")) ? 0 : ((int)jsonObjectEncounterBaseData["loot_notoriety"].n);
		SetLabel(_opponentLootNotorietyLabel, notoriety.ToString());

		// Marks the second half as done; the panel appears once getPlayerRumSuccess has also set
		// _finished1.
		_finished2 = true;
		CheckFinished();
	}

	/// <summary>
	/// Handles the opponent's stronghold info. It shows notoriety floored to an int, or N/A when
	/// the field is absent, then either requests the tribe emblem or resets the tribe display to
	/// its no-tribe look. The emblem request does not hold back the panel; only _finished1 is set
	/// here.
	/// </summary>
	private void getPlayerRumSuccess(string data)
	{
		if (this == null || data == null)
		{
			return;
		}
		priceRequestID3 = -1;
		JSONObject jsonObject = new JSONObject(data);
		SetLabel(_opponentNotorietyLabel, (!jsonObject.HasField("loot_notoriety")) ? "N/A" : Mathf.FloorToInt(jsonObject["loot_notoriety"].n).ToString());

		// getDataField returns an empty string for a missing key, so a missing alliance_id is
		// treated the same as an empty one.
		string tribeID = getDataField(jsonObject, "alliance_id");
		if (tribeID != string.Empty)
		{
			priceRequestID4 = NetworkManager.Instance.Send_Request(new GetTribeEmblemCommand(tribeID, true, getTribeSuccess));
		}
		else
		{
			// No-tribe look: white colors and a hidden trophy symbol, the same look
			// getTribeSuccess uses for an empty answer.
			if ((bool)_opponentTribeName)
				_opponentTribeName.text = "NOT_IN_TRIBE";
			if (_opponentTribeBGRight && _opponentTribeBGCenter && _opponentTribeIcon)
			{
				_opponentTribeBGRight.color = _opponentTribeIcon.color = _opponentTribeBGCenter.color = Color.white;
			}
			if (_opponentTribeEdge && _opponentTribeSymbol)
			{
				_opponentTribeEdge.color = _opponentTribeSymbol.color = Color.white;
			}

			if (_opponentTribeSymbol)
				NGUITools.SetActive(_opponentTribeSymbol.gameObject, false);
		}

		_finished1 = true;

		CheckFinished();
	}

	/// <summary>
	/// Shows the opponent panel only after both data callbacks have run, in whichever order they
	/// arrive. It then clears the flags so the next LoadNext waits for both again.
	/// </summary>
	private void CheckFinished()
	{
		if (_finished1 && _finished2)
		{
			Loading(false);
			_opponentInfo.SetActive(true);
			_finished1 = false;
			_finished2 = false;
		}
	}

	/// <summary>
	/// Lays out one icon per owned unit type and per owned consumable type, in columns of five.
	/// Slot i goes to x = start + 150 * (i / 5) and y = -50 - 150 * (i % 5), using integer
	/// division. Troops start at x 100 and consumables at x 450, and a type with a count of 0 takes
	/// no slot.
	/// </summary>
	private void SetupTroops()
	{
		int index = 0;
		double num = -50.0;
		double num2 = 100.0;
		double num3 = -150.0;
		double num4 = 150.0;

		int scallies = UnitManager.Instance.GetUnitCountByType(UnitTypes.SCALLYWAG);
		int clubbers = UnitManager.Instance.GetUnitCountByType(UnitTypes.CLUBBER);
		int zeps = UnitManager.Instance.GetUnitCountByType(UnitTypes.ZEPPELIN);
		int scoundrells = UnitManager.Instance.GetUnitCountByType(UnitTypes.SCOUNDRELL);
		int crazies = UnitManager.Instance.GetUnitCountByType(UnitTypes.CRAZY_CANNONEER);
		int cannonmen = UnitManager.Instance.GetUnitCountByType(UnitTypes.CANNON_UNIT);
		int sappers = UnitManager.Instance.GetUnitCountByType(UnitTypes.SAPPER);
		int maids = UnitManager.Instance.GetUnitCountByType(UnitTypes.FIRST_MAID);
		int kongs = UnitManager.Instance.GetUnitCountByType(UnitTypes.CALICO_KONG);

		index = 0;

		UnitTypes leaderType = LeaderManager.Instance.Leader;
		// The leader display is visible only once the tutorial is finished.
		_leader.SetActive(GameManager.Instance.IsTutorialFinished());
		var leadd = _leader.GetComponent<CombatTroopDisplay>();
		// A leader takes slot 0, so the first troop goes to slot 1 at (100, -200); with no leader,
		// it would be at (100, -50).
		if (leadd && leaderType != UnitTypes.NONE)
		{
			leadd._icon.spriteName = UnitManager.Instance.GetUnitIconByType(leaderType);
			index++;
		}

		if (scallies > 0)
		{
			// Slot 5 starts a new column: (100 + 150, -50) = (250, -50).
			CreateTroopDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), scallies, "Scallywag");
			index++;
		}

		if (scoundrells > 0)
		{
			CreateTroopDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), scoundrells, "Scoundrel");
			index++;
		}

		if (clubbers > 0)
		{
			CreateTroopDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), clubbers, "Clubber");
			index++;
		}

		if (crazies > 0)
		{
			CreateTroopDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), crazies, "CrazyCannoneer");
			index++;
		}

		if (cannonmen > 0)
		{
			CreateTroopDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), cannonmen, "CannonMan");
			index++;
		}

		if (zeps > 0)
		{
			CreateTroopDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), zeps, "Zepp");
			index++;
		}

		if (sappers > 0)
		{
			CreateTroopDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), sappers, "Sapper");
			index++;
		}

		if (maids > 0)
		{
			CreateTroopDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), maids, "Maid");
			index++;
		}

		if (kongs > 0)
		{
			CreateTroopDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), kongs, "monkey_leader");
			index++;
		}

		// Consumables

		int bombs = UnitManager.Instance.GetConsumableAmount(PowerupType.GrenadeBomb);
		int artilleries = UnitManager.Instance.GetConsumableAmount(PowerupType.ShipSupport);
		int cbombs = UnitManager.Instance.GetConsumableAmount(PowerupType.ControlBomb);
		int grogbottles = UnitManager.Instance.GetConsumableAmount(PowerupType.BottleOfGrog);
		int pepperoids = UnitManager.Instance.GetConsumableAmount(PowerupType.FoofPowder);
		int raageorbs = UnitManager.Instance.GetConsumableAmount(PowerupType.EnragePotion);
		int gangGrogL1 = UnitManager.Instance.GetConsumableAmount(PowerupType.GangBottleOfGrog);
		int gangGrogL2 = UnitManager.Instance.GetConsumableAmount(PowerupType.GangBombardment);
		int gangGrogL3 = UnitManager.Instance.GetConsumableAmount(PowerupType.GangClusterBomb);

		// Consumables restart at slot 0 in their own block of columns, starting at x 450.
		index = 0;

		num = -50.0;
		num2 = 450.0;
		num3 = -150.0;
		num4 = 150.0;

		if (bombs > 0)
		{
			CreateConsumableDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), bombs, "Grenade_Bomb");
			index++;
		}

		if (grogbottles > 0)
		{
			CreateConsumableDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), grogbottles, "GrogBottle1");
			index++;
		}

		if (artilleries > 0)
		{
			CreateConsumableDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), artilleries, "Shipsupport");
			index++;
		}

		if (pepperoids > 0)
		{
			CreateConsumableDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), pepperoids, "Foofpowder");
			index++;
		}

		if (cbombs > 0)
		{
			CreateConsumableDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), cbombs, "Control_Bomb");
			index++;
		}

		if (raageorbs > 0)
		{
			CreateConsumableDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), raageorbs, "RageOrb");
			index++;
		}

		if (gangGrogL1 > 0)
		{
			CreateConsumableDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), gangGrogL1, "Gang_Bottle");
			index++;
		}

		if (gangGrogL2 > 0)
		{
			CreateConsumableDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), gangGrogL2, "Gang_Bomb");
			index++;
		}

		if (gangGrogL3 > 0)
		{
			CreateConsumableDisplay((float)(num2 + num4 * (double)(index / 5)), (float)(num + num3 * (double)(index % 5)), gangGrogL3, "Gang_Cluster");
			index++;
		}
	}

	/// <summary>
	/// Instantiates a troop icon under _troops, resets its local scale to 1 after parenting and
	/// places it at the given local offset. The quantity becomes the label and iconName the sprite.
	/// </summary>
	private void CreateTroopDisplay(float offsetX, float offsetY, int quantity, string iconName)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(_troopDisplayPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		gameObject.transform.parent = _troops.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
		CombatTroopDisplay component = gameObject.GetComponent<CombatTroopDisplay>();
		if ((bool)component)
		{
			component._label.text = quantity.ToString();
			component._icon.spriteName = iconName;
		}
	}

	/// <summary>
	/// Works like CreateTroopDisplay but uses the consumable prefab; both kinds go under _troops
	/// and share the CombatTroopDisplay component.
	/// </summary>
	private void CreateConsumableDisplay(float offsetX, float offsetY, int quantity, string iconName)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(_consumableDisplayPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		gameObject.transform.parent = _troops.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = new Vector3(offsetX, offsetY, 0f);
		CombatTroopDisplay component = gameObject.GetComponent<CombatTroopDisplay>();
		if ((bool)component)
		{
			component._label.text = quantity.ToString();
			component._icon.spriteName = iconName;
		}
	}

	/// <summary>
	/// Applies the tribe emblem answer. An empty or JSON null answer resets the display to the
	/// no-tribe look; otherwise it sets the name, the background and trophy colors, and the trophy
	/// sprite.
	/// </summary>
	private void getTribeSuccess(string data)
	{
		if (this == null || data == null)
		{
			return;
		}
		priceRequestID4 = -1;
		JSONObject jsonObject = new JSONObject(data);
		
		if (data == string.Empty || jsonObject.IsNull)
		{
			//"no tribe"
			if ((bool)_opponentTribeName)
				_opponentTribeName.text = "NOT_IN_TRIBE";
			if (_opponentTribeBGRight && _opponentTribeBGCenter && _opponentTribeIcon)
			{
				_opponentTribeBGRight.color = _opponentTribeIcon.color = _opponentTribeBGCenter.color = Color.white;
			}
			if (_opponentTribeEdge && _opponentTribeSymbol)
			{
				_opponentTribeEdge.color = _opponentTribeSymbol.color = Color.white;
			}

			if (_opponentTribeSymbol)
				NGUITools.SetActive(_opponentTribeSymbol.gameObject, false);
		}
		else
		{
			//tribe found

			if (_opponentTribe)
			{
				NGUITools.SetActive(_opponentTribe, true);
				// Defaults used when the answer omits a field: DarkBlue background, LightGreen
				// trophy and shape 1.
				BaseTribePanel.EmblemColor color1 = BaseTribePanel.EmblemColor.DarkBlue;
				BaseTribePanel.EmblemColor color2 = BaseTribePanel.EmblemColor.LightGreen;
				int shape = 1;

				if (jsonObject.HasField("emblem_color"))
				{
					// Enum.Parse ignores case here, so darkblue matches DarkBlue; a name that
					// matches no member throws ArgumentException.
					color1 = (BaseTribePanel.EmblemColor)System.Enum.Parse(typeof(BaseTribePanel.EmblemColor), jsonObject["emblem_color"].str, true);
				}
				if (jsonObject.HasField("trophy_color"))
				{
					color2 = (BaseTribePanel.EmblemColor)System.Enum.Parse(typeof(BaseTribePanel.EmblemColor), jsonObject["trophy_color"].str, true);
				}
				if (jsonObject.HasField("trophy_shape"))
				{
					shape = (int)jsonObject["trophy_shape"].n;
				}

				// The name is passed through NetworkManager.UnEscapeURL before display.
				_opponentTribeName.text = NetworkManager.UnEscapeURL(getDataField(jsonObject, "name"));
				_opponentTribeBGRight.color = _opponentTribeIcon.color = _opponentTribeBGCenter.color = BaseTribePanel.EnumToColor(color1);

				_opponentTribeEdge.color = _opponentTribeSymbol.color = BaseTribePanel.EnumToColor(color2);
				NGUITools.SetActive(_opponentTribeSymbol.gameObject, true);
				// A trophy shape of 3 selects the sprite tribe_trophy_3.
				_opponentTribeSymbol.spriteName = "tribe_trophy_" + shape;
			}
		}
	}

	/// <summary>
	/// Returns the string value of key, or an empty string when the key is absent.
	/// </summary>
	private string getDataField(JSONObject jsonObj, string key)
	{
		if (jsonObj[key] == null)
		{
			return string.Empty;
		}
		return jsonObj[key].str;
	}

	/// <summary>
	/// Swaps each button with its disabled twin and shows the wheel while loading; false reverses
	/// all five.
	/// </summary>
	private void Loading(bool loading)
	{
		NGUITools.SetActive(_nextButton, !loading);
		NGUITools.SetActive(_attackButton, !loading);
		NGUITools.SetActive(_nextButtonDisabled, loading);
		NGUITools.SetActive(_attackButtonDisabled, loading);
		NGUITools.SetActive(_loadingWheel, loading);
	}

	/// <summary>
	/// Writes the label only if it exists, so a missing label reference is skipped.
	/// </summary>
	protected void SetLabel(UILabel label, string val)
	{
		if ((bool)label)
		{
			label.text = val;
		}
	}

	protected int GetInt(JSONObject jsonObj, string key)
	{
		if (jsonObj[key] == null)
		{
			return 0;
		}
		return (int)jsonObj[key].n;
	}

	/// <summary>
	/// Sets the titles and player info, then loads an opponent only when the player owns a
	/// lighthouse. Without one, the not-available message shows, the players info is hidden and
	/// Next is never wired. Troops are laid out either way, and then the main HUD elements are
	/// hidden until OnDestroy.
	/// </summary>
	private void Start()
	{
		if (RaidManager.Instance._attackType == RaidManager.AttackType.BRAWL_MATCH)
		{
			// The brawl title is uppercased; the battle title is used as returned.
			SetLabel(_title, Language.Get("T_TITLE_RANDOM_BRAWL", "Menu").ToUpper());
		}
		else
		{
			SetLabel(_title, Language.Get("T_TITLE_RANDOM_BATTLE", "Menu"));
		}

		SetLabel(_notAvailableTitle, Language.Get("CONSTRUCTION_LIGHTHOUSE"));
		SetLabel(_notAvailableText, Language.Get("LIGHTHOUSE_TO_OPPONENT"));

		SetLabel(_playerName, GameManager.Instance.GetPlayerName());
		SetLabel(_playerNotoriety, GameManager.Instance.GetNotoriety().ToString());

		bool hasLighthouse = BuildingManager.Instance.HasLighthouse();
		if (hasLighthouse)
		{
			if ((bool)_notAvailableInfo)
				NGUITools.SetActive(_notAvailableInfo, false);
			if ((bool)_opponentInfo)
				NGUITools.SetActive(_opponentInfo, false);
			// Next is wired only here, and OnDestroy removes the handler.
			if ((bool)_nextButton)
				UIEventListener.Get(_nextButton).onClick += CheckNext;


			LoadNext();
		}
		else
		{
			if ((bool)_notAvailableInfo)
				NGUITools.SetActive(_notAvailableInfo, true);
			if ((bool)_playersInfo)
				NGUITools.SetActive(_playersInfo, false);
		}

		SetupTroops();
		UpdateButtonColor();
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
		// Set after the layout, so Next costs 0 rum from the first press.
		priceForNext = 0;
	}

	/// <summary>
	/// Button handler that starts the rum check coroutine on this menu; the coroutine stops if the
	/// menu is destroyed.
	/// </summary>
	void CheckNext(GameObject obj)
	{
		StartCoroutine(ShowNotEnoughRumDialog());
	}

	/// <summary>
	/// Cancels the four tracked requests, unhooks the Next handler and shows again only the HUD
	/// elements that are unlocked, undoing what Start hid.
	/// </summary>
	private void OnDestroy()
	{
		NetworkManager.Instance.CancelOfflineRequest(priceRequestID1);
		NetworkManager.Instance.CancelOfflineRequest(priceRequestID2);
		NetworkManager.Instance.CancelOfflineRequest(priceRequestID3);
		NetworkManager.Instance.CancelOfflineRequest(priceRequestID4);
		if (_nextButton != null)
			UIEventListener.Get(_nextButton).onClick -= CheckNext;

		if (HUDElement.IsUnlocked(eHUDElement.BLACK_MARKET))
		{
			HUDElement.ShowElement(eHUDElement.BLACK_MARKET);
		}
		if (HUDElement.IsUnlocked(eHUDElement.CONSTRUCTION))
		{
			HUDElement.ShowElement(eHUDElement.CONSTRUCTION);
		}
		if (HUDElement.IsUnlocked(eHUDElement.TOPLIST))
		{
			HUDElement.ShowElement(eHUDElement.TOPLIST);
		}
		if (HUDElement.IsUnlocked(eHUDElement.SOCIAL_HUB))
		{
			HUDElement.ShowElement(eHUDElement.SOCIAL_HUB);
		}
		if (HUDElement.IsUnlocked(eHUDElement.BATTLE_MENU))
		{
			HUDElement.ShowElement(eHUDElement.BATTLE_MENU);
		}
		if (HUDElement.IsUnlocked(eHUDElement.MAP))
		{
			HUDElement.ShowElement(eHUDElement.MAP);
		}
		if (HUDElement.IsUnlocked(eHUDElement.BATTLE_LOG))
		{
			HUDElement.ShowElement(eHUDElement.BATTLE_LOG);
		}
		if (HUDElement.IsUnlocked(eHUDElement.SETTINGS))
		{
			HUDElement.ShowElement(eHUDElement.SETTINGS);
		}
		if (HUDElement.IsUnlocked(eHUDElement.CHAT))
		{
			HUDElement.ShowElement(eHUDElement.CHAT);
		}
		if (HUDElement.IsUnlocked(eHUDElement.PEARL_SHOP))
		{
			HUDElement.ShowElement(eHUDElement.PEARL_SHOP);
		}
	}
}

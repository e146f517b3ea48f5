/*
 * Drives the button that pays a price and searches for a random opponent's stronghold to visit. A
 * click disables this button and the attack button, then runs PayAndSearch. PayAndSearch may wait
 * on the not-enough-rum dialog, then buffers the price and requests a player by the raid's attack
 * type. OnRandomPlayer rejects a repeated PID, a friend or a non-social id, retrying until
 * _attempt reaches 10. A player who passes these checks is loaded through OnNeighbourLoaded, which
 * starts the level load. The last PID is static, so it is shared across instances and can be
 * preset through SetPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NextButton : MonoBehaviour
{
	public string scene = "map";

	public UIButton _attackButton;

	public BeginAttack _attackScript;

	/// <summary>
	/// Reset to 0 in Awake, so any value set in the Inspector is replaced.
	/// </summary>
	public int priceForNext;

	private GameObject _go;

	private UILabel _rl;

	/// <summary>
	/// Handle of the pending random-player request, cleared to -1 when a reply arrives.
	/// </summary>
	private int _randomRequest;

	/// <summary>
	/// Counts repeats and skips during searches; 10 ends the search with the no-players dialog.
	/// </summary>
	private int _attempt;

	private int _neighbourRequest = -1;

	private string _uid = string.Empty;

	private static string currentPID = string.Empty;

	private static string _lastPID = string.Empty;

	private void Awake()
	{
		priceForNext = 0;
		_go = base.gameObject;
		UIEventListener.Get(_go).onClick += OnClick;
		EnableButtons();
	}

	private void OnDestroy()
	{
		// Both stored request handles are cancelled when the button is destroyed.
		NetworkManager.Instance.CancelOfflineRequest(_randomRequest);
		NetworkManager.Instance.CancelOfflineRequest(_neighbourRequest);
		if (_go != null)
		{
			UIEventListener.Get(_go).onClick -= OnClick;
		}
	}

	private void OnClick(GameObject p)
	{
		// Clicks are ignored while the attack script blocks clicking or a building is being moved.
		if (_attackScript != null && !_attackScript.ClickEnabled)
		{
			return;
		}
		if (BuildingManager.Instance.MovedBuilding != null)
		{
			return;
		}
		// The offline check comes before the buttons are disabled, so they stay usable after the
		// message.
		if (!NetworkManager.Instance.IsOnline())
		{
			string concreteText = Language.Get("SERVER_CONN_NO_INTERNET", "Default");
			GUIManager.Instance.ShowImportantMessage(ref concreteText);
			return;
		}
		UIButton component = GetComponent<UIButton>();
		if (component != null)
		{
			component.isEnabled = false;
		}
		if (_attackButton != null)
		{
			_attackButton.isEnabled = false;
		}
		StartCoroutine(PayAndSearch());
		GameManager.Instance.IsPlayingVisit = false;
	}

	private void EnableButtons()
	{
		if (_go != null)
		{
			_go.GetComponent<UIButton>().isEnabled = true;
			_go.GetComponent<UIButton>().UpdateColor(immediate: false);
		}
		if (_attackButton != null)
		{
			_attackButton.isEnabled = true;
		}
	}

	private IEnumerator PayAndSearch()
	{
		int concreteFromPrefs = GameManager.Instance.GetTotalRum();
		// Example: 30 rum against a price of 50 opens the dialog asking for 20.
		if (concreteFromPrefs < priceForNext)
		{
			UIPanel concreteBuildingDiscount = GUIManager.Instance.ShowNotEnoughRumDialog(priceForNext - concreteFromPrefs);
			// Waits one frame at a time until the dialog closes.
			while (GUIManager.Instance.NotEnoughDialogOpen)
			{
				yield return null;
			}
			if (concreteBuildingDiscount != null)
			{
				Object.Destroy(concreteBuildingDiscount.gameObject);
			}
		}
		// Rechecked because the total may have changed while the dialog was open.
		concreteFromPrefs = GameManager.Instance.GetTotalRum();
		if (concreteFromPrefs < priceForNext)
		{
			string concreteText = Language.Get("NOT_ENOUGH_RUM", "Default");
			GUIManager.Instance.ShowImportantMessage(ref concreteText);
			EnableButtons();
			yield break;
		}
		GameManager.Instance.BufferCurrency(priceForNext);
		RequestRandomPlayer();
		EventManager.Instance.AddAPIEvent(PirateEventCreator.FlurryPvpPreview("true"));
	}

	private void RequestRandomPlayer()
	{
		// Only these two attack types send a request; any other type sends nothing.
		if (RaidManager.Instance._attackType == RaidManager.AttackType.REGULAR_PVP_BATTLE)
		{
			_randomRequest = NetworkManager.Instance.Send_Request(new FSGetRequest("getRandomNeighbour/" + GameManager.Instance.GetPlayerId(), null, OnRandomPlayer));
		}
		else if (RaidManager.Instance._attackType == RaidManager.AttackType.BRAWL_MATCH)
		{
			NetworkManager.Instance.Send_Request(new BrawlGetRandomFriendRequest("BRAWLER_NOT_AVAILABLE", OnBrawlPlayer));
		}
	}

	private void OnBrawlPlayer(string p)
	{
		JSONObject jSONObject = new JSONObject(p);
		// A brawl reply flagged as an error falls back to a random-friend request, whose reply
		// goes to OnRandomPlayer.
		if (jSONObject["error"].b)
		{
			_randomRequest = NetworkManager.Instance.Send_Request(new RandomFriendRequest(OnRandomPlayer));
		}
	}

	private void OnRandomPlayer(string p)
	{
		_randomRequest = -1;
		JSONObject jSONObject = new JSONObject(p);
		// A reply without "friend" ends the search with the no-players dialog and re-enables the buttons.
		if (!jSONObject.HasField("friend"))
		{
			GUIManager.Instance.ShowNoPlayersAvailableDialog();
			EnableButtons();
			return;
		}
		// A missing PID becomes an empty string, so two replies without PIDs count as a repeat.
		currentPID = ((!jSONObject.HasField("PID")) ? string.Empty : jSONObject["PID"].str);
		Debug.Log("currentPID : " + currentPID);
		Debug.Log("_lastPID : " + _lastPID);
		if (currentPID.Equals(_lastPID))
		{
			Debug.LogError(base.name + " requested again the same PID");
			_attempt++;
			if (_attempt >= 10)
			{
				Debug.LogError(base.name + " too many repeats: No Players Available");
				GUIManager.Instance.ShowNoPlayersAvailableDialog();
				return;
			}
			RequestRandomPlayer();
			return;
		}
		// The PID is stored only after it passes the repeat check, so each later reply is compared
		// with the last accepted one.
		_lastPID = currentPID;
		_uid = jSONObject["friend"].str;
		// Friends and invalid ids are skipped, each skip raising _attempt toward the same limit.
		if (GameManager.Instance.IsFriend(_uid))
		{
			Debug.LogError(base.name + " already friend");
			SkipPlayer();
		}
		else if (!NetworkManager.IsSocialId(_uid))
		{
			Debug.LogError(base.name + " invalid uid: " + _uid + " try again");
			SkipPlayer();
		}
		else
		{
			// Only a non-friend with a valid social id gets a neighbour request, whose reply
			// continues in OnNeighbourLoaded.
			_neighbourRequest = NetworkManager.Instance.Send_Request(new FSGetRequest("getNeighbour/" + _uid, null, OnNeighbourLoaded));
		}
	}

	/// <summary>
	/// Counts a skipped player toward the limit of 10 tries, then asks for another or gives up
	/// with the no-players dialog.
	/// </summary>
	private void SkipPlayer()
	{
		_attempt++;
		if (_attempt >= 10)
		{
			GUIManager.Instance.ShowNoPlayersAvailableDialog();
			return;
		}
		RequestRandomPlayer();
	}

	private void OnNeighbourLoaded(string p)
	{
		GameManager.Instance.BufferCurrency(priceForNext);
		EventManager.Instance.AddEvent(PirateEventCreator.SearchPvPAny(_attempt));
		GUIManager.Instance.CloseAll();
		GUIManager.Instance.HideCurrentPanel();
		GUIManager.Instance.HideCurrentInGamePanel();
		// Loads the scene as a friend stronghold, passing the accepted uid and PID.
		GameManager.Instance.StartLoadingLevel(scene, LevelType.FRIEND_STRONGHOLD, _uid, currentPID);
		MissionManager.Instance.IncStat(MissionManager.StatsTypes.PLAYERS_VISITED, 1);
		GUIManager.Instance.ShowPanel(PanelContainer.ContainerID.HUD);
		PirateEventCreator.HowPlayerEndedHere = PirateEventCreator.VisitSource.NextButton;
	}

	/// <summary>
	/// Lets other code mark a PID, so the next random reply carrying it is treated as a repeat.
	/// </summary>
	public static void SetPlayer(string pID)
	{
		_lastPID = pID;
	}
}

/*
 * Shows the league top list for one division at a time, with the local player's name, points and
 * trophy shown above it. OnEnable fills the player row and selects the player's own league.
 * ShowTopFromLeague hides the old rows, shows the loading rudder and sends a request whose
 * callback comes from TopListReturnFor. That callback passes a reply on to OnTopListReturn only
 * while its division is still selected. OnTopListReturn sorts the entries by points, creates any
 * missing rows and fills rank, name, points and an optional fight button for each one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowLeagueTopListPanel : MonoBehaviour
{
	public UILabel header;
	public MainPlayerDisplay _mainPlayer;
	public GameObject _leaguePlayerDisplayPrefab;
	
	public GameObject _noPlayersInList;
	public DisplayRudder _rudderDisplay;
	public List<GameObject> _topPlayersDisplay;
	/// <summary>
	/// Raw JSON entries of the last accepted reply; they are copied into BrawlPlayerData before
	/// sorting.
	/// </summary>
	private JSONObject[] topPlayersData;
	
	public ShowLeagueToplist _division1Button;
	public ShowLeagueToplist _division2Button;
	public ShowLeagueToplist _division3Button;
	public ShowLeagueToplist _division4Button;
	public ShowLeagueToplist _division5Button;
	public ShowLeagueToplist _division6Button;
	
	public UILabel _topPlayersLabel;
	
	/// <summary>
	/// Index of the selected division, 0 to 5. It is written only by ShowTopFromLeague and read to
	/// filter replies, to show fight buttons and to light the division buttons.
	/// </summary>
	int _toplistFrom;
	
	private void Start()
	{
		if (GUIManager.Instance == null)
			return;
		
		// Unity runs OnEnable before Start, so on the first activation CreateDisplay() hides the
		// serialized rows. This empty list then replaces them and is filled only by
		// CreateDisplay(int).
		_topPlayersDisplay = new List<GameObject>();
	}
	
	private void OnEnable ()
	{
		GameManager.Instance.GetPlayerId();
		_mainPlayer._playerName.text = GameManager.Instance.GetPlayerName();
		_mainPlayer._brawlPoints.text = GameManager.Instance.GetMyBrawlpoints().ToString ();
		_mainPlayer.ShowTrophy(GameManager.Instance.GetLeague());
		header.text = Language.Get("L_TIDE");
		
		// Places the loading indicator at a fixed local position (y = 580 - 130 = 450) at double
		// scale.
		_rudderDisplay.Init (gameObject, new Vector3(900.0f, 580.0f - 130.0f, 0), new Vector3(2.0f, 2.0f, 2));
		NetworkManager.Instance.Send_Request(new MsgGetMyLeagueTopList(GameManager.Instance.GetLeague(), TopListReturnFor(GameManager.Instance.GetLeague())));
		HandleDivisionButtons (GameManager.Instance.GetLeague ());
		ShowTopFromLeague (GameManager.Instance.GetLeague());

	}
	
	public void OnTopListReturn(string toplistReturn)
	{
		
		// A reply can arrive after the panel is destroyed. Unity's overloaded == makes a destroyed
		// object compare equal to null, so the reply is ignored.
		if(this == null || this.gameObject == null)
		{
			return;
		}

		_rudderDisplay.SetActive(false);

		LeaguePlayerDisplay leaguePlayerDisplay;

		JSONObject tData = new JSONObject(toplistReturn);
		// A missing or empty "toplist" shows the placeholder and hides every row. The division
		// buttons are left untouched on this path.
		if(tData["toplist"]== null || tData["toplist"].Count == 0)
		{
			_noPlayersInList.SetActive(true);
			for(int i = 0;i<_topPlayersDisplay.Count;i++)
			{
				_topPlayersDisplay[i].SetActive(false);
			}					
			return;
		}
		else
		{
			_noPlayersInList.SetActive(false);
		}
		topPlayersData = tData["toplist"].list.ToArray();
		// Rows are only ever added, never removed. If the list is shorter than before, the extra
		// rows stay hidden from the last reset.
		if(topPlayersData.Length > _topPlayersDisplay.Count)
			CreateDisplay(topPlayersData.Length);
		
		List<BrawlPlayerData> fullTopListSorting = new List<BrawlPlayerData>();
		for(int i = 0; i < topPlayersData.Length; i++)
		{
			BrawlPlayerData toplistData = new BrawlPlayerData();
			toplistData.playerID = topPlayersData[i]["player_id"].str;
			toplistData.playerName = topPlayersData[i]["username"].str;
			// The score is read as a JSON number and truncated to an int.
			toplistData.brawlPoints = (int)topPlayersData[i]["score_points"].n;
			
			fullTopListSorting.Add(toplistData);
		}
		
		// Sorts by points in descending order. For example, scores 120, 300 and 200 give ranks 1 =
		// 300, 2 = 200 and 3 = 120. List.Sort is not stable, so equal scores can come out in any
		// order.
		fullTopListSorting.Sort((a, b) => b.brawlPoints.CompareTo(a.brawlPoints));
		
		for(int i = 0; i < fullTopListSorting.Count; i++)
		{
			leaguePlayerDisplay = _topPlayersDisplay[i].GetComponent<LeaguePlayerDisplay>();
			// Only the first three sorted rows turn on a place sprite.
			switch (i)
			{
				case 0:
					leaguePlayerDisplay._firstPlace.gameObject.SetActive(true);
				break;
				
				case 1:
					leaguePlayerDisplay._secondPlace.gameObject.SetActive(true);
				break;
				
				case 2:
					leaguePlayerDisplay._thirdPlace.gameObject.SetActive(true);
				break;
			}
			leaguePlayerDisplay.gameObject.SetActive(true);
			
			leaguePlayerDisplay._playerName.text = fullTopListSorting[i].playerName;
			leaguePlayerDisplay._rankNumber.text = string.Empty+(i+1).ToString();
			leaguePlayerDisplay._brawlPoints.text = fullTopListSorting[i].brawlPoints.ToString();
			
			// Getting from having the list visible. Also we should not be able to attack ourself.
			if ( _toplistFrom == GameManager.Instance.GetLeague() && !fullTopListSorting[i].playerID.Equals( GameManager.Instance.GetPlayerId() ) )
			{
				NGUITools.SetActive(leaguePlayerDisplay._fightPlayer.gameObject, true);
				leaguePlayerDisplay._fightPlayer.SetData(fullTopListSorting[i].playerID, fullTopListSorting[i].playerName, true, "LoadingScreen");
				leaguePlayerDisplay._fightPlayer.SetSource(PirateEventCreator.VisitSource.TournamentTopList);
			}
			else
			{
				NGUITools.SetActive(leaguePlayerDisplay._fightPlayer.gameObject, false);
			}
		
		}
		
		// The division buttons are relit from _toplistFrom only when all six references are
		// assigned.
		if (_division1Button != null && _division2Button != null && _division3Button != null && _division4Button != null && _division5Button != null && _division6Button != null)
			{
				_division1Button.Activate (_toplistFrom == 0);
				_division2Button.Activate (_toplistFrom == 1);
				_division3Button.Activate (_toplistFrom == 2);
				_division4Button.Activate (_toplistFrom == 3);
				_division5Button.Activate (_toplistFrom == 4);
				_division6Button.Activate (_toplistFrom == 5);
			}
	}
	
	private void CreateDisplay(int amount)
	{
		for(int i = _topPlayersDisplay.Count; i < amount; i++)
		{
			GameObject playerDisplay = (GameObject)Instantiate(_leaguePlayerDisplayPrefab);
			playerDisplay.transform.parent = gameObject.transform;
			Vector3 displayPos = Vector3.zero;
			// Rows stack downward from y = 630 in steps of 120, so row 0 sits at 630 and row 3 at
			// 270.
			displayPos.y = (630) + (-120)*i;
			playerDisplay.transform.localPosition = displayPos;
			playerDisplay.transform.localScale = Vector3.one;
			_topPlayersDisplay.Add(playerDisplay);
		}
	}

	public void ShowTopFromLeague (int leagueIndex)
	{
		_toplistFrom = leagueIndex;
		// This parameterless overload creates nothing. It puts the panel into the loading state
		// before the new request goes out.
		CreateDisplay();
		// Change list header text to match selection
		_topPlayersLabel.text = Language.Get("L_TOPPLAYERS").Replace("{LEAGUE}", Language.Get("L_LEAGUENAME_" + (leagueIndex + 1).ToString()));
		NetworkManager.Instance.Send_Request(new MsgGetMyLeagueTopList(leagueIndex, TopListReturnFor(leagueIndex)));
		HandleDivisionButtons (leagueIndex);
	}

	/// <summary>
	/// OnTopListReturn for a request of this division; a reply that arrives after another division
	/// was chosen is dropped.
	/// </summary>
	private System.Action<string> TopListReturnFor(int leagueIndex)
	{
		// The lambda captures the index at request time. If the user requests division 2 and then
		// picks 4, the late reply for 2 fails the check and is dropped.
		return reply => { if (leagueIndex == _toplistFrom) OnTopListReturn(reply); };
	}

	private void HandleDivisionButtons (int leagueIndex)
	{
		// Every button is turned off first, then only the matching one is turned on. An index
		// outside 0 to 5 leaves all six off.
		_division1Button.Activate (false);
		_division2Button.Activate (false);
		_division3Button.Activate (false);
		_division4Button.Activate (false);
		_division5Button.Activate (false);
		_division6Button.Activate (false);
		
		switch(leagueIndex){
		case 0:
			_division1Button.Activate (true);
			break;
		case 1:
			_division2Button.Activate (true);
			break;
		case 2:
			_division3Button.Activate (true);
			break;
		case 3:
			_division4Button.Activate (true);
			break;
		case 4:
			_division5Button.Activate (true);
			break;
		case 5:
			_division6Button.Activate (true);
			break;
		
		}
	}
	
	/// <summary>
	/// Resets to the loading state: placeholder and rows hidden, rudder shown until OnTopListReturn
	/// hides it.
	/// </summary>
	private void CreateDisplay()
	{
		_noPlayersInList.SetActive(false);
		for(int i = 0; i < _topPlayersDisplay.Count; i++)
		{
			_topPlayersDisplay[i].SetActive(false);
		}
		_rudderDisplay.SetActive(true);
	}
}

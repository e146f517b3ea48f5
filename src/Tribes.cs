/*
 * Runs the clan panel, which shows either one clan's info page with a sorted list of members and
 * applicants, or an editor that builds an emblem and posts a create or update request. Awake wires
 * the button clicks and sends a gang-info request, whose request id is held in tribeLoopID. Start
 * then picks the first view from the GameManager state. Each server reply arrives as a JSON string
 * at a callback that first checks the panel still exists, then reads fields with defaults and
 * rebuilds labels, emblem sprites and rows. The chosen emblem lives in newTribeIconId, symbolColor
 * and colorScheme, and CreateTribe repaints the preview from those three fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Tribes : BaseTribePanel
{
	/// <summary>
	/// Parent of every member and applicant row; Awake replaces memberListTable with the UITable
	/// found on it.
	/// </summary>
	public GameObject memberList;
	public UITable memberListTable;

	public GameObject tribeInfo;
	public GameObject tribeBackButton;
	public GameObject createTribe;
	public GameObject createTribeButton;
	public UISprite createTribeBGLeft;
	public UISprite createTribeBGRight;
	public UISprite createTribeBGCenter;
	public UISprite createTribeIcon;
	public UISprite createTribeEdge;
	public UISprite createTribeSymbol;
	public UILabel gangTypeText;
	public UILabel createNotorietyRequiredLabel;

	public GameObject infoJoinButton;
	public UISprite infoJoinButtonSprite;
	public UILabel infoJoinButtonLabel;
	public UIButton infoJoinButtonBtn;
	private UILabel HeaderLbl;

	public Transform symbolGrid;
	public Transform primaryGrid;
	public Transform secondaryGrid;
	public UIInput NameInput; 
	public UIInput DescriptionInput;
	public UIInput NotorietyInput; 

	/// <summary>
	/// Stays -1 until a clan reply carries notoriety_required, and a later reply without that field
	/// keeps the previous value. OnInfoLoop compares GameManager.Instance.GetNotoriety() against it, so at
	/// -1 any value of zero or more passes.
	/// </summary>
	private int minGloryToEstablish = -1;
	/// <summary>
	/// Holds the id from Send_Request while a gang-info request is pending; -1 means none is pending.
	/// OnPlayerGangInfoResponse resets it, and OnInfoLoop waits for that reset.
	/// </summary>
	private int tribeLoopID = -1;		//keep track of infoloop.
	/// <summary>
	/// Set when a create request is sent and reset at the top of OnTribeCreationResponse, so a
	/// second create click is ignored while one is in flight.
	/// </summary>
	private int createRequestID = -1;
	/// <summary>
	/// One cached WaitForSeconds of 0.2 seconds, reused at every step of OnInfoLoop instead of
	/// making a new one each time.
	/// </summary>
	private readonly WaitForSeconds MARK_SPEED = new WaitForSeconds(0.2f);
	/// <summary>
	/// Keeps OnInfoLoop to one running instance; the coroutine clears it when it finishes.
	/// </summary>
	private bool infoLoopStarted = false;

	/// <summary>
	/// Compared with memberCount as memberCount &lt;= MaxMembers, so a count of 50 still enables
	/// join and accept actions and 51 does not.
	/// </summary>
	private const int MaxMembers = 50;

	/// <summary>
	/// One row of the list; applicant picks a TribeApplicationPanel row, otherwise a
	/// TribeMemberPanel row.
	/// </summary>
	public struct PlayerData
	{
		public string name;
		public int notoriety;
		public string rank;
		public int level;
		public bool applicant;
		public string id;


		public PlayerData(string n, int no, string r, int l, bool a, string i)
		{
			this.name = n;
			this.notoriety = no;
			this.rank = r;
			this.level = l;
			this.applicant = a;
			this.id = i;
		}
	}

	public GameObject gangTypeButton;

	public GameObject modifyButton;
	public GameObject cancelButton;
	public GameObject applyButton;
	public GameObject nameBox;
			public UILabel   nameBoxText;
			public UILabel   descBoxText;
	public UILabel GangNameLabel;
	public UILabel headerName; 

	public UILabel clanName;
	public UILabel clanDescription;
	public UISprite clanBGLeft;
	public UISprite clanBGRight;
	public UISprite clanBGCenter;
	public UISprite clanIcon;
	public UISprite clanEdge;
	public UISprite clanSymbol;
	public UILabel memberLabel;
	public UILabel notorietyAmountLabel;
	public UILabel notorietyRequirementLabel;
	public UILabel requestTypeLabel;

	public DisplayRudder rudderScript;
	public GameObject rudderPosition;
	private bool rudderUsed = false;

	private string tribeId = string.Empty;
	private string playerCurrentTribe = string.Empty;
	private JSONObject currentTribe;
	
	/// <summary>
	/// 0 shows the open label and 1 the closed label. ChangeUserGangType cycles it, and it is sent
	/// as the "open" field on create and update.
	/// </summary>
	private int UserGangTypePublic = 0;

	/// <summary>
	/// True until OnTribeInfoResponse first instantiates the extra TribeApplicationPanel; later
	/// replies reuse that same playerPanel while it exists.
	/// </summary>
	private bool addMemberPanel = true;
	private List<TribeData> tribeData = new List<TribeData>();
	/// <summary>
	/// Rows built by SetTribePlayers. A row destroyed on its own is also removed here, so the list
	/// only refers to rows still in use.
	/// </summary>
	private List<UnityEngine.GameObject> playerApplyPanels = new List<UnityEngine.GameObject>();

	//set up defaults for tribe creation (in case user exits within an incomplete Icon creation.
	private int newTribeIconId = 1;
	/// <summary>
	/// symbolColor paints the background pieces (sent as color1), and colorScheme paints the symbol
	/// and edge (sent as color2).
	/// </summary>
	private EmblemColor symbolColor = EmblemColor.DarkBlue;
	private EmblemColor colorScheme = EmblemColor.LightGreen;
	private GameObject playerPanel;

	//tribe symbols
	private int MaxRows = 4;
	private int MaxCols = 4;

	/// <summary>
	/// The three selection grids are built once per panel; after that, SetCreateTribeMode only
	/// toggles buttons.
	/// </summary>
	private bool gridsCreated = false;
	/// <summary>
	/// Taken from the length of the "list" array in the last clan reply; it keeps its old value
	/// when a reply has no list.
	/// </summary>
	private int memberCount = 0;

	private bool[,,] chosenSymbol = new bool[,,] 
	{ 
		{ 
			{ false, false, false, false, false }, 
			{ false, false, false, true, false} , 
			{ false, false, false, false, false} , 
			{ false, false, false, false, false} ,
			{ false, false, false, false, false}
		},
		{ 
			{ false, false, false, false, false }, 
			{ false, true, false, false, false} , 
			{ false, true, false, false, false} , 
			{ false, false, false, false, false} ,
			{ false, false, false, false, false}
		},
		{ 
			{ false, false, false, false, false }, 
			{ false, false, false, false, false} , 
			{ false, true, true, false, false} , 
			{ false, true, true, false, false} ,
			{ false, false, false, false, false}
		}
	};

	/// <summary>
	/// LocalizeTribeTypes, called from Awake, overwrites these keys in place, so after Awake the
	/// array holds display text rather than keys.
	/// </summary>
	private string[] tribeTypeLocalize = {"LID_TRIBENAME0", "LID_TRIBENAME1", "LID_TRIBENAME2", "LID_TRIBENAME3"};

	private string submittedName = string.Empty;
	/// <summary>
	/// Last name and description seen by Update, so the name label is reformatted only when the
	/// text changes.
	/// </summary>
	private string prevName = string.Empty;
	private string prevDesc = string.Empty;

	private void Awake()
	{
		tribeData = new List<TribeData>();

		// Each wiring step is skipped when its reference is unassigned; OnDestroy removes these
		// same handlers under the same checks.
		if (tribeBackButton)
		{
			UIEventListener.Get(tribeBackButton).onClick += OnTribeBackClick;
		}

		if (createTribeButton)
		{
			UIEventListener.Get(createTribeButton).onClick += OnCreateTribeClick;
		}

		if (modifyButton)
		{
			UIEventListener.Get(modifyButton).onClick += OnModifyClick;
		}

        if (infoJoinButton)
        {
			UIEventListener.Get(infoJoinButton).onClick += OnInfoJoinClick;
			// The join button starts hidden; SetJoinButton shows it only after a clan reply or
			// OnInfoLoop decides on a state.
			NGUITools.SetActive(infoJoinButton, false);
        }

		if (gangTypeButton)
		{
			UIEventListener.Get(gangTypeButton).onClick += ChangeUserGangType;
		}

		if (cancelButton)
		{
			UIEventListener.Get(cancelButton).onClick += OnTribeSettingCancel;
		}

		if (applyButton)
		{
			UIEventListener.Get(applyButton).onClick += OnTribeSettingApply;
		}

		if (memberList)
		{
			memberListTable = memberList.GetComponent<UITable>();
		}

		if (tribeInfo)
		{
			// Each sub-view's RefreshOnEnable gets this panel as ParentPanel.
			RefreshOnEnable ro = tribeInfo.GetComponent<RefreshOnEnable>();
			if (ro)
			{
				ro.ParentPanel = this;
			}
		}

		if (createTribe)
		{
			RefreshOnEnable ro = createTribe.GetComponent<RefreshOnEnable>();
			if (ro)
			{
				ro.ParentPanel = this;
			}
		}

		//Setup rudder panel. If no rudderPosition is defined, simply display rudder with 0,0 as topLeft corner. Otherwise, place rudder at rudderPosition.
		//This will ensure the Rudder Progressbar is showing. 
		if (rudderScript)
		{
			// Without a rudderPosition, the rudder is initialised on this panel's own GameObject.
			if (rudderPosition)
			{
				
				rudderScript.Init(rudderPosition);
			}
			else
			{
				rudderScript.Init(this.gameObject);
			}
		}

		// Sent here so that tribeLoopID is already pending if OnTribeInfoResponse later starts
		// OnInfoLoop; the loop waits until the reply clears it.
		tribeLoopID = NetworkManager.Instance.Send_Request(new GangInfoRequest(GameManager.Instance.GetPlayerId(), false, OnPlayerGangInfoResponse));

		LocalizeTribeTypes();
	}

	void Start()
	{
		// Three cases set the first view: a non-empty GetTribeId() only sets the header, a non-empty
		// GetGangInvitations() list opens the clan at its first entry, and otherwise isJoinTribe runs its own
		// fallback, which can end in the create editor.
		if (GameManager.Instance.GetTribeId() != string.Empty && GameManager.Instance.GetTribeId() != String.Empty)
		{
			// The header label is found by child name on the current in-game window; if it is not
			// found, its text stays unchanged.
			Transform headerTransform = GUIManager.Instance.GetCurrentInGameWindow().transform;

			if (headerTransform)
			{
				Transform headerLabel = headerTransform.FindChild("HeaderLabel");
				HeaderLbl = headerLabel ? headerLabel.GetComponent<UILabel>() : null;

				if (HeaderLbl)
				{
					HeaderLbl.text = Language.Get("LID_TRIBE", "Clan screen");	//Set main UI Header label to "TRIBES" instead of "GANGS"
				}
			}
			else{
				Debug.LogWarning("Tribes header not found.");
			}
		}
		else if (GameManager.Instance.GetGangInvitations().Count != 0)
		{
			Debug.Log(GameManager.Instance.GetGangInvitations()[0]);
			OpenTribeInfo(GameManager.Instance.GetGangInvitations()[0], false);

			Transform headerTransform = GUIManager.Instance.GetCurrentInGameWindow().transform;

			if (headerTransform)
			{
				Transform headerLabel = headerTransform.FindChild("HeaderLabel");
				HeaderLbl = headerLabel ? headerLabel.GetComponent<UILabel>() : null;

				if (HeaderLbl)
				{
					HeaderLbl.text = Language.Get("LID_TRIBE", "Clan screen");	//Set main UI Header label to "TRIBES" instead of "GANGS"
				}
			}
			else{
				Debug.LogWarning("Tribes header not found.");
			}
		}
		else
		{
			isJoinTribe(null);

			Transform headerTransform = GUIManager.Instance.GetCurrentInGameWindow().transform;

			if (headerTransform)
			{
				Transform headerLabel = headerTransform.FindChild("HeaderLabel");
				HeaderLbl = headerLabel ? headerLabel.GetComponent<UILabel>() : null;

				if (HeaderLbl)
				{
					HeaderLbl.text = Language.Get("LID_CREATE_TRIBE", "Clan screen");	//Set main UI Header label to "CREATE TRIBE" instead of "GANGS"
				}
			}
			else{
				Debug.LogWarning("Tribes header not found.");
			}
		}
		
	}

	/// <summary>
	/// Removes the click handlers that Awake added, so the listener components drop their delegates
	/// to this panel when it is destroyed.
	/// </summary>
	void OnDestroy()
	{
		if (tribeBackButton)
		{
			UIEventListener.Get(tribeBackButton).onClick -= OnTribeBackClick;
		}

		if (createTribeButton)
		{
			UIEventListener.Get(createTribeButton).onClick -= OnCreateTribeClick;
		}

		if (infoJoinButton)
		{
			UIEventListener.Get(infoJoinButton).onClick -= OnInfoJoinClick;
		}

		if (modifyButton)
		{
			UIEventListener.Get(modifyButton).onClick -= OnModifyClick;
		}

		if (gangTypeButton)
		{
			UIEventListener.Get(gangTypeButton).onClick -= ChangeUserGangType;
		}

		if (cancelButton)
		{
			UIEventListener.Get(cancelButton).onClick -= OnTribeSettingCancel;
		}

		if (applyButton)
		{
			UIEventListener.Get(applyButton).onClick -= OnTribeSettingApply;
		}
	}

	/// <summary>
	/// This overload without a parameter only refreshes the window header; it is called after a
	/// join, a create or an update, while the GameObject overload below handles the button click.
	/// </summary>
	private void OnInfoJoinClick()
	{
		if (HeaderLbl)
		{
			if (GameManager.Instance.GetTribeId() != string.Empty)
			{
				HeaderLbl.text = Language.Get("LID_TRIBE", "Button Labels");	//Set main UI Header label to "TRIBES" instead of "GANGS"
			}
			else
			{
				HeaderLbl.text = Language.Get("LID_CREATE_TRIBE", "Button Labels");	//Set main UI Header label to "CREATE TRIBE" instead of "GANGS"
			}
		}
	}

	private void OnInfoJoinClick(GameObject go)
	{
		// With no clan shown, tribeId is empty and the click does nothing.
		if (tribeId == string.Empty)
		{
			return;
		}

		TryJoinTribe(tribeId);
	}

	private void ChangeUserGangType(GameObject go)
	{
		// Cycles 0 → 1 → 0.
		UserGangTypePublic++;
		if (UserGangTypePublic > 1)
		{
			UserGangTypePublic = 0;
		}
		
		SetGangTypeText();
	}

	private void SetGangTypeText()
	{
		if(gangTypeText != null)
		{
			switch(UserGangTypePublic)
			{
			case 1: gangTypeText.text = Language.Get("LID_JOINREQUESTTYPE_CLOSED", "Button Labels").ToUpper(); break;
			default: gangTypeText.text = Language.Get("LID_JOINREQUESTTYPE_OPEN", "Button Labels").ToUpper(); break;
			}
		}
	}

	/// <summary>
	/// With a non-empty GetTribeId(), a different TribeId only raises an event, while the same TribeId
	/// also calls SetViewedTribeId, refreshes the header and lets isJoinTribe pick the view again. With an empty
	/// GetTribeId(), a tribe_apply request is sent, and OnPlayerInfoResponse opens whichever clan id comes
	/// back.
	/// </summary>
	internal override void TryJoinTribe(string TribeId)
	{
		if (GameManager.Instance.GetTribeId() != string.Empty)
		{
			if (TribeId != GameManager.Instance.GetTribeId())
			{ //not my playerTribe
				EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Unknown));
			}
			else
			{
				EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Unknown));

				GameManager.Instance.SetViewedTribeId(TribeId);
				OnInfoJoinClick();
				isJoinTribe(null);
			}
		}
		else //Joining tribe event.
		{
			EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Apply));

			// The command object is printed compactly and sent as the "data" form field of the
			// gang action.
			JSONObject apply = new JSONObject(JSONObject.Type.OBJECT);
			apply.AddField("cmd", "tribe_apply");
			apply.AddField("id", GameManager.Instance.GetPlayerId());
			NetworkManager.Instance.Send_Request(new GangActionRequest(TribeId, new Hashtable() { { "data", apply.Print(false) } }, OnPlayerInfoResponse, false));
		}
	}

	private void OnCreateTribeClick(GameObject go)
	{
		// A create request is already pending.
		if (createRequestID != -1)
		{
			return;
		}

		// The name goes through PrepareUserName_UNTRIMMED first; an empty result shows LID_NAME_INVALID, and a true Censur_HasBadWords
		// result shows LID_NAME_INAPPROPRIATE.
		string tribename = NetworkManager.PrepareUserName_UNTRIMMED(nameBoxText != null ? nameBoxText.text : string.Empty);
		if (string.IsNullOrEmpty(tribename) == true)
		{
			string Locmessage = Language.Get("LID_NAME_INVALID", "Error Messages");
			GUIManager.Instance.ShowImportantMessage(ref Locmessage);
			Debug.LogWarning("Tribe name is bad. Stop creation.");
			return;
		}
		else if (NetworkManager.Instance.Censur_HasBadWords(ref tribename) == true)
		{
			string Locmessage = Language.Get("LID_NAME_INAPPROPRIATE", "Error Messages");
			GUIManager.Instance.ShowImportantMessage(ref Locmessage);
			Debug.LogWarning("Tribe name is inappropriate. Stop creation.");
			return;
		}


		// The description is read from the child label named TribeDescriptionLabel through GetLabel,
		// not from descBoxText.
		string tribeDesc = NetworkManager.Base64Encode(GetLabel("TribeDescriptionLabel"));

		if (NetworkManager.Instance.Censur_HasBadWords(ref tribeDesc) == true)
		{
			string Locmessage = Language.Get("LID_NAME_INAPPROPRIATE", "Error Messages");
			GUIManager.Instance.ShowImportantMessage(ref Locmessage);
			Debug.LogWarning("Tribe description is bad. Stop creation.");
			return;
		}

		// Text that does not parse and negative numbers both become 0, for example "abc" → 0, "-5"
		// → 0 and "300" → 300. The label is then rewritten so it shows the value actually sent.
		int NotorietyRequired = 0;
		
		if (!int.TryParse(createNotorietyRequiredLabel.text,out NotorietyRequired))
		{
			NotorietyRequired = 0;
		}
		
		if (NotorietyRequired<0)
		{
			NotorietyRequired = 0;
		}

		createNotorietyRequiredLabel.text = NotorietyRequired.ToString();

		submittedName = tribename;

		// The emblem fields are sent as enum names for the colours and as a number for the icon.
		JSONObject create = new JSONObject(JSONObject.Type.OBJECT);
		create.AddField("name", tribename);
		create.AddField("description", tribeDesc);
		create.AddField("color1", symbolColor.ToString());
		create.AddField("color2", colorScheme.ToString());
		create.AddField("icon", newTribeIconId);
		create.AddField("open", UserGangTypePublic);		//0 = Gang requests are auto-accepted . 1 = All gang requests must be accepted by a tribe leader.
		create.AddField("notoriety_required", NotorietyRequired);

		// The request id is reset at the start of the reply, error replies included, so a failed
		// create can be clicked again.
		createRequestID = NetworkManager.Instance.Send_Request(new PostRequest(StringTable.LookupString(-1075452535), new Hashtable() { { "id", GameManager.Instance.GetPlayerId() }, { "data", create.Print(false) } }, OnTribeCreationResponse, false));
	}

	/// <summary>
	/// Runs only while the create view is active, and returns early on frames where neither text
	/// has changed.
	/// </summary>
	private void Update()
	{
		if (createTribe == null || !createTribe.activeSelf)
		{
			return;
		}

		string tribename = (nameBoxText != null) ? nameBoxText.text : string.Empty;
		string tribeDesc = (descBoxText != null) ? descBoxText.text : string.Empty;

		if (tribename.CompareTo(prevName) == 0 && tribeDesc.CompareTo(prevDesc) == 0)
		{
			return;
		}

		prevName = tribename;
		prevDesc = tribeDesc;

		// The name text goes through PrepareUserName_UNTRIMMED and CensurCensorText into GangNameLabel; a change to the description
		// alone only triggers the refresh.
		string tribeDescriptionInput = NetworkManager.PrepareUserName_UNTRIMMED(tribename);

		if (GangNameLabel)
		{
			GangNameLabel.text = NetworkManager.Instance.CensurCensorText(ref tribeDescriptionInput);
		}

	}

	private void OnTribeCreationResponse(string res)
	{
		// A Unity object that has been destroyed compares equal to null, so a reply arriving after
		// the panel is gone is dropped.
		if (this == null)
		{
			return;
		}
		createRequestID = -1;
		JSONObject inputJSON = new JSONObject(res, -2, false,false);
		// An error reply is only logged; no message is shown to the player.
		if (inputJSON.HasField("error"))
		{
			string Error = inputJSON["error"].str;
			Debug.LogWarning("Tribe not returned. Show error: " + Error);
			return;
		}

		if (inputJSON.HasField("id"))
		{
			// On success the new id goes to SetTribeId, and the new clan's info page opens in place of
			// the editor.
			string newTribeId = inputJSON["id"].str;	//get tribeId for new Tribe
			GameManager.Instance.SetTribeId(newTribeId);
			OpenTribeInfo(newTribeId, false);
			OnInfoJoinClick();
			EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Create));
		}
	}

	/// <summary>
	/// Ordered fallback: the clan from GetTribeId(), then the first entry of GetGangInvitations(), else the create editor
	/// with the current emblem fields.
	/// </summary>
	private void isJoinTribe(GameObject go)
	{
		if (GameManager.Instance.GetTribeId() != string.Empty)
		{
			OpenTribeInfo(GameManager.Instance.GetTribeId(), false);
		}
		else if (GameManager.Instance.GetGangInvitations().Count != 0)
		{
			OpenTribeInfo(GameManager.Instance.GetGangInvitations()[0], false);
		}
		else
		{
			// Clearing tribeId makes OnInfoJoinClick ignore clicks while the editor is shown.
			tribeId = string.Empty;
			NGUITools.SetActive(tribeInfo, false);
			NGUITools.SetActive(createTribe, true);
			SetCreateTribeMode(false);
			CreateTribe();
		}
	}

	private void SetCreateTribeMode(bool modify)
	{	//modify == false, then it isCreateTribe. Otherwise it is ModifyTribe
		if (modify == true)
		{
			NGUITools.SetActive(createTribeButton, false);
			NGUITools.SetActive(applyButton, true);
			NGUITools.SetActive(cancelButton, true);
			NGUITools.SetActive(nameBox, false);
			// In modify mode the current settings are requested, and OnTribeInfoResponseToModify
			// fills the editor when they arrive.
			NetworkManager.Instance.Send_Request(new GetTribeRequest(GameManager.Instance.GetTribeId(), false, OnTribeInfoResponseToModify));
		}
		else
		{
			NGUITools.SetActive(createTribeButton, true);
			NGUITools.SetActive(applyButton, false);
			NGUITools.SetActive(cancelButton, false);
			NGUITools.SetActive(nameBox, true);
		}

		if (gridsCreated)
		{
			return;
		}
		gridsCreated = true;

		// Existing children are collected into a list before being destroyed, so the loop does not
		// walk the transform while it changes.
		List<UnityEngine.GameObject> symbolGridChildren = new List<UnityEngine.GameObject>();
		foreach (Transform child in symbolGrid)
		{
			symbolGridChildren.Add(child.gameObject);
		}
		symbolGridChildren.ForEach(g => Destroy(g));

		if (NameInput)
		{
			//added character limit
			NameInput.characterLimit = 24;
			// Name input is limited to 24 characters and description input to 84, each with CensureInput as
			// its change handler.
			EventDelegate.Add(NameInput.onChange, NetworkManager.CensureInput);
		}

		if (DescriptionInput)
		{
			//added character limit
			DescriptionInput.characterLimit = 84;
			EventDelegate.Add(DescriptionInput.onChange, NetworkManager.CensureInput);
		}

		SetGangTypeText();

		if (NotorietyInput)
		{
			// Restricts the notoriety input to integer text.
			NotorietyInput.validation = UIInput.Validation.Integer;	
		}

		UIGrid grid = symbolGrid ? symbolGrid.GetComponent<UIGrid>() : null;
		UIScrollView scrollView = symbolGrid ? symbolGrid.GetComponent<UIScrollView>() : null;
		// One prefab serves all three grids; each copy is given a selection type plus either an
		// emblem number or a colour, then SetSprite.
		UnityEngine.Object prefab = Resources.Load("NGUI/UI/TribeColorSelection");

		// A grid is skipped entirely if it has no UIGrid, no UIScrollView, or the prefab failed to
		// load.
		if (grid && scrollView && prefab)
		{
			TribeColorSelection tcs;
			// Emblem values run from 1 to 9 (i + 1); newTribeIconId defaults to 1 and forms sprite
			// names as tribe_icon_ plus the number.
			for (int i = 0; i < 9; i++)
			{
				GameObject newChild = (GameObject)GameObject.Instantiate(prefab);
				if (newChild)
				{
					Transform symbolRef = newChild.transform;
					symbolRef.parent = symbolGrid;
					symbolRef.localPosition = Vector3.zero;
					symbolRef.localScale = Vector3.one;
					tcs = newChild.GetComponent<TribeColorSelection>();
					if (tcs)
					{
						tcs.type = TribeColorSelection.Type.Symbol;
						tcs.emblem = i + 1;
						tcs.SetSprite();
					}
				}
			}
			if (grid != null)
			{
				grid.Reposition();
			}
			// Repositioning first and then resetting the scroll view lays out the new items and
			// scrolls back to the start of the grid.
			scrollView.ResetPosition();
		}
		grid = primaryGrid ? primaryGrid.GetComponent<UIGrid>() : null;
		scrollView = primaryGrid ? primaryGrid.GetComponent<UIScrollView>() : null;

		symbolGridChildren = new List<UnityEngine.GameObject>();
		foreach (Transform child in primaryGrid)
		{
			symbolGridChildren.Add(child.gameObject);
		}
		symbolGridChildren.ForEach(g => Destroy(g));

		if (prefab && grid && scrollView)
		{
			TribeColorSelection tcs;
			// The primary grid lists BaseTribePanel.PrimaryColors, and the secondary grid below
			// lists SecondaryColors.
			foreach (BaseTribePanel.EmblemColor ec in BaseTribePanel.PrimaryColors)
			{
				GameObject newChild = (GameObject)GameObject.Instantiate(prefab);
				if (newChild)
				{
					Transform symbolRef = newChild.transform;
					symbolRef.parent = primaryGrid;
					symbolRef.localPosition = Vector3.zero;
					symbolRef.localScale = Vector3.one;
					tcs = newChild.GetComponent<TribeColorSelection>();
					if (tcs)
					{
						tcs.type = TribeColorSelection.Type.PrimaryColor;
						tcs.color = ec;
						tcs.SetSprite();
					}
				}
			}
			if (grid != null)
			{
				grid.Reposition();
			}
			scrollView.ResetPosition();
		}

		grid = secondaryGrid ? secondaryGrid.GetComponent<UIGrid>() : null;
		scrollView = secondaryGrid ? secondaryGrid.GetComponent<UIScrollView>() : null;

		symbolGridChildren = new List<UnityEngine.GameObject>();
		foreach (Transform child in secondaryGrid)
		{
			symbolGridChildren.Add(child.gameObject);
		}
		symbolGridChildren.ForEach(g => Destroy(g));

		if (prefab && grid && scrollView)
		{
			TribeColorSelection tcs;
			foreach (BaseTribePanel.EmblemColor ec in BaseTribePanel.SecondaryColors)
			{
				GameObject newChild = (GameObject)GameObject.Instantiate(prefab);
				if (newChild)
				{
					Transform symbolRef = newChild.transform;
					symbolRef.parent = secondaryGrid;
					symbolRef.localPosition = Vector3.zero;
					symbolRef.localScale = Vector3.one;
					tcs = newChild.GetComponent<TribeColorSelection>();
					if (tcs)
					{
						tcs.type = TribeColorSelection.Type.SecondaryColor;
						tcs.color = ec;
						tcs.SetSprite();
					}
				}
			}

			if (grid != null)
			{
				grid.Reposition();
			}
			scrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Drops any edits and shows the clan from GetTribeId() again.
	/// </summary>
	private void OnTribeSettingCancel(GameObject go)
	{
		OpenTribeInfo(GameManager.Instance.GetTribeId(), false);
	}

	/// <summary>
	/// Uses the same validation and notoriety clamping as OnCreateTribeClick, but has no
	/// pending-request guard. The update goes to tribeId as a tribe_update command.
	/// </summary>
	private void OnTribeSettingApply(GameObject go)
	{
		string tribename = NetworkManager.PrepareUserName_UNTRIMMED(nameBoxText != null ? nameBoxText.text : string.Empty);
		if (string.IsNullOrEmpty(tribename) == true)
		{
			string Locmessage = Language.Get("LID_NAME_INVALID", "Error Messages");
			GUIManager.Instance.ShowImportantMessage(ref Locmessage);
			Debug.LogWarning("Tribe name is bad. Stop creation.");
			return;
		}
		else if (NetworkManager.Instance.Censur_HasBadWords(ref tribename) == true)
		{
			string Locmessage = Language.Get("LID_NAME_INAPPROPRIATE", "Error Messages");
			GUIManager.Instance.ShowImportantMessage(ref Locmessage);
			Debug.LogWarning("Tribe name is inappropriate. Stop creation.");
			return;
		}

		string tribeDesc = NetworkManager.Base64Encode(GetLabel("TribeDescriptionLabel"));
		if (NetworkManager.Instance.Censur_HasBadWords(ref tribeDesc) == true)
		{
			string Locmessage = Language.Get("LID_NAME_INAPPROPRIATE", "Error Messages");
			GUIManager.Instance.ShowImportantMessage(ref Locmessage);
			Debug.LogWarning("Tribe description is bad. Stop creation.");
			return;
		}
		//glory requirement
		int NotorietyRequired = 0;
		
		if (!int.TryParse(createNotorietyRequiredLabel.text,out NotorietyRequired))
		{
			NotorietyRequired = 0;
		}
		
		if (NotorietyRequired<0)
		{
			NotorietyRequired = 0;
		}
		
		createNotorietyRequiredLabel.text = NotorietyRequired.ToString();

		submittedName = tribename;

		JSONObject update = new JSONObject(JSONObject.Type.OBJECT);
		update.AddField("cmd", "tribe_update");
		update.AddField("name", tribename);
		update.AddField("description", tribeDesc);
		update.AddField("color1", symbolColor.ToString());
		update.AddField("color2", colorScheme.ToString());
		update.AddField("icon", newTribeIconId);
		update.AddField("open", UserGangTypePublic);
		update.AddField("notoriety_required", NotorietyRequired);
		update.AddField("id", GameManager.Instance.GetPlayerId());
		NetworkManager.Instance.Send_Request(new GangActionRequest(tribeId, new Hashtable() { { "id", GameManager.Instance.GetPlayerId() }, { "data", update.Print(false) } }, OnTribeCreationApplyResponse, false));
	}

	private void OnTribeCreationApplyResponse(string res)
	{
		if (this == null)
		{
			return;
		}
		JSONObject inputJSON = new JSONObject(res, -2, false,false);
		if (inputJSON.HasField("error"))
		{
			string Error = inputJSON["error"].str;
			Debug.LogWarning("Tribe not updated. Show error: " + Error);
			return;
		}

		// Only a reply carrying an id reopens the info page; an error reply is logged and the
		// editor stays open.
		if (inputJSON.HasField("id"))
		{
			OpenTribeInfo(GameManager.Instance.GetTribeId(), false);
			OnInfoJoinClick();
			EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Unknown));
		}
	}

	private void OnTribeInfoResponseToModify(string res)
	{
		if (this == null)
		{
			return;
		}
		JSONObject jsonInfo = new JSONObject(res, -2, false,false);
		string tribeDesc = string.Empty;

		// Enum.Parse ignores case; if a field is missing, the defaults are DarkBlue, LightGreen
		// and icon 1, as in the field initialisers.
		symbolColor = jsonInfo.HasField("color1") ? (EmblemColor)Enum.Parse(typeof(EmblemColor), jsonInfo["color1"].str, true) : EmblemColor.DarkBlue;
		colorScheme = jsonInfo.HasField("color2") ? (EmblemColor)Enum.Parse(typeof(EmblemColor), jsonInfo["color2"].str, true) : EmblemColor.LightGreen;
		newTribeIconId = jsonInfo.HasField("icon") ? (int)jsonInfo["icon"].n : 1;
		// Repaints the preview before the remaining fields are applied.
		CreateTribe();

		if (jsonInfo.HasField("open"))
		{
			UserGangTypePublic = (int)jsonInfo["open"].n;
			SetGangTypeText();
		}

		if (jsonInfo.HasField("notoriety_required"))
		{
			createNotorietyRequiredLabel.text = ((int)jsonInfo["notoriety_required"].n).ToString();	//set glory minimum
		}

		if (jsonInfo.HasField("name"))
		{
			// The name is written to the child label TribeNameLabel; the nameBox input stays
			// hidden in modify mode.
			SetLabel(cachedTransform, "TribeNameLabel", NetworkManager.PrepareUserName_UNTRIMMED(getResponseString(jsonInfo, "name")));
		}

		if (jsonInfo.HasField("description"))
		{
			// The description goes through Base64Decode and then CensureInput with the label name before it reaches
			// descBoxText.
			tribeDesc = NetworkManager.Base64Decode(getResponseString(jsonInfo, "description"));
			tribeDesc = NetworkManager.CensureInput(tribeDesc, "TribeDescriptionLabel" );
			descBoxText.text = tribeDesc;
		}
	}

	internal override void OpenTribeInfo(string TribeId, bool showBackButton)
	{
		// tribeId is set before the request, so join and kick actions already target this clan
		// while the reply is pending.
		tribeId = TribeId;
		NGUITools.SetActive(tribeInfo, true);
		NGUITools.SetActive(infoJoinButton, false);
		NGUITools.SetActive(createTribe, false);

		if (tribeBackButton)
		{
			NGUITools.SetActive(tribeBackButton, showBackButton);
		}

		if (rudderScript)
		{
			// rudderUsed lets OnTribeInfoResponse hide the rudder again once the reply has been
			// handled.
			rudderScript.SetActive(true, 20);
			rudderUsed = true;
		}

		NetworkManager.Instance.Send_Request(new GetTribeRequest(TribeId, false, OnTribeInfoResponse));
	}

	private void OnTribeInfoResponse(string res)
	{
		if (this == null)
		{
			return;
		}
		JSONObject jsonInfo = new JSONObject(res, -2, false,false);

		// TribeID is read from the reply itself and compared against GetTribeId() below.
		string TribeID  = getResponseString(jsonInfo, "id");
		EmblemColor sc = EmblemColor.DarkBlue;
		EmblemColor cs = EmblemColor.LightGreen;
		int TribeIconId = 1;
		int openId = 0;

		// A colour name that is not in EmblemColor makes Enum.Parse throw, and the rest of this
		// handler does not run.
		if (jsonInfo.HasField("color1"))
		{
			sc = (EmblemColor)Enum.Parse(typeof(EmblemColor), jsonInfo["color1"].str, true);
		}

		if (jsonInfo.HasField("color2"))
		{
			cs = (EmblemColor)Enum.Parse(typeof(EmblemColor), jsonInfo["color2"].str, true);
		}

		if (jsonInfo.HasField("icon"))
		{
			TribeIconId = (int)jsonInfo["icon"].n;
		}

		if (jsonInfo.HasField("open"))
		{
			openId = (int)jsonInfo["open"].n;
		}
		
		if (jsonInfo.HasField("notoriety_required"))
		{
			minGloryToEstablish = (int)jsonInfo["notoriety_required"].n;
		}

		// Same filtering on the name as in the editor.
		string name = NetworkManager.PrepareUserName_UNTRIMMED(getResponseString(jsonInfo, "name"));  //filterout harmfulChars

		clanName.text = name;
		if (headerName) {
			headerName.text = name;
		}

		string description = NetworkManager.Base64Decode(getResponseString(jsonInfo, "description"));
		description = NetworkManager.CensureInput(description, "TribeDescriptionLabel" );
		clanDescription.text = description;

		//change sprites of emblem.
		clanBGLeft.color = clanIcon.color = clanBGCenter.color = clanBGRight.color = EnumToColor(sc);
		clanEdge.color = clanSymbol.color = EnumToColor(cs);

		clanSymbol.spriteName = "tribe_icon_" + TribeIconId;

		int TribeNotoriety = 0;
		TribeRole role = TribeRole.UNKNOWN;
		// A "notoriety" field in the reply is used as the total; without it, member notoriety is
		// summed, so members with 120, 80 and 0 give 200.
		bool notorietyCalculated = true;
		List<PlayerData> players = new List<PlayerData>();

		if (jsonInfo.HasField("notoriety"))
		{
			TribeNotoriety = GetInt(jsonInfo, "notoriety");
			notorietyCalculated = false;
		}

		if (jsonInfo["list"] != null && jsonInfo["list"].isContainer)
		{
			// Counts every member entry; this count gates the join button and the accept actions.
			memberCount = jsonInfo["list"].list.Count;	//keep track of number of members for join button
			foreach (JSONObject j in jsonInfo["list"].list)
			{
				memberCount = jsonInfo["list"].list.Count;	//keep track of number of members for join button
				PlayerData player = new PlayerData();
				player.name = GetString(j, "name");
				string id = GetString(j, "id");
				player.id = id;
				string rank = GetString(j, "rank");

				// On the player's own row, the rank is parsed case-insensitively into TribeRole,
				// and the modify button is shown only for LEADER. If the player has no row, the
				// button keeps its earlier state.
				if (id == GameManager.Instance.GetPlayerId())
				{
					role = (TribeRole)Enum.Parse(typeof(TribeRole), rank, true);
					NGUITools.SetActive(modifyButton, role == TribeRole.LEADER);
				}

				player.rank = rank;
				player.applicant = false;
				int noto = GetInt(j, "notoriety");
				player.notoriety = noto;
				if (notorietyCalculated)
				{
					TribeNotoriety = TribeNotoriety + noto;
				}
				// Level is read from level_db; if that field is missing, the level stays 0.
				j.GetField(ref player.level, "level_db");
				players.Add(player);
			}
		}
		memberLabel.text = Language.Get("LID_TRIBE_MEMBERS","Title Bar") + ": " + memberCount + StringTable.LookupString(-1075490537);

		notorietyAmountLabel.text = TribeNotoriety.ToString();
		notorietyRequirementLabel.text = minGloryToEstablish.ToString();	
		switch(openId)
		{
		case  1 : requestTypeLabel.text = Language.Get("LID_JOINREQUESTTYPE_CLOSED", "Button Labels");	break;
		default : requestTypeLabel.text = Language.Get("LID_JOINREQUESTTYPE_OPEN", "Button Labels");  break;
		}

		// Sorted from highest to lowest notoriety before applicants are inserted, so 50, 300, 120
		// becomes 300, 120, 50 and applicants then sit above every member.
		players.Sort((a, b) => b.notoriety.CompareTo(a.notoriety));

		// Set when the player's own id is among the applicants; it suppresses the establish button
		// path below.
		bool noPlayer = false;

		if (jsonInfo["applications"] != null && jsonInfo["applications"].isContainer)
		{
			foreach (JSONObject j in jsonInfo["applications"].list)
			{
				PlayerData player = new PlayerData();
				string id  = GetString(j, "id");
				player.id = id;
				player.name = GetString(j, "name");
				player.notoriety = GetInt(j, "notoriety");
				j.GetField(ref player.level, "level_db");
				player.applicant = true;
				if (id == GameManager.Instance.GetPlayerId())
				{
					noPlayer = true;
				}

				// Applicants are shown when the reply's clan is GetTribeId() and the role is neither
				// MEMBER nor NONE, or when GetTribeId() is empty and the applicant is this player.
				// Insert(0) reverses their order, so applicants A, B appear as B, A.
				if (TribeID != string.Empty && TribeID == GameManager.Instance.GetTribeId())
				{
					if (role != TribeRole.MEMBER && role != TribeRole.UNKNOWN)
					{
						players.Insert(0, player);
					}
				}
				else if (GameManager.Instance.GetTribeId() == string.Empty && id == GameManager.Instance.GetPlayerId())
				{
					players.Insert(0, player);
				}
			}
		}

		// The extra panel is parented under memberList but never added to playerApplyPanels, so
		// SetTribePlayers does not destroy it when rebuilding.
		if (GameManager.Instance.IsTribeLeaderOrOfficer())
		{
			// Made again when gone: it removes itself when the pending requests change (it stands for none).
			if (addMemberPanel || !playerPanel)
			{
				playerPanel = (GameObject)GameObject.Instantiate(Resources.Load("NGUI/UI/TribeApplicationPanel"));
				addMemberPanel = false;
			}
			TribeApplicationPanel tp = playerPanel.GetComponent<TribeApplicationPanel>();
			playerPanel.transform.parent = memberList.transform;
			playerPanel.transform.localPosition = Vector3.zero;
			playerPanel.transform.localScale = Vector3.one;
			tp.SetAcceptInfoModeEnabled();
			tp.ParentPanel = this;
		}
		if (GameManager.Instance.GetGangInvitations().Count != 0)
		{
			if (addMemberPanel)
			{
				playerPanel = (GameObject)GameObject.Instantiate(Resources.Load("NGUI/UI/TribeApplicationPanel"));
				addMemberPanel = false;
			} 
			if(playerPanel != null)
			{
				TribeApplicationPanel tp = playerPanel.GetComponent<TribeApplicationPanel>();
				playerPanel.transform.parent = memberList.transform;
				playerPanel.transform.localPosition = Vector3.zero;
				playerPanel.transform.localScale = Vector3.one;
				// ibk receives whether the member count is still within MaxMembers.
				tp.SetInviteInfoModeEnabled(memberCount <= MaxMembers);
				tp.ParentPanel = this;
			}
		}

		// For a non-empty GetTribeId(), the button shows close on that clan's own page;
		// Button_ShowNonMember falls to the default case in SetJoinButton and hides it.
		if (GameManager.Instance.GetTribeId() != string.Empty)
		{
			if (TribeID == GameManager.Instance.GetTribeId())
			{
				// Deal with Button
				SetJoinButton(JoinButton.Button_ShowClose); //show that is joined
			}
			else
			{
				SetJoinButton(JoinButton.Button_ShowNonMember);
			}
		}
		else if (memberCount > 0 && memberCount <= MaxMembers && noPlayer == false && GameManager.Instance.GetGangInvitations().Count == 0 && BuildingManager.Instance.GetBuildingLevel(eBuildingType.LIGHTHOUSE) > 1)
		{
			// Deal with Button
			if (tribeLoopID == -1)
			{
				tribeLoopID = NetworkManager.Instance.Send_Request(new GangInfoRequest(GameManager.Instance.GetPlayerId(), false, OnPlayerGangInfoResponse));
			}

			if (!infoLoopStarted)
			{
				infoLoopStarted = true;
				StartCoroutine(OnInfoLoop());
			}
		}
		else
		{
			SetJoinButton(JoinButton.Button_OFF); //dont show button
		}

		if (rudderUsed)
		{
			rudderScript.SetActive(false);
			rudderUsed = false;
		}

		// Rows are rebuilt last, from the sorted list with applicants inserted.
		SetTribePlayers(ref players);
	}

	/// <summary>
	/// Waits 0.2 seconds, then polls every 0.2 seconds until the gang-info reply clears
	/// tribeLoopID. It shows establish only if GetTribeId() is then empty and GetNotoriety() reaches
	/// minGloryToEstablish; for example, 450 against 500 hides the button.
	/// </summary>
	IEnumerator OnInfoLoop()
	{
		yield return MARK_SPEED;

		while (tribeLoopID != -1)
		{
			yield return MARK_SPEED;
		}

		if (GameManager.Instance.GetTribeId() == string.Empty && GameManager.Instance.GetNotoriety() >= minGloryToEstablish)
		{
			SetJoinButton(JoinButton.Button_ShowEstablish);
		}
		else
		{
			SetJoinButton(JoinButton.Button_OFF);				//Do not show button.
		}

		infoLoopStarted = false;
	}

	private void SetJoinButton(JoinButton button)
	{
		// All four button parts are required; if any one is missing, the button state is left
		// unchanged.
		if (infoJoinButton == null || infoJoinButtonLabel == null || infoJoinButtonSprite == null || infoJoinButtonBtn == null)
		{
			Debug.LogWarning("Attempting SetJoinButton without enough tribe buttons available");
			return;
		}

		switch (button)
		{
			case JoinButton.Button_ShowEstablish: NGUITools.SetActive(infoJoinButton, true);
				infoJoinButtonSprite.spriteName = "Btn_Slot_Orange";
                infoJoinButtonLabel.text = Language.Get("LID_ESTABLISH_TRIBE", "Button Labels");
				break;
			case JoinButton.Button_ShowClose: NGUITools.SetActive(infoJoinButton, true);
				infoJoinButtonSprite.spriteName = "Btn_Slot_Red";
				infoJoinButtonLabel.text = Language.Get("LID_CLOSE_TRIBE", "Button Labels");
				break;
			default : NGUITools.SetActive(infoJoinButton, false); break;
		}
	}

	private void OnPlayerGangInfoResponse(string res)
	{
		if (this == null)
		{
			return;
		}
		// Cleared before parsing, so OnInfoLoop continues even when the reply holds no id.
		tribeLoopID = -1;
		JSONObject inputJSON = new JSONObject(res, -2, false,false);
		if (inputJSON == null)
		{
			return;
		}

		// A missing id gives an empty string, which is passed to SetTribeId whenever it differs from
		// GetTribeId().
		string id = inputJSON.HasField("id") ? inputJSON["id"].str : string.Empty;
		if (GameManager.Instance.GetTribeId() != id)
		{
			GameManager.Instance.SetTribeId(id);
		}
	}

	private void OnTribeBackClick(GameObject go)
	{
		NGUITools.SetActive(tribeInfo, false);
		NGUITools.SetActive(createTribe, false);

		// Clearing tribeId makes join clicks a no-op until another clan is opened.
		tribeId = string.Empty;
	}

	protected override void OnMemberSelected(string playerId, GameObject go)
	{
		// The context carries the player, the row and this panel to its OnMemberPlayersResponse callback, which
		// handles the reply of the players request for the shown clan.
		MemberContext context = new MemberContext();
		context.playerId = playerId;
		context.row = go;
		context.owner = this;
		NetworkManager.Instance.Send_Request(new PostRequest("players?uid=" + tribeId, null, context.OnMemberPlayersResponse, false));
	}

	internal override void OnInfoPanelClosed(GameObject go)
	{
		// Closing the info view runs the same view fallback as Start does when no clan is known.
		if (go == tribeInfo)
		{
			isJoinTribe(null);
		}
	}

	private void OnModifyClick(GameObject go)
	{
		NGUITools.SetActive(tribeInfo, false);
		NGUITools.SetActive(createTribe, true);
		SetCreateTribeMode(true);
		// Paints the emblem fields currently held until OnTribeInfoResponseToModify repaints with
		// the server's values.
		CreateTribe();
	}

	internal override void KickMember(string playerId, GameObject go)
	{
		base.KickMember(playerId, go);
		EventManager.Instance.AddEvent(PirateEventCreator.GangAction(PirateEventCreator.GangActionType.Unknown));

		JSONObject leaveTribeRequest = new JSONObject(JSONObject.Type.OBJECT);
		leaveTribeRequest.AddField("cmd", "tribe_leave");
		leaveTribeRequest.AddField("id", playerId);
		// Sent without a callback, and the row is removed at once without waiting for the server's
		// answer.
		NetworkManager.Instance.Send_Request(new GangActionRequest(tribeId, new Hashtable() { { "data", leaveTribeRequest.Print(false) } }, null, false));
		if (go != null)
		{
			playerApplyPanels.Remove(go);
			DestroyImmediate(go);
			// Reposition closes the gap left by the removed row in the table.
			memberListTable.Reposition();
		}
		else
		{
			RefreshPlayerGang(this.playerCurrentTribe);
		}
	}

	internal override void OnCancelJoinRequest(string playerId, GameObject go)
	{
		// The application withdrawn is the one to the clan this window shows.
		CancelApplication(playerId, tribeId, go);
	}

	internal override void TransferLeadership(string playerId, GameObject go)
	{
		// Requires GetGangInvitations() to hold at least one entry; its first entry and GetPlayerId() are carried to the
		// OnTransferPlayersResponse callback.
		JoinTribeContext context = new JoinTribeContext();
		context.row = go;
		context.owner = this;
		context.tribeId = GameManager.Instance.GetGangInvitations()[0];
		context.playerId = GameManager.Instance.GetPlayerId();
		NetworkManager.Instance.Send_Request(new PostRequest("players?uid=" + context.tribeId, null, context.OnTransferPlayersResponse, false));
	}

	internal override void __n2affde9a6626e357d60e513f(string playerId, GameObject go)
	{
		// Requires GetGangInvitations() to hold at least one entry; the row is removed without waiting for a
		// reply.
		SendMultiAccept(GameManager.Instance.GetPlayerId(), GameManager.Instance.GetGangInvitations()[0]);
		playerApplyPanels.Remove(go);
		DestroyImmediate(go);
		memberListTable.Reposition();
	}

	private void SendMultiAccept(string playerId, string tribeId)
	{
		// The player id fills the URL template, and tribe_id is posted as a form field with no
		// callback.
		string url = string.Format(StringTable.LookupString(-1075490322), playerId);
		NetworkManager.Instance.Send_Request(new PostRequest(url, new Hashtable() { { "tribe_id", tribeId } }, null, false));
	}

	internal override void OnMemberRemoved(string playerId, GameObject go)
	{
		// Removes the row from the tracked list before destroying it, then closes the gap in the
		// table.
		playerApplyPanels.Remove(go);
		DestroyImmediate(go);
		memberListTable.Reposition();
	}

	internal override void RemoveApplicantRow(string playerId, GameObject go)
	{
		playerApplyPanels.Remove(go);
		DestroyImmediate(go);
		memberListTable.Reposition();
	}

	private void OnPlayerInfoResponse(string Res)
	{
		if (this == null)
		{
			return;
		}
		JSONObject inputJSON = new JSONObject(Res, -2, false,false);
		// Only a reply with an id opens a clan; any other reply leaves the view as it is.
		if (inputJSON["id"] != null)
		{ //if new response has new tribe.
			string id = inputJSON["id"].str;

			OpenTribeInfo(id, false);
		}
	}

	private void SetTribePlayers(ref List<PlayerData> players)
	{	
		// Destroy old List
		for (int i = 0; i < playerApplyPanels.Count; i++)
		{
			DestroyImmediate(playerApplyPanels[i]);
		}
		playerApplyPanels.Clear();

		// Only member rows take a position number, so a list of applicant, m1, m2 numbers m1 as 1
		// and m2 as 2.
		int position = 1;
		for (int i = 0; i < players.Count; i++)
		{
			PlayerData j = players[i];

			GameObject tribeObject = null;

			if (j.applicant)
			{
				tribeObject = (GameObject)GameObject.Instantiate(Resources.Load("NGUI/UI/TribeApplicationPanel"));
			}
			else
			{
				tribeObject = (GameObject)GameObject.Instantiate(Resources.Load("NGUI/UI/TribeMemberPanel"));
			}

			if (tribeObject != null)
			{
				Transform tribeObjectTransform = tribeObject.transform;
				tribeObjectTransform.parent = memberList.transform;
				tribeObjectTransform.localPosition = Vector3.zero;
				tribeObjectTransform.localScale = Vector3.one;

				if (j.applicant)
				{
					TribeApplicationPanel tp = tribeObject.GetComponent<TribeApplicationPanel>();
					if (tp)
					{
						tp.PlayerId = j.id;
						tp.requestId = j.id;
						tp.ParentPanel = this;
						tp.NameLabel.text = j.name;
						tp.GloryLabel.text = j.notoriety.ToString();
						// The localized level text holds a coloured {0} placeholder, which is
						// replaced with the level by plain string replacement.
						tp.LevelLabel.text = Language.Get("LID_MAPLEVEL", "Clan screen").Replace("[color=#dafca7]{0}[/color]", j.level.ToString());

						if (j.id == GameManager.Instance.GetPlayerId())
						{
							tp.SetPlayerInfoModeEnabled(); //cancel application
						}
						else
						{
							// Other applicants get accept controls, whose argument says whether
							// the member count is still within MaxMembers.
							tp.SetOtherInfoModeEnabled(memberCount <= MaxMembers);
						}
					}
				}
				else
				{
					TribeMemberPanel tp = tribeObject.GetComponent<TribeMemberPanel>();
					if (tp)
					{
						tp.PlayerId = j.id;
						tp.ParentPanel = this;
						tp.NameLabel.text = j.name;
						tp.PositionLabel.text = position.ToString();

						position++;

						// The rank string from the server is itself used as the localization key.
						tp.RankLabel.text = Language.Get(j.rank, "Button Labels");
						tp.NotorietyLabel.text = j.notoriety.ToString();
						tp.LevelLabel.text = Language.Get("LID_MAPLEVEL", "Clan screen").Replace("[color=#dafca7]{0}[/color]", j.level.ToString());
					}
				}
				playerApplyPanels.Add(tribeObject);
			}
		}
		memberListTable.Reposition();
	}

	
	private string GetString(JSONObject j, string field)
	{
		// A missing field gives an empty string rather than null.
		string s = (j[field] == null) ? string.Empty : j[field].str;
		return s;
	}

	private string GetLabel(string nameLabel)
	{
		// Looks the label up by name under cachedTransform; a missing child or UILabel gives an
		// empty string.
		Transform labelTransform = cachedTransform.FindChild(nameLabel);
		UILabel label = labelTransform ? labelTransform.GetComponent<UILabel>() : null;

		return !label ? string.Empty : label.text;
	}

	private void LocalizeTribeTypes()
	{
		for (int i = 0; i < tribeTypeLocalize.Length; i++)
		{
			// Empty entries stay empty instead of being looked up.
			tribeTypeLocalize[i] = tribeTypeLocalize[i] == string.Empty ? string.Empty : Language.Get(tribeTypeLocalize[i], "Button Labels");
		}
	}

	internal void SetSymbolIndex(int pickedSymbol)
	{
		// Each emblem setter stores its choice and repaints the preview straight away.
		this.newTribeIconId = pickedSymbol;
		CreateTribe();
	}

	//set Swatch colors.
	internal void SetPrimaryColor(EmblemColor t)
	{
		this.symbolColor = t;
		CreateTribe();
	}

	internal void SetSecondaryColor(EmblemColor t)
	{
		this.colorScheme = t;
		CreateTribe();
	}

	//Display the chosen color icons
	private void CreateTribe()
	{
		// Every preview sprite is optional; color1 fills the centre, left, right and icon sprites,
		// while color2 tints the symbol and edge.
		Color color1 = EnumToColor(symbolColor);
		Color color2 = EnumToColor(colorScheme);

		if (createTribeSymbol)
		{
			createTribeSymbol.spriteName = "tribe_icon_" + newTribeIconId;
			createTribeSymbol.color = color2;
		}

		if (createTribeBGCenter)
		{
			createTribeBGCenter.color = color1;
		}

		if (createTribeBGLeft)
		{
			createTribeBGLeft.color = color1;
		}

		if (createTribeBGRight)
		{
			createTribeBGRight.color = color1;
		}

		if (createTribeIcon)
		{
			createTribeIcon.color = color1;
		}

		if (createTribeEdge)
		{
			createTribeEdge.color = color2;
		}
	}

	private sealed partial class JoinTribeContext
	{
		/// <summary>
		/// Filled by TransferLeadership and handed to its request so the OnTransferPlayersResponse callback knows the
		/// clan, the player, the row and this panel.
		/// </summary>
		internal string playerId;
		internal string tribeId;
		internal GameObject row;
		internal Tribes owner;
	}

	private sealed partial class MemberContext
	{
		/// <summary>
		/// Filled by OnMemberSelected so the OnMemberPlayersResponse callback knows which player and row the reply
		/// concerns.
		/// </summary>
		internal string playerId;
		internal GameObject row;
		internal Tribes owner;
	}
}

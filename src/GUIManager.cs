using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows and hides the game's screens. The full-screen panels (main menu, HUD, ...) are the scene's
/// panels listed in panels; one of them is shown at a time (CurrentPanelID). The in-game windows
/// (shop, map, profiles, dialogs, ...) are made from the prefabs listed in inGamePanelResources each
/// time they open and destroyed when they close, one at a time above the current panel
/// (CurrentInGamePanelID).
/// It also puts up the messages, dialogs, bars, indicators and tutorial highlights the game asks
/// for, from the prefabs it holds, under the UI root. The state (which window is open, which message
/// and dialog is up) is kept whether or not a prefab is there to show it.
/// </summary>
public class GUIManager : MonoBehaviour
{
	/// <summary>
	/// Flags of ShowOkDialog's last argument.
	/// </summary>
	public enum DialogHandlingFlags
	{
		OKFlag_None = 0,
		OKFlag_UpdateLabelsOnReturn = 1,
		OKFlag_KeepInGamePanel = 2,
		OKFlag_Dismiss = 4
	}

	/// <summary>
	/// The genie pictures an ok dialog can show (ShowOkDialog's last argument).
	/// </summary>
	public static class Genie
	{
		public const int NONE = 0;
		public const int BALLOON = 8;
	}

	/// <summary>
	/// In-game panel ids with a meaning of their own.
	/// </summary>
	public static class InGamePanelID
	{
		/// <summary>
		/// No in-game window is open: the player sees the world.
		/// </summary>
		public const PanelContainer.ContainerID WORLD = PanelContainer.ContainerID.NONE;
	}

	/// <summary>
	/// Raised with the id of an in-game window when it closes.
	/// </summary>
	public static event Action<PanelContainer.ContainerID> onWindowClose;

	/// <summary>
	/// The alert box of the store client, while one is up.
	/// </summary>
	public static UIPanel Client;

	private static GUIManager s_Instance;

	public static GUIManager Instance
	{
		get { return s_Instance; }
	}

	#region Inspector

	public GameObject UIRoot;
	public GameObject uiAnchor;
	public Camera uiCamera;
	public UIPanel loadingScreen;

	public List<PanelContainer> panels = new List<PanelContainer>();
	public List<NewPanelContainer> inGamePanelResources = new List<NewPanelContainer>();

	public GameObject okDialogPrefab;
	public GameObject okCancelDialogPrefab;
	public GameObject friendRequestDialogPrefab;
	public GameObject importantMessagePrefab;
	public GameObject reminderMessagePrefab;
	public GameObject collectMessagePrefab;
	public GameObject notEnoughGoldPrefab;
	public GameObject notEnoughRumPrefab;
	public GameObject notEnoughSkullsPrefab;
	public GameObject notEnoughCarpentersPrefab;
	public GameObject downloadDialogPrefab;
	public GameObject purchaseConnectingPrefab;
	public GameObject leagueRewardsPrefab;
	public GameObject eventGuidePrefab;
	public GameObject finishConsumableBrewPrefab;
	public GameObject tutorialGuidePrefab;
	public GameObject tutorialEnemyPrefab;
	public GameObject tutorialScallywagPrefab;
	public GameObject tutorialPlayerNamingPrefab;
	public GameObject tutorialBlackScreen;
	public GameObject tutorialHighlightPrefab;
	public GameObject tutorial3DHighlightPrefab;
	public GameObject tutorialHintPrefab;
	public GameObject mapRadialMenuPrefab;
	public GameObject healthBarPrefab;
	public GameObject constructionBarPrefab;
	public GameObject trainingBarPrefab;
	public GameObject ringBarPrefab;
	public GameObject collectablePrefab;
	public GameObject missionIndicatorPrefab;
	public GameObject gcIndicatorPrefab;

	public GameObject skipButton;
	public GameObject brawlIndicator;
	public GameObject cardIndicator;
	public GameObject specialIndicator;
	public GameObject offlineIndicator;
	public GameObject syncIndicator;
	public GameObject bannerTooltip;
	public GameObject barTooltip;
	public GameObject battleHud;
	public GameObject aoOMaster;

	/// <summary>
	/// Upgrades start from the radial menu (not from the building info window).
	/// </summary>
	public bool UseRadialMenuUpgrade = true;

	/// <summary>
	/// Seconds a collect message and an important message stay up.
	/// </summary>
	public float messageTime = 2.5f;

	#endregion

	#region state

	private readonly Dictionary<PanelContainer.ContainerID, UIPanel> m_Panels = new Dictionary<PanelContainer.ContainerID, UIPanel>();
	private readonly Dictionary<PanelContainer.ContainerID, GameObject> m_MadeWindows = new Dictionary<PanelContainer.ContainerID, GameObject>();
	private PanelContainer.ContainerID m_CurrentPanelID = PanelContainer.ContainerID.NONE;
	private PanelContainer.ContainerID m_CurrentInGamePanelID = PanelContainer.ContainerID.NONE;
	private PanelContainer.ContainerID m_PanelAfterLoading = PanelContainer.ContainerID.NONE;

	private readonly List<string> m_ImportantMessages = new List<string>();
	private GameObject m_ImportantMessage;
	private string m_ReminderMessage = string.Empty;
	private GameObject m_Reminder;
	private string m_GameErrorText = string.Empty;

	private UIPanel m_NotEnoughPanel;
	private UIPanel m_NotEnoughCarpentersPanel;

	private readonly Dictionary<int, GameObject> m_Highlights = new Dictionary<int, GameObject>();
	private readonly Dictionary<int, int> m_HighlightClickAmounts = new Dictionary<int, int>();
	private readonly Dictionary<int, GameObject> m_Hints = new Dictionary<int, GameObject>();
	private readonly Dictionary<int, GameObject> m_BuildingIndicators = new Dictionary<int, GameObject>();
	private GameObject m_GCIndicator;

	private bool m_IsShowingDialog;
	public bool m_IsDialogOpened;
	private bool m_WaitingForOKPanel;
	private bool m_Online = true;
	private bool m_Syncing;
	private bool m_LoadingScreenShown;
	private float m_BannerTimestamp = -1f;
	private float m_BarTooltipTimestamp = -1f;

	#endregion

	void Awake()
	{
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;

		// Without the scene's UI objects, the manager's own object holds the UI.
		if (UIRoot == null)
			UIRoot = gameObject;
		if (uiAnchor == null)
		{
			uiAnchor = new GameObject("UIAnchor");
			uiAnchor.transform.parent = UIRoot.transform;
		}
		if (loadingScreen == null)
		{
			GameObject screen = new GameObject("LoadingScreen");
			screen.transform.parent = UIRoot.transform;
			loadingScreen = screen.AddComponent<UIPanel>();
			screen.SetActive(false);
		}

		for (int i = 0; i < panels.Count; i++)
		{
			PanelContainer container = panels[i];
			if (container != null && container.panel != null)
				m_Panels[container.ID] = container.panel;
		}
	}

	void OnDestroy()
	{
		if (s_Instance == this)
			s_Instance = null;
	}

	#region panels

	/// <summary>
	/// The open in-game window, NONE (the world) when there is none.
	/// </summary>
	public PanelContainer.ContainerID CurrentInGamePanelID
	{
		get { return m_CurrentInGamePanelID; }
	}

	/// <summary>
	/// The full-screen panel shown.
	/// </summary>
	public PanelContainer.ContainerID CurrentPanelID
	{
		get { return m_CurrentPanelID; }
	}

	private Transform UIParent()
	{
		if (UIRoot != null)
			return UIRoot.transform;
		if (uiAnchor != null)
			return uiAnchor.transform;
		return transform;
	}

	private GameObject Spawn(GameObject prefab, Transform parent)
	{
		if (prefab == null)
			return null;

		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.transform.parent = parent != null ? parent : UIParent();
		go.transform.localPosition = prefab.transform.localPosition;
		go.transform.localScale = prefab.transform.localScale;
		go.SetActive(true);
		return go;
	}

	private static UIPanel PanelOf(GameObject go)
	{
		if (go == null)
			return null;
		UIPanel panel = go.GetComponent<UIPanel>();
		return panel != null ? panel : go.GetComponentInChildren<UIPanel>();
	}

	/// <summary>
	/// The panel of the id: a scene panel, or the in-game window made from its prefab (made anew each
	/// time it opens, destroyed when it closes).
	/// </summary>
	private UIPanel GetPanel(PanelContainer.ContainerID id)
	{
		UIPanel panel;
		if (m_Panels.TryGetValue(id, out panel))
		{
			if (panel != null)
				return panel;
			m_Panels.Remove(id);
		}

		for (int i = 0; i < inGamePanelResources.Count; i++)
		{
			NewPanelContainer resource = inGamePanelResources[i];
			if (resource == null || resource.ID != id || resource.resource == null)
				continue;

			GameObject go = Spawn(resource.resource, UIParent());
			panel = PanelOf(go);
			if (panel != null)
			{
				go.SetActive(false);
				m_Panels[id] = panel;
				m_MadeWindows[id] = go;
			}
			return panel;
		}
		return null;
	}

	private static void SetVisible(UIPanel panel, bool visible)
	{
		if (panel != null && panel.gameObject.activeSelf != visible)
			panel.gameObject.SetActive(visible);
	}

	/// <summary>
	/// Shows the full-screen panel instead of the current one.
	/// </summary>
	public UIPanel ShowPanel(PanelContainer.ContainerID id)
	{
		if (m_CurrentPanelID != id)
			HideCurrentPanel();

		UIPanel panel = GetPanel(id);
		SetVisible(panel, true);
		m_CurrentPanelID = id;
		return panel;
	}


	/// <summary>
	/// The panel shown once the loading screen goes: at once when no loading screen is up.
	/// </summary>
	public void ShowPanelAfterLoading(PanelContainer.ContainerID id)
	{
		if (m_LoadingScreenShown)
		{
			m_PanelAfterLoading = id;
			return;
		}
		m_PanelAfterLoading = PanelContainer.ContainerID.NONE;
		ShowPanel(id);
	}

	public void HideCurrentPanel()
	{
		if (m_CurrentPanelID == PanelContainer.ContainerID.NONE)
			return;

		UIPanel panel;
		if (m_Panels.TryGetValue(m_CurrentPanelID, out panel))
			SetVisible(panel, false);
		m_CurrentPanelID = PanelContainer.ContainerID.NONE;
	}

	public UIPanel GetCurrentActivePanel()
	{
		if (m_CurrentPanelID == PanelContainer.ContainerID.NONE)
			return null;
		UIPanel panel;
		return m_Panels.TryGetValue(m_CurrentPanelID, out panel) ? panel : null;
	}

	/// <summary>
	/// Opens the in-game window and returns its panel. One window is open at a time: another open
	/// window closes first (hideCurrent: also when it is the same window, which then opens anew).
	/// </summary>
	public UIPanel ShowInGamePanel(PanelContainer.ContainerID id, bool hideCurrent)
	{
		if (m_CurrentInGamePanelID != PanelContainer.ContainerID.NONE && (m_CurrentInGamePanelID != id || hideCurrent))
			HideCurrentInGamePanelImmediate();

		UIPanel panel = GetPanel(id);
		SetVisible(panel, true);
		m_CurrentInGamePanelID = id;
		return panel;
	}

	public UIPanel ShowNewInGamePanel(PanelContainer.ContainerID id)
	{
		return ShowInGamePanel(id, true);
	}

	public UIPanel GetCurrentInGameWindow()
	{
		if (m_CurrentInGamePanelID == PanelContainer.ContainerID.NONE)
			return null;
		UIPanel panel;
		return m_Panels.TryGetValue(m_CurrentInGamePanelID, out panel) ? panel : null;
	}

	public bool AnyInGameWindowVisible()
	{
		if (m_CurrentInGamePanelID != PanelContainer.ContainerID.NONE)
			return true;
		return m_IsShowingDialog || m_IsDialogOpened || NotEnoughDialogOpen || NotEnoughCarpentersDialogOpen;
	}

	/// <summary>
	/// Closes the open in-game window.
	/// </summary>
	public void HideCurrentInGamePanel()
	{
		HideCurrentInGamePanelImmediate();
	}

	public void HideCurrentInGamePanelImmediate()
	{
		PanelContainer.ContainerID id = m_CurrentInGamePanelID;
		if (id == PanelContainer.ContainerID.NONE)
			return;

		UIPanel panel;
		if (m_Panels.TryGetValue(id, out panel))
			SetVisible(panel, false);
		GameObject made;
		if (m_MadeWindows.TryGetValue(id, out made))
		{
			m_MadeWindows.Remove(id);
			m_Panels.Remove(id);
			Destroy(made);
		}
		m_CurrentInGamePanelID = PanelContainer.ContainerID.NONE;

		if (onWindowClose != null)
			onWindowClose(id);
	}

	/// <summary>
	/// Closes the in-game window, the dialogs and the messages (before a level change).
	/// </summary>
	public void CloseAllPanels(GameObject except)
	{
		HideCurrentInGamePanelImmediate();
		foreach (KeyValuePair<PanelContainer.ContainerID, UIPanel> pair in m_Panels)
		{
			if (pair.Value == null || pair.Key == m_CurrentPanelID)
				continue;
			if (except != null && pair.Value.gameObject == except)
				continue;
			SetVisible(pair.Value, false);
		}
		CloseDialogs();
		HideReminderMessage();
		m_ImportantMessages.Clear();
		DestroyObject(ref m_ImportantMessage);
	}

	public void CloseAll()
	{
		CloseAllPanels(null);
	}

	private void CloseDialogs()
	{
		if (m_NotEnoughPanel != null)
			Destroy(m_NotEnoughPanel.gameObject);
		if (m_NotEnoughCarpentersPanel != null)
			Destroy(m_NotEnoughCarpentersPanel.gameObject);
		m_NotEnoughPanel = null;
		m_NotEnoughCarpentersPanel = null;
		m_IsShowingDialog = false;
		m_IsDialogOpened = false;
		m_WaitingForOKPanel = false;
	}

	private static void DestroyObject(ref GameObject go)
	{
		if (go != null)
			Destroy(go);
		go = null;
	}

	public LevelType GetCurrentLevelType()
	{
		if (GameManager.Instance == null || GameManager.Instance.CurrentLevel == null)
			return LevelType.NONE;
		return GameManager.Instance.CurrentLevel.LevelType;
	}

	public UIPanel ShowBattleHud()
	{
		if (battleHud != null)
			battleHud.SetActive(true);
		return ShowPanel(PanelContainer.ContainerID.HUD);
	}

	public void ShowFriendsMenu(bool show)
	{
		if (show || m_CurrentInGamePanelID != PanelContainer.ContainerID.SOCIAL_HUB)
			ShowInGamePanel(PanelContainer.ContainerID.SOCIAL_HUB, true);
		else
			HideCurrentInGamePanel();
	}

	public UIPanel SpawnMapRadialMenu(bool show)
	{
		if (!show)
			return null;
		return PanelOf(Spawn(mapRadialMenuPrefab, UIParent()));
	}

	public void SwitchAoOMaster(bool on)
	{
		if (aoOMaster != null)
			aoOMaster.SetActive(on);
	}

	public void UpdatePlayerResources(bool animate)
	{
		UIPanel hud;
		if (m_Panels.TryGetValue(PanelContainer.ContainerID.HUD, out hud) && hud != null)
			hud.gameObject.BroadcastMessage("UpdatePlayerResources", SendMessageOptions.DontRequireReceiver);
	}

	#endregion

	#region profiles

	/// <summary>
	/// Opens the profile window of the id (a player's or a gang's).
	/// </summary>
	public UIPanel OpenProfile(string id, PanelContainer.ContainerID panelID)
	{
		UIPanel panel = ShowInGamePanel(panelID, true);
		if (panel != null)
			panel.gameObject.SendMessage("PanelInit", id, SendMessageOptions.DontRequireReceiver);
		return panel;
	}

	/// <summary>
	/// Opens the player's own gang's profile (returning to the social hub when asked).
	/// </summary>
	public void OpenGangInfoPanel(bool fromSocialHub)
	{
		string gangId = GameManager.Instance != null ? GameManager.Instance.GetTribeId() : string.Empty;
		OpenProfile(gangId, PanelContainer.ContainerID.GANGPROFILE);
	}

	/// <summary>
	/// Opens the chat window on the private chat with the player.
	/// </summary>
	public void ShowMessagesPanel(string playerId)
	{
		UIPanel panel = ShowInGamePanel(PanelContainer.ContainerID.CHAT_WINDOW, true);
		SocialHubChat chat = panel != null ? panel.GetComponentInChildren<SocialHubChat>() : null;
		if (chat != null)
			chat.SetChat(SocialHubChat.ChatType.PlayerChat, playerId);
	}

	public void ShowSendGiftDialog(string playerId)
	{
		UIPanel panel = ShowInGamePanel(PanelContainer.ContainerID.SEND_GIFT, true);
		SendGiftDialog dialog = panel != null ? panel.GetComponentInChildren<SendGiftDialog>() : null;
		if (dialog != null)
			dialog.Init(playerId);
	}

	public void ShowReceiveGiftDialog(GiftBarrel barrel)
	{
		UIPanel panel = ShowInGamePanel(PanelContainer.ContainerID.RECEIVE_GIFT, true);
		GiftPopUp popUp = panel != null ? panel.GetComponentInChildren<GiftPopUp>() : null;
		if (popUp != null)
			popUp.Init(barrel);
	}

	public void ShowConsumableDonation(string tribeId)
	{
		UIPanel panel = ShowInGamePanel(PanelContainer.ContainerID.DONATE_CONSUMABLE, true);
		DonateConsumable donate = panel != null ? panel.GetComponentInChildren<DonateConsumable>() : null;
		if (donate != null)
			donate.Init(tribeId);
	}

	#endregion

	#region loading screen

	public void ShowLoadingScreen()
	{
		m_LoadingScreenShown = true;
		if (loadingScreen != null)
			loadingScreen.gameObject.SetActive(true);
	}

	public void HideLoadingScreen()
	{
		m_LoadingScreenShown = false;
		if (loadingScreen != null)
			loadingScreen.gameObject.SetActive(false);

		if (m_PanelAfterLoading != PanelContainer.ContainerID.NONE)
		{
			PanelContainer.ContainerID id = m_PanelAfterLoading;
			m_PanelAfterLoading = PanelContainer.ContainerID.NONE;
			ShowPanel(id);
		}
	}

	public bool IsLoadingScreenShown
	{
		get { return m_LoadingScreenShown; }
	}

	public DownloadDialog ShowDownloadDialog()
	{
		GameObject go = Spawn(downloadDialogPrefab, UIParent());
		return go != null ? go.GetComponentInChildren<DownloadDialog>() : null;
	}

	public void ShowSkipButton()
	{
		if (skipButton != null)
			skipButton.SetActive(true);
	}

	public void HideSkipButton()
	{
		if (skipButton != null)
			skipButton.SetActive(false);
	}

	#endregion

	#region messages

	/// <summary>
	/// The important messages shown, oldest first.
	/// </summary>
	public List<string> ImportantMessages
	{
		get { return m_ImportantMessages; }
	}

	/// <summary>
	/// Puts up an important message: the text of the key in the current language (a text that is no
	/// key stays as it is; the caller's text is replaced by what is shown).
	/// </summary>
	public void ShowImportantMessage(ref string message)
	{
		message = Language.Get(message);
		m_ImportantMessages.Add(message);
		if (m_ImportantMessages.Count > 20)
			m_ImportantMessages.RemoveAt(0);

		DestroyObject(ref m_ImportantMessage);
		m_ImportantMessage = Spawn(importantMessagePrefab, UIParent());
		SetLabel(m_ImportantMessage, message);
		if (m_ImportantMessage != null)
			Destroy(m_ImportantMessage, messageTime);
	}

	public void ShowMessage(string message)
	{
		string text = message;
		ShowImportantMessage(ref text);
	}

	public void AddNotAvailableCarpenterMessage(string key)
	{
		string text = Language.Get(key);
		ShowImportantMessage(ref text);
	}

	public void OpenErrorWindow(string key)
	{
		string text = Language.Get(key);
		ShowOkDialog(Language.Get("ERROR_WINDOW_TITLE"), text, Language.Get("OK_BUTTON"));
	}

	public void ShowGameErrorText(string key)
	{
		m_GameErrorText = Language.Get(key);
		string text = m_GameErrorText;
		ShowImportantMessage(ref text);
	}

	public string GameErrorText
	{
		get { return m_GameErrorText; }
	}

	public void ShowRewardNotification(string key)
	{
		string text = Language.Get(key);
		ShowImportantMessage(ref text);
	}

	/// <summary>
	/// The tutorial's reminder stays up until HideReminderMessage.
	/// </summary>
	public void ShowReminderMessage(ref string message)
	{
		message = Language.Get(message);
		m_ReminderMessage = message;
		if (m_Reminder == null)
			m_Reminder = Spawn(reminderMessagePrefab, UIParent());
		SetLabel(m_Reminder, message);
	}

	public void HideReminderMessage()
	{
		m_ReminderMessage = string.Empty;
		DestroyObject(ref m_Reminder);
	}

	public string ReminderMessage
	{
		get { return m_ReminderMessage; }
	}

	public void ShowNoInternetPopup(bool show)
	{
		if (!show)
			return;
		ShowOkDialog(Language.Get("NO_INTERNET_TITLE"), Language.Get("NOT_CONNECTED_TO_INTERNET"), Language.Get("OK_BUTTON"));
	}

	public void ShowOkNetworkMessageBox(bool show)
	{
		ShowNoInternetPopup(show);
	}

	public void ShowNoPlayersAvailableDialog()
	{
		ShowOkDialog(Language.Get("NO_PLAYERS_AVAILABLE_TITLE"), Language.Get("NO_PLAYERS_AVAILABLE"), Language.Get("OK_BUTTON"));
	}

	public void ShowPurchaseResults(bool success, string productId)
	{
		string key = success ? "PURCHASE_SUCCESS" : "PURCHASE_FAILED";
		string text = Language.Get(key);
		ShowImportantMessage(ref text);
	}

	public UIPanel ShowPurchaseConnectingDialog()
	{
		return PanelOf(Spawn(purchaseConnectingPrefab, UIParent()));
	}

	private static void SetLabel(GameObject go, string text)
	{
		if (go == null)
			return;
		UILabel label = go.GetComponentInChildren<UILabel>();
		if (label != null)
			label.text = text;
	}

	/// <summary>
	/// Whether the game is online: the offline sign shows while it is not.
	/// </summary>
	public void SetOnlineMode(bool online)
	{
		m_Online = online;
		if (offlineIndicator != null)
			offlineIndicator.SetActive(!online);
	}

	public bool IsOnline
	{
		get { return m_Online; }
	}

	/// <summary>
	/// Shows or hides the sign that the game is syncing with the server.
	/// </summary>
	public void SetSyncing(bool syncing)
	{
		m_Syncing = syncing;
		if (syncIndicator != null)
			syncIndicator.SetActive(syncing);
	}

	public bool IsSyncing
	{
		get { return m_Syncing; }
	}

	/// <summary>
	/// Puts up the notice of the key (a thing the player can do now) on the HUD.
	/// </summary>
	public void ShowBannerNotice(string key)
	{
		if (bannerTooltip != null)
		{
			bannerTooltip.SetActive(true);
			SetLabel(bannerTooltip, Language.Get(key));
		}
		m_BannerTimestamp = Time.time;
	}

	public void DeactivateBannerTimestamp()
	{
		m_BannerTimestamp = -1f;
		if (bannerTooltip != null)
			bannerTooltip.SetActive(false);
	}

	public void DeactivateBarTooltipTimestamp()
	{
		m_BarTooltipTimestamp = -1f;
		if (barTooltip != null)
			barTooltip.SetActive(false);
	}

	#endregion

	#region dialogs

	public bool IsShowingDialog
	{
		get { return m_IsShowingDialog; }
		set { m_IsShowingDialog = value; }
	}

	public bool WaitingForOKPanel
	{
		get { return m_WaitingForOKPanel; }
		set { m_WaitingForOKPanel = value; }
	}

	/// <summary>
	/// Puts up an ok dialog; the flags say how it is handled (DialogHandlingFlags, Genie).
	/// </summary>
	public OkDialog ShowOkDialog(string title, string text, string button, Action<OkDialog> onOk = null, Action<OkDialog> onClose = null, int flags = 0)
	{
		GameObject go = Spawn(okDialogPrefab, UIParent());
		OkDialog dialog = go != null ? go.GetComponentInChildren<OkDialog>() : null;
		m_IsShowingDialog = true;
		if (dialog == null)
			return null;

		dialog.SetTitleText(title);
		dialog.SetText(text);
		dialog.SetButtonText(button);
		if (onOk != null)
			dialog.OnOkClicked += onOk;
		if (onClose != null)
			dialog.OnCloseClicked += onClose;
		return dialog;
	}

	/// <summary>
	/// An ok dialog shown as the given window.
	/// </summary>
	public OkDialog ShowOkDialog(string title, string text, string button, Action<OkDialog> onOk, Action<OkDialog> onClose, PanelContainer.ContainerID panelID)
	{
		if (panelID != PanelContainer.ContainerID.NONE && m_CurrentInGamePanelID != panelID)
			HideCurrentInGamePanelImmediate();
		return ShowOkDialog(title, text, button, onOk, onClose, 0);
	}

	public OkCancelDialog ShowOkCancelDialog(string title, string text, string ok, string cancel, Action<OkCancelDialog> onOk, Action<OkCancelDialog> onCancel)
	{
		GameObject go = Spawn(okCancelDialogPrefab, UIParent());
		OkCancelDialog dialog = go != null ? go.GetComponentInChildren<OkCancelDialog>() : null;
		m_IsDialogOpened = true;
		if (dialog == null)
			return null;

		dialog.SetTitleText(title);
		dialog.SetContentText(text);
		dialog.SetButtonTexts(ok, cancel);
		if (onOk != null)
			dialog.OnOkClicked += onOk;
		if (onCancel != null)
			dialog.OnCancelClicked += onCancel;
		return dialog;
	}

	public FriendRequestDialog ShowFriendRequestDialog(bool isFacebookFriend, string title, string message, string playerId, Action<string> onOk, Action onCancel)
	{
		GameObject go = Spawn(friendRequestDialogPrefab, UIParent());
		FriendRequestDialog dialog = go != null ? go.GetComponentInChildren<FriendRequestDialog>() : null;
		m_WaitingForOKPanel = true;
		if (dialog == null)
			return null;

		dialog.okCallback = onOk;
		dialog.cancelCallback = onCancel;
		dialog.ShowFriendRequestDialog(isFacebookFriend, title, message, playerId);
		return dialog;
	}

	/// <summary>
	/// Open while a not-enough-currency dialog is up.
	/// </summary>
	public bool NotEnoughDialogOpen
	{
		get { return m_NotEnoughPanel != null && m_NotEnoughPanel.gameObject.activeInHierarchy; }
	}

	public bool NotEnoughCarpentersDialogOpen
	{
		get { return m_NotEnoughCarpentersPanel != null && m_NotEnoughCarpentersPanel.gameObject.activeInHierarchy; }
	}

	/// <summary>
	/// The dialog of the missing currency: gold and rum offer to pay the missing amount with skulls
	/// (UseSkullsDialog), skulls offer the skull store (BuySkullsDialog).
	/// </summary>
	private UIPanel ShowNotEnough(GameObject prefab, int missing, InGameCurrency currency)
	{
		if (m_NotEnoughPanel != null)
			Destroy(m_NotEnoughPanel.gameObject);

		GameObject go = Spawn(prefab, UIParent());
		m_NotEnoughPanel = PanelOf(go);
		if (go != null)
		{
			UseSkullsDialog useSkulls = go.GetComponentInChildren<UseSkullsDialog>();
			BuySkullsDialog buySkulls = go.GetComponentInChildren<BuySkullsDialog>();
			if (useSkulls != null)
			{
				if (currency == InGameCurrency.GOLD)
					useSkulls.GoldNeeded = missing;
				else
					useSkulls.RumNeeded = missing;
				useSkulls.OnClicked += OnUseSkullsClicked;
			}
			else if (buySkulls != null)
			{
				buySkulls.SkullsNeeded = missing;
				buySkulls.OnClicked += OnBuySkullsClicked;
			}
			else
			{
				SetLabel(go, missing.ToString());
			}
		}
		return m_NotEnoughPanel;
	}

	/// <summary>
	/// Apply pays the dialog's skull price for the gold or rum missing (kept beyond the storages, as
	/// it is about to be spent); without enough skulls the skulls dialog follows.
	/// </summary>
	private void OnUseSkullsClicked(UseSkullsDialog dialog)
	{
		if (!dialog.WasApplyClicked)
			return;
		GameManager game = GameManager.Instance;
		if (game.Skulls < dialog.SkullsNeeded)
		{
			ShowNotEnoughSkullsDialog(dialog.SkullsNeeded - game.Skulls);
			return;
		}
		game.Skulls -= dialog.SkullsNeeded;
		if (dialog.GoldNeeded > 0)
			game.AddGold(dialog.GoldNeeded, true);
		else if (dialog.RumNeeded > 0)
			game.AddRum(dialog.RumNeeded, true);
	}

	/// <summary>
	/// Apply opens the store at the skull packs, as the HUD's store button does.
	/// </summary>
	private void OnBuySkullsClicked(BuySkullsDialog dialog)
	{
		if (!dialog.WasApplyClicked)
			return;
		UIPanel store = ShowInGamePanel(PanelContainer.ContainerID.CONSTRUCTION_MENU, true);
		BuildingMenu menu = store != null ? store.GetComponent<BuildingMenu>() : null;
		if (menu != null)
			menu._expectedCategory = eBuildingCategory.SKULLS;
	}

	public UIPanel ShowNotEnoughGoldDialog(int missing)
	{
		return ShowNotEnough(notEnoughGoldPrefab, missing, InGameCurrency.GOLD);
	}

	public UIPanel ShowNotEnoughRumDialog(int missing)
	{
		return ShowNotEnough(notEnoughRumPrefab, missing, InGameCurrency.RUM);
	}

	public UIPanel ShowNotEnoughSkullsDialog(int missing)
	{
		return ShowNotEnough(notEnoughSkullsPrefab, missing, InGameCurrency.SKULLS);
	}

	public UIPanel ShowNotEnoughCarpentersDialog()
	{
		if (m_NotEnoughCarpentersPanel != null)
			Destroy(m_NotEnoughCarpentersPanel.gameObject);
		m_NotEnoughCarpentersPanel = PanelOf(Spawn(notEnoughCarpentersPrefab, UIParent()));
		return m_NotEnoughCarpentersPanel;
	}

	public UIPanel ShowLeagueRewardsDialog()
	{
		return PanelOf(Spawn(leagueRewardsPrefab, UIParent()));
	}

	public UIPanel ShowEventGuide()
	{
		return PanelOf(Spawn(eventGuidePrefab, UIParent()));
	}

	public UIPanel ShowFinishConsumableBrew()
	{
		return PanelOf(Spawn(finishConsumableBrewPrefab, UIParent()));
	}

	#endregion

	#region tutorial

	public UIPanel ShowTutorialGuide()
	{
		return PanelOf(Spawn(tutorialGuidePrefab, UIParent()));
	}

	public UIPanel ShowTutorialEnemy()
	{
		return PanelOf(Spawn(tutorialEnemyPrefab, UIParent()));
	}

	public UIPanel ShowTutorialScallywag()
	{
		return PanelOf(Spawn(tutorialScallywagPrefab, UIParent()));
	}

	public UIPanel ShowTutorialPlayerNaming()
	{
		return PanelOf(Spawn(tutorialPlayerNamingPrefab, UIParent()));
	}

	public void ShowTutorialBlackScreen(bool show)
	{
		if (tutorialBlackScreen != null)
			tutorialBlackScreen.SetActive(show);
	}

	/// <summary>
	/// A highlight on the UI element, with the number of clicks (or units) still wanted.
	/// </summary>
	public void AddTutorialHighlight(GameObject target, bool destroyOnDisable, eHighlightBehaviour behaviour, int amount)
	{
		AddHighlight(target, tutorialHighlightPrefab, amount);
	}

	/// <summary>
	/// A highlight on an object of the world.
	/// </summary>
	public void AddTutorial3DHighlight(GameObject target, eHighlightBehaviour behaviour, bool fromTutorialManager = false)
	{
		AddHighlight(target, tutorial3DHighlightPrefab, 0);
	}

	private void AddHighlight(GameObject target, GameObject prefab, int amount)
	{
		if (target == null)
			return;

		int id = target.GetInstanceID();
		GameObject highlight;
		if (!m_Highlights.TryGetValue(id, out highlight) || highlight == null)
		{
			highlight = Spawn(prefab, target.transform);
			m_Highlights[id] = highlight;
		}
		SetTutorialHighlightClickAmount(id, amount);
	}

	public bool HasTutorialHighlight(int instanceId)
	{
		return m_Highlights.ContainsKey(instanceId);
	}

	public int GetTutorialHighlightClickAmount(int instanceId)
	{
		int amount;
		return m_HighlightClickAmounts.TryGetValue(instanceId, out amount) ? amount : 0;
	}

	public void SetTutorialHighlightClickAmount(int instanceId, int amount)
	{
		m_HighlightClickAmounts[instanceId] = amount;
		GameObject highlight;
		if (m_Highlights.TryGetValue(instanceId, out highlight) && highlight != null)
			SetLabel(highlight, amount > 0 ? amount.ToString() : string.Empty);
	}

	public void RemoveTutorialHighlight(int instanceId)
	{
		GameObject highlight;
		if (m_Highlights.TryGetValue(instanceId, out highlight))
		{
			if (highlight != null)
				Destroy(highlight);
			m_Highlights.Remove(instanceId);
		}
		m_HighlightClickAmounts.Remove(instanceId);
	}

	public void RemoveTutorialHighlights()
	{
		foreach (GameObject highlight in m_Highlights.Values)
		{
			if (highlight != null)
				Destroy(highlight);
		}
		m_Highlights.Clear();
		m_HighlightClickAmounts.Clear();
	}

	/// <summary>
	/// A hint (tap or drag) on the object, raised by the offset.
	/// </summary>
	public void AddTutorialHint(GameObject target, TutorialsManager.HintStyle style, float offset = 0f)
	{
		if (target == null || style == TutorialsManager.HintStyle.NONE)
			return;

		int id = target.GetInstanceID();
		GameObject hint;
		if (m_Hints.TryGetValue(id, out hint) && hint != null)
			return;

		hint = Spawn(tutorialHintPrefab, target.transform);
		if (hint != null)
			hint.transform.localPosition = new Vector3(0f, offset, 0f);
		m_Hints[id] = hint;
	}

	public bool HasTutorialHint(int instanceId)
	{
		return m_Hints.ContainsKey(instanceId);
	}

	public void RemoveTutorialHint(int instanceId)
	{
		GameObject hint;
		if (m_Hints.TryGetValue(instanceId, out hint))
		{
			if (hint != null)
				Destroy(hint);
			m_Hints.Remove(instanceId);
		}
	}

	public void RemoveTutorialHints()
	{
		foreach (GameObject hint in m_Hints.Values)
		{
			if (hint != null)
				Destroy(hint);
		}
		m_Hints.Clear();
	}

	#endregion

	#region bars and indicators

	private Transform AnchorParent()
	{
		return uiAnchor != null ? uiAnchor.transform : UIParent();
	}

	public HealthBar AddHealthBar(Color color, float min, float max, float value)
	{
		GameObject go = Spawn(healthBarPrefab, AnchorParent());
		if (go == null)
			return null;

		HealthBar bar = go.GetComponent<HealthBar>();
		if (bar != null)
			bar.Init(color, min, max, value);
		return bar;
	}

	public UIPanel AddConstructionBar()
	{
		return PanelOf(Spawn(constructionBarPrefab, AnchorParent()));
	}

	public UIPanel AddTrainingBar()
	{
		return PanelOf(Spawn(trainingBarPrefab, AnchorParent()));
	}

	public GameObject AddRingBar()
	{
		return Spawn(ringBarPrefab, AnchorParent());
	}

	/// <summary>
	/// A collect button at the position on the screen.
	/// </summary>
	public GameObject AddCollectable(Vector3 screenPosition)
	{
		GameObject go = Spawn(collectablePrefab, AnchorParent());
		if (go != null)
			go.transform.localPosition = screenPosition;
		return go;
	}

	public GameObject AddMissionIndicator()
	{
		return Spawn(missionIndicatorPrefab, AnchorParent());
	}

	public GameObject AddGCIndicator()
	{
		if (m_GCIndicator == null)
			m_GCIndicator = Spawn(gcIndicatorPrefab, AnchorParent());
		else
			m_GCIndicator.SetActive(true);
		return m_GCIndicator;
	}

	public void HideGCIndicator()
	{
		if (m_GCIndicator != null)
			m_GCIndicator.SetActive(false);
	}

	/// <summary>
	/// The indicator (made from the given prefab once per building) above the building.
	/// </summary>
	public void AddBuildingIndicator(Building building, ref UnityEngine.Object prefab, bool replace)
	{
		if (building == null)
			return;

		int id = building.GetInstanceID();
		GameObject indicator;
		if (m_BuildingIndicators.TryGetValue(id, out indicator) && indicator != null)
		{
			if (!replace)
			{
				indicator.SetActive(true);
				return;
			}
			Destroy(indicator);
		}

		indicator = Spawn(prefab as GameObject, AnchorParent());
		if (indicator != null)
			indicator.transform.localPosition = ToolKit.GetPositionOnScreen(building.transform.position);
		m_BuildingIndicators[id] = indicator;
	}

	/// <summary>
	/// The indicator shown over this building, or null when it has none.
	/// </summary>
	public GameObject GetBuildingIndicator(Building building)
	{
		GameObject indicator;
		if (building == null || !m_BuildingIndicators.TryGetValue(building.GetInstanceID(), out indicator))
			return null;
		return indicator;
	}

	public void HideBuildingIndicator(Building building)
	{
		if (building == null)
			return;

		GameObject indicator;
		if (m_BuildingIndicators.TryGetValue(building.GetInstanceID(), out indicator))
		{
			if (indicator != null)
				Destroy(indicator);
			m_BuildingIndicators.Remove(building.GetInstanceID());
		}
	}

	public void HideBrawlIndicator()
	{
		if (brawlIndicator != null)
			brawlIndicator.SetActive(false);
	}

	public void HideCardIndicator()
	{
		if (cardIndicator != null)
			cardIndicator.SetActive(false);
	}

	public void HideSpecialIndicator()
	{
		if (specialIndicator != null)
			specialIndicator.SetActive(false);
	}

	#endregion

	#region collect messages

	/// <summary>
	/// The last touch position in the UI's space (pixels from the middle of the screen).
	/// </summary>
	public Vector2 CalcLastTouchPosition()
	{
		Vector3 touch = TouchManager.Instance != null ? TouchManager.Instance.MousePosOnRelease : Vector3.zero;
		return CalcPosition(touch);
	}

	/// <summary>
	/// A screen position in the UI's space (pixels from the middle of the screen).
	/// </summary>
	public Vector2 CalcPosition(Vector3 screenPosition)
	{
		return new Vector2(screenPosition.x - Screen.width * 0.5f, screenPosition.y - Screen.height * 0.5f);
	}

	/// <summary>
	/// The amount collected (with its icon and the sender's text) rising from the position.
	/// </summary>
	public GameObject ShowCollectMessage(int amount, string icon, Vector2 position, Color color, string text, bool plus)
	{
		GameObject go = Spawn(collectMessagePrefab, AnchorParent());
		if (go == null)
			return null;

		go.transform.localPosition = new Vector3(position.x, position.y, 0f);
		UILabel label = go.GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.text = (plus && amount > 0 ? "+" : string.Empty) + amount + (string.IsNullOrEmpty(text) ? string.Empty : " " + text);
			label.color = color;
		}
		UISprite sprite = go.GetComponentInChildren<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(icon))
			sprite.spriteName = icon;
		Destroy(go, messageTime);
		return go;
	}

	public GameObject ShowCollectMessage2D(int amount, string icon, Vector2 position, string text)
	{
		return ShowCollectMessage(amount, icon, position, Color.white, text, true);
	}

	public GameObject ShowCollectMessage2D(int amount, string icon, Vector2 position, string text, bool plus)
	{
		return ShowCollectMessage(amount, icon, position, Color.white, text, plus);
	}

	public GameObject ShowCollectMessage3D(int amount, string icon, Vector3 worldPosition, Color color, string text, bool plus)
	{
		Vector3 screen = ToolKit.GetPositionOnScreen(worldPosition);
		return ShowCollectMessage(amount, icon, new Vector2(screen.x, screen.y), color, text, plus);
	}

	#endregion
}

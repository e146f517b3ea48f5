/*
 * Runs the consumable panel of a hub building: it lists consumables by category, shows brew or
 * upgrade progress, and handles gang donation requests. Start takes the BuildingPanel of the
 * current in-game window and assigns its building, which makes SetupPanel cache child objects by
 * name, build one category button per PowerupCategory value and wire click handlers.
 * SelectCategory destroys the previous entries and refills the shared powerup grid, either with
 * buy entries or, for Gang, through ShowGangCategory and PopulateGangConsumables. A coroutine
 * polling every half second switches the top area between the progress bar, the gang top and the
 * pot label, reading the showingGang flag that SelectCategory and ShowGangCategory set. Button
 * handlers pass decisions to the UnitManager, GameManager and GUIManager singletons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuildingMadAlchemist : MonoBehaviour 
{
	/// <summary>
	/// Start overwrites this with the BuildingPanel of the current in-game window, or null when
	/// that window has none.
	/// </summary>
	public BuildingPanel Panel = null;

	/// <summary>
	/// Only the ParentBuilding setter writes this, and it runs SetupPanel whenever the value
	/// changes.
	/// </summary>
	private Building parentBuilding;

	public Building ParentBuilding
	{
		set
		{
			// Setting the same building again does nothing, so child lookups, category buttons and
			// click handlers are built once per building. A different building runs SetupPanel
			// again, which replaces the click handlers rather than adding them twice.
			if(this.parentBuilding != value)
			{
				this.parentBuilding = value;
				SetupPanel();
			}

		}

		get
		{
			return this.parentBuilding;
		}
	}
	
	//Gang view
	public GameObject GangTopObject;
	/// <summary>
	/// Shown only on the gang tab when the player has a tribe id; clicking it goes through
	/// OnRequestDonationClicked.
	/// </summary>
	public GameObject RequestDonationButton;
	public UILabel RequestButtonLabel;
	public UISprite RequestButtonSprite;
	
	//No gang found 
	public GameObject NoGangObject;
	public GameObject JoinGangButton;
	public GameObject CreateGangButton;
	
	/// <summary>
	/// Initialised in Start and hidden each time a category is selected.
	/// </summary>
	public DisplayRudder Rudder;

	private GameObject categoryPlatformObject;
	private UIGrid categoryGrid;
	private GameObject powerupPlatformObject;
	private UIGrid powerupGrid;
	/// <summary>
	/// SetupPanel fills these from named children; any of them stays null when its child is
	/// missing, and their uses check for null first.
	/// </summary>
	private UILabel potLabel;
	private GameObject progressGroup;
	private UISprite progressFillSprite;
	private UILabel timerLabel;
	private UILabel actionLabel;
	private UILabel levelLabel;
	private UILabel skullCostLabel;
	private UISprite fillerIconSprite;
	private GameObject statusIconsObject;

	/// <summary>
	/// Filled by CreateCategoryButtons with one entry per category; SelectCategory returns early
	/// for a category that is not here, for example before SetupPanel has run.
	/// </summary>
	private Dictionary<PowerupCategory, CategoryButton> categoryButtons = new Dictionary<PowerupCategory, CategoryButton>(PowerupCategoryComparer.Instance);
	/// <summary>
	/// Every object instantiated into the powerup platform is recorded here, so SelectCategory can
	/// destroy the whole list before filling it again.
	/// </summary>
	private List<GameObject> spawnedEntries = new List<GameObject>();

	/// <summary>
	/// Holds the enum's default value until SelectCategory first sets it.
	/// </summary>
	private PowerupCategory selectedCategory;

	/// <summary>
	/// Set by the coroutine itself; SetupPanel starts a routine only while this is false, but
	/// OnEnable starts one without checking it.
	/// </summary>
	private bool updateRoutineStarted = false;
	/// <summary>
	/// True after ShowGangCategory runs and false after a non-gang category is selected; the
	/// progress coroutine reads it to choose what the top area shows.
	/// </summary>
	private bool showingGang = false;

	/// <summary>
	/// One instance is reused for every pass of the progress loop, giving a poll about every half
	/// second.
	/// </summary>
	WaitForSeconds updateDelay = new WaitForSeconds(0.5f);

	/// <summary>
	/// A struct, so values read from the dictionary are copies; all fields are set once in
	/// CreateCategoryButtons.
	/// </summary>
	private struct CategoryButton
	{
		public GameObject button;
		public PowerupCategory category;
		public ConsumableSelectionButton selectionButton;
	}

	/// <summary>
	/// Returns early without a GUIManager or an open in-game window, so nothing is set up in that
	/// case.
	/// </summary>
	void Start()
	{
		if(!GUIManager.Instance)
		{
			return;
		}
		
		UIPanel panel = GUIManager.Instance.GetCurrentInGameWindow();
		if(panel == null)
		{
			return;
		}
		
		Panel = panel.GetComponent<BuildingPanel>();
		if(Panel)
		{
			ParentBuilding = Panel.ParentBuilding;
		}
		
		// Offensive is the starting tab unless Gang was already selected, for example by
		// OnCanRequestConsumable running before Start.
		if(selectedCategory != PowerupCategory.Gang)
		{
			SelectCategory(PowerupCategory.Offensive);
		}
		
		// Deactivating and reactivating the child makes its components run OnDisable and OnEnable
		// again.
		GameObject board = transform.FindChild(bl.wn(-1075464267)).gameObject;
		if(board != null)
		{
			board.SetActive(false);
			board.SetActive(true);
		}

		if(Rudder)
		{
			Rudder.Init(Rudder.gameObject);
		}

	}
	
	public PowerupCategory currentCategory
	{
		get{ return selectedCategory; }
	}

	/// <summary>
	/// Each lookup searches this transform's children by name; the pot label text is set only here,
	/// once per building.
	/// </summary>
	private void SetupPanel()
	{
		Transform categorySelectionPlatform = transform.FindChild(bl.wn(-1075468542));
		if(categorySelectionPlatform != null)
		{
			categoryPlatformObject = categorySelectionPlatform.gameObject;
		}

		Transform powerupScrollingPlatform = transform.FindChild(bl.wn(-1075468417));
		if(powerupScrollingPlatform != null)
		{
			powerupPlatformObject = powerupScrollingPlatform.gameObject;
		}

		Transform mixingPotLabel = transform.FindChild(bl.wn(-1075466287));
		if(mixingPotLabel != null)
		{
			potLabel = mixingPotLabel.GetComponent<UILabel>();
			if(potLabel)
			{
				potLabel.text = Language.Get(bl.wn(-1075468255), bl.wn(-1075474334));
			}
		}

		Transform progressBarGroup = transform.FindChild(bl.wn(-1075468285));
		if(progressBarGroup != null)
		{
			progressGroup = progressBarGroup.gameObject;
		}
		Transform progressBarImage = transform.FindChild(bl.wn(-1075468180));
		if(progressBarImage != null)
		{
			progressFillSprite = progressBarImage.GetComponent<UISprite>();
		}
		Transform progressBarTimer = transform.FindChild(bl.wn(-1075468174));
		if(progressBarTimer != null)
		{
			timerLabel = progressBarTimer.GetComponent<UILabel>();
		}
		Transform progressBarAction = transform.FindChild(bl.wn(-1075468205));
		if(progressBarAction != null)
		{
			actionLabel = progressBarAction.GetComponent<UILabel>();
		}
		Transform progressBarLevel = transform.FindChild(bl.wn(-1075468111));
		if(progressBarLevel != null)
		{
			levelLabel = progressBarLevel.GetComponent<UILabel>();
		}
		Transform progressBarSkullLabel = transform.FindChild(bl.wn(-1075468143));
		if(progressBarSkullLabel != null)
		{
			skullCostLabel = progressBarSkullLabel.GetComponent<UILabel>();
		}
		Transform progressBarFiller = transform.FindChild(bl.wn(-1075468087));
		if(progressBarFiller != null)
		{
			fillerIconSprite = progressBarFiller.GetComponent<UISprite>();
		}
		Transform statusIcons = transform.FindChild(bl.wn(-1075467992));
		if(statusIcons != null)
		{
			statusIconsObject = statusIcons.gameObject;
		}

		if(progressGroup != null)
		{
			NGUITools.SetActive(progressGroup, false);
		}

		// Without both platforms no buttons are built and no click handlers are wired, because of
		// the early return.
		if(categoryPlatformObject == null || powerupPlatformObject == null)
		{
			Debug.LogError(bl.wn(-1075464206));
			return;
		}

		categoryGrid = categoryPlatformObject.GetComponentInChildren<UIGrid>();
		powerupGrid = powerupPlatformObject.GetComponentInChildren<UIGrid>();

		CreateCategoryButtons();

		// The progress routine runs only in the hub level type.
		if(!updateRoutineStarted)
		{
			if(GUIManager.Instance.GetCurrentLevelType() == LevelType.HUB)
			{
				StartCoroutine(UpdateProgressRoutine());
			}
		}

		if(RequestDonationButton)
		{
			// Removing a handler that was never added does nothing, so this pair is correct on the
			// first call as well.
			UIEventListener.Get(RequestDonationButton).onClick -= OnRequestDonationClicked;
			UIEventListener.Get(RequestDonationButton).onClick += OnRequestDonationClicked;
		}
		
		if(JoinGangButton)
		{
			UIEventListener.Get(JoinGangButton).onClick -= OnJoinGangClicked;
			UIEventListener.Get(JoinGangButton).onClick += OnJoinGangClicked;
		}
		
		if(CreateGangButton)
		{
			UIEventListener.Get(CreateGangButton).onClick -= OnCreateGangClicked;
			UIEventListener.Get(CreateGangButton).onClick += OnCreateGangClicked;
		}
		
		// Only ShowGangCategory shows this again, when the player has no tribe id.
		NGUITools.SetActive(NoGangObject, false);
	
	}

	/// <summary>
	/// The answer comes back asynchronously in OnCanRequestConsumable, which sends the request only
	/// when it is allowed.
	/// </summary>
	void OnRequestDonationClicked(GameObject go)
	{
		UnitManager.Instance.CanRequestConsumable(true, OnCanRequestConsumable);
	}
	
	/// <summary>
	/// Join and Create share one gate: at lighthouse level 1 or below a dialog is shown and nothing
	/// else happens. Otherwise the social hub panel is shown first, then SocialHubMenu.Instance is
	/// used.
	/// </summary>
	void OnJoinGangClicked(GameObject go)
	{
		if(BuildingManager.Instance.GetBuildingLevel(eBuildingType.LIGHTHOUSE) <= 1)
		{
			string title = Language.Get(bl.wn(-1075467982), bl.wn(-1075472992));
			string body = Language.Get(bl.wn(-1075468008), bl.wn(-1075472879));
			string agree = Language.Get(bl.wn(-1075467907), bl.wn(-1075467957));
			GUIManager.Instance.ShowOkDialog(title, body, agree, null, null, PanelContainer.ContainerID.DIALOG);
			return;
		}
		
		GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.SOCIAL_HUB, true);
		SocialHubMenu.Instance.SearchGang(go);
	}
	
	void OnCreateGangClicked(GameObject go)
	{
		if(BuildingManager.Instance.GetBuildingLevel(eBuildingType.LIGHTHOUSE) <= 1)
		{
			string title = Language.Get(bl.wn(-1075467982), bl.wn(-1075472992));
			string body = Language.Get(bl.wn(-1075468008), bl.wn(-1075472879));
			string agree = Language.Get(bl.wn(-1075467907), bl.wn(-1075467957));
			GUIManager.Instance.ShowOkDialog(title, body, agree, null, null, PanelContainer.ContainerID.DIALOG);
			return;
		}
		
		GUIManager.Instance.ShowInGamePanel(PanelContainer.ContainerID.SOCIAL_HUB, true);
		SocialHubMenu.Instance.OpenCreateGang();
	}

	/// <summary>
	/// Unity stops a component's coroutines when its object is deactivated, so re-enabling in the
	/// hub starts a new progress routine.
	/// </summary>
	void OnEnable()
	{
		if(GUIManager.Instance.GetCurrentLevelType() == LevelType.HUB)
		{
			StartCoroutine(UpdateProgressRoutine());
		}
	}

	/// <summary>
	/// Loops for the component's lifetime; each pass shows either the progress state or the idle
	/// state, then waits half a second.
	/// </summary>
	IEnumerator UpdateProgressRoutine()
	{
		updateRoutineStarted = true;
		while(true)
		{	
			// Progress is shown only when something is being brewed or upgraded, the level is the
			// hub, and the gang tab is not open; the gang tab takes precedence over progress.
			if((UnitManager.Instance.IsAnyConsumableBeingBrewed() || UnitManager.Instance.IsAnyConsumableBeingUpgraded())
				&& GUIManager.Instance.GetCurrentLevelType() == LevelType.HUB
				&& showingGang == false)
			{
				HideGangTop();
				// The sprites are set on every pass, so a brew giving way to an upgrade while the
				// bar stays shown switches to the upgrade look at once.
				if(progressGroup != null)
				{
					if(!progressGroup.activeSelf)
					{
						NGUITools.SetActive(progressGroup, true);
					}
					if(UnitManager.Instance.IsAnyConsumableBeingUpgraded())
					{
						if(fillerIconSprite != null)
						{
							NGUITools.SetActive(fillerIconSprite.cachedGameObject, true);
							fillerIconSprite.spriteName = UnitManager.Instance.GetConsumableSprite(UnitManager.Instance.GetCunsumableTypeToUpgrade());
						}
						if(progressFillSprite != null)
						{
							progressFillSprite.spriteName = bl.wn(-1075468487);
						}
						if(statusIconsObject != null)
						{
							NGUITools.SetActive(statusIconsObject, true);
						}
					}
					else
					{
						if(fillerIconSprite != null)
						{
							NGUITools.SetActive(fillerIconSprite.cachedGameObject, false);
						}
						if(progressFillSprite != null)
						{
							progressFillSprite.spriteName = bl.wn(-1075466290);
						}
						if(statusIconsObject != null)
						{
							NGUITools.SetActive(statusIconsObject, false);
						}
					}
				}
				// The pot label is hidden while progress is shown and comes back in the idle
				// branch.
				if(potLabel != null && potLabel.cachedGameObject.activeSelf)
				{
					NGUITools.SetActive(potLabel.cachedGameObject, false);
				}
				RefreshProgressBar();
			}
			else
			{
				if(progressGroup != null && progressGroup.activeSelf)
				{
					NGUITools.SetActive(progressGroup, false);
				}
				// The gang top and the request button refresh only on the gang tab, and the pot
				// label is shown only when the gang tab is not open.
				if(showingGang)
				{
					ShowGangTop();
					RefreshRequestButton();
				}
				else
				{
					HideGangTop();
				}
				if(potLabel != null)
				{
					NGUITools.SetActive(potLabel.cachedGameObject, !showingGang);
				}
			}
			yield return updateDelay;
		}
	}

	/// <summary>
	/// While the cooldown is positive, the label shows the remaining hours and minutes, otherwise a
	/// localized text; the colour is set later through the CanRequestConsumable callback.
	/// </summary>
	void RefreshRequestButton()
	{
		if(!RequestDonationButton)
		{
			return;
		}

		System.TimeSpan timeUntilNextRequest = UnitManager.Instance.GetTimeUntilNextRequest();

		if(RequestButtonLabel)
		{
			if(timeUntilNextRequest > System.TimeSpan.Zero)
			{
				RequestButtonLabel.text = ToolKit.GetTimeAsStringHoursMinutesOnly(timeUntilNextRequest);
			}
			else
			{
				RequestButtonLabel.text = Language.Get(bl.wn(-1075467937), bl.wn(-1075472992));
			}
		}

		if(RequestButtonSprite)
		{
			UnitManager.Instance.CanRequestConsumable(false, SetRequestButtonEnabled);
		}
		
	}

	/// <summary>
	/// Does nothing unless all six progress references exist; timer starts at MinValue, but both
	/// branches that continue assign it.
	/// </summary>
	void RefreshProgressBar()
	{
		if(progressGroup == null || progressFillSprite == null || timerLabel == null || actionLabel == null || levelLabel == null || skullCostLabel == null)
		{
			return;
		}
		
		UnitManager unit_manager = UnitManager.Instance;
		System.TimeSpan timer = System.TimeSpan.MinValue;
		
		float progress = 0f;
		
		// An upgrade is checked before a brew here, as in InstaFinishClicked.
		if(unit_manager.IsAnyConsumableBeingUpgraded())
		{
			timer = unit_manager.GetConsumableUpgradeTimeLeft();
			// The consumable being upgraded shows its next level.
			int new_level = unit_manager.GetConsumableLevel(unit_manager.GetCunsumableTypeToUpgrade()) + 1;
			
			actionLabel.text = Language.Get(bl.wn(-1075468393), bl.wn(-1075472992));
			NGUITools.SetActive(levelLabel.gameObject, true);
			// The text joins the localized name of the consumable type, a separator, and a
			// localized template whose placeholder is replaced by the next level: a consumable at
			// level 2 shows 3.
			levelLabel.text = Language.Get(unit_manager.GetCunsumableTypeToUpgrade().ToString().ToUpper(), bl.wn(-1075472992)) + bl.wn(-1075468299) + Language.Get(bl.wn(-1075472007), bl.wn(-1075472992)).Replace(bl.wn(-1075472929), new_level.ToString());
			
			float timeToUpgrade = unit_manager.GetUpgradeTimeInMinsToNextLevel(unit_manager.GetCunsumableTypeToUpgrade());
			float newTimeLeft = (float)timer.TotalMinutes;
			
			float result = 1f;
			// With 60 minutes total and 15 left, fill is 1 - 15/60 = 0.75; negative time left
			// counts as 0 and fills the bar, and a total of 0 leaves it full.
			if(timeToUpgrade > 0)
			{
				result = Mathf.Clamp01(1f - Mathf.Max(newTimeLeft,0) / timeToUpgrade);
			}
			
			progressFillSprite.fillAmount = result;
			
		}
		else if(unit_manager.IsAnyConsumableBeingBrewed())
		{
			timer = unit_manager.GetBrewQueueTimeLeft();
			
			NGUITools.SetActive(levelLabel.gameObject, false);
			actionLabel.text = Language.Get(bl.wn(-1075467865), bl.wn(-1075472992));
			
			float totalBrewTimeSec = unit_manager.TotalBrewInSeconds;
			float newTimeLeft = (float)timer.TotalSeconds;
			
			float result = 1f;
			// With 200 seconds of brewing in total and 50 left, fill is 1 - 50/200 = 0.75, clamped
			// to the range 0 to 1.
			if(totalBrewTimeSec > 0)
			{
				result = Mathf.Clamp01(1f - Mathf.Max(newTimeLeft,0) / totalBrewTimeSec);
			}
			
			progressFillSprite.fillAmount = result;
			
		}
		else
		{
			return;
		}
		
		timerLabel.text = ToolKit.GetTimeAsString(timer);
		
		// The minutes left are converted to a skull price; a price below 1 shows localized text
		// instead of a number.
		double min = timer.TotalMinutes;
		int cost = QuabefenAppParameters.AmountToSkulls(min, QuabefenAppParameters.ResourceToSkullsType.TIME, false);
		
		if(cost < 1)
		{
			skullCostLabel.text = Language.Get(bl.wn(-1075463824), bl.wn(-1075472992));
		}
		else
		{
			skullCostLabel.text = cost.ToString();
		}
		
	}

	/// <summary>
	/// The sound plays even when nothing is running; an upgrade is finished in preference to a
	/// brew.
	/// </summary>
	public void InstaFinishClicked()
	{
		AudioManager.sharedInstance.PlaySound(bl.wn(-1075470226), SoundInterruptType.DontInterrupt, false);
		
		if(UnitManager.Instance.IsAnyConsumableBeingUpgraded())
		{
			UnitManager.Instance.InstantFinishConsumableUpgrades();
		}
		else if(UnitManager.Instance.IsAnyConsumableBeingBrewed())
		{
			UnitManager.Instance.InstantFinishConsumableBrews();
		}
	}

	/// <summary>
	/// Only an active upgrade opens the dialog; the refund is half the upgrade cost rounded down,
	/// so a cost of 75 shows 37.
	/// </summary>
	public void CancelUpgradeClicked()
	{
		if(UnitManager.Instance.IsAnyConsumableBeingUpgraded())
		{
			PowerUpStat curStat = UnitManager.Instance.GetConsumableStatsForNextLevel(UnitManager.Instance.GetCunsumableTypeToUpgrade());
			if(curStat != null)
			{
				int refund = Mathf.FloorToInt(curStat.upgradeCost * 0.5f);
				// GetMaxRumCapacity() minus GetTotalRum(), the room left below capacity.
				int currentDoubsons = GameManager.Instance.GetMaxRumCapacity() - GameManager.Instance.GetTotalRum();
				
				string _body = Language.Get(bl.wn(-1075470223), bl.wn(-1075472992)).Replace(bl.wn(-1075472929), refund.ToString());
				
				// When the refund is larger than GetMaxRumCapacity() - GetTotalRum(), an extra line is added to the
				// dialog text; the refund itself is not changed.
				if(refund > currentDoubsons)
				{
					_body += bl.wn(-1075470163) + Language.Get(bl.wn(-1075470172), bl.wn(-1075472992));
				}
				
				GUIManager.Instance.ShowOkDialog(Language.Get(bl.wn(-1075470200), bl.wn(-1075472992)), 
				                              _body,
				                              Language.Get(bl.wn(-1075470098), bl.wn(-1075472992)),
					new System.Action<OkDialog>(OnCancelUpgradeConfirmed),null,PanelContainer.ContainerID.DIALOG);
			}
		}
	}

	/// <summary>
	/// The OK button of the cancel dialog leads here; the refund shown in the dialog is not passed
	/// on.
	/// </summary>
	void OnCancelUpgradeConfirmed(OkDialog box)
	{
		UnitManager.Instance.CancelConsumableUpgrades();
	}

	/// <summary>
	/// One button is built for each PowerupCategory value, parented to the category platform at
	/// local origin and unit scale, and the grid is laid out afterwards.
	/// </summary>
	void CreateCategoryButtons()
	{
		Object prefab = Resources.Load(bl.wn(-1075467893));
		
		// Buttons from an earlier SetupPanel are removed before the dictionary is cleared, so
		// only one set stays under the platform.
		foreach(CategoryButton oldButton in categoryButtons.Values)
		{
			if(oldButton.button != null)
			{
				// DestroyImmediate removes the buttons at once, whereas Destroy would leave them
				// as children until the frame ends, when the grid repositions.
				Object.DestroyImmediate(oldButton.button);
			}
		}
		categoryButtons.Clear();
		
		foreach(PowerupCategory cat in System.Enum.GetValues(typeof(PowerupCategory)) )
		{
			GameObject categoryButton = Instantiate(prefab, categoryPlatformObject.transform.position, Quaternion.identity) as GameObject;
			categoryButton.transform.parent = categoryPlatformObject.transform;
			categoryButton.transform.localPosition = Vector3.zero;
			categoryButton.transform.localScale = Vector3.one;
			
			UILabel buttonLabel = categoryButton.GetComponentInChildren<UILabel>();
			if(buttonLabel != null)
			{
				if(cat != PowerupCategory.Gang)
				{
					// Non-gang labels use a key made of a fixed prefix and the upper-case category
					// name, and the localized result is uppercased; Gang uses a single fixed key.
					buttonLabel.text = Language.Get(bl.wn(-1075467777) + ((PowerupCategory)cat).ToString().ToUpper(),bl.wn(-1075472992)).ToUpper();
				}
				else
				{
					buttonLabel.text = Language.Get(bl.wn(-1075467840),bl.wn(-1075472992));
				}
			}
			
			CategoryButton entry;
			entry.button = categoryButton;
			entry.selectionButton = categoryButton.GetComponent<ConsumableSelectionButton>();
			
			if(entry.selectionButton != null)
			{
				if(entry.selectionButton.DefaultImage)
				{
					string spriteName = bl.wn(-1075467743);
					// Offensive gets its own background and icon sprites; every other category
					// shares the default ones.
					if(cat == PowerupCategory.Offensive)
					{
						spriteName = bl.wn(-1075467761);
					}
					entry.selectionButton.DefaultImage.spriteName = spriteName;
					entry.selectionButton.DefaultImage.MakePixelPerfect();
				}
				if(entry.selectionButton.DefaultIcon)
				{
					string spriteName = bl.wn(-1075477232);
					if(cat == PowerupCategory.Offensive)
					{
						spriteName = bl.wn(-1075464985);
					}
					entry.selectionButton.DefaultIcon.spriteName = spriteName;
				}
				entry.selectionButton.ParentPanel = this;
				entry.selectionButton.category = cat;


				NGUITools.SetActive(entry.selectionButton.DefaultTab, false);
				NGUITools.SetActive(entry.selectionButton.GangConsumableTab, false);
				
				// Offensive and Defensive show the default tab and Gang shows the gang tab; any
				// other value keeps both tabs hidden.
				switch(cat)
				{
				case PowerupCategory.Offensive:
				case PowerupCategory.Defensive: NGUITools.SetActive(entry.selectionButton.DefaultTab, true); break;
				case PowerupCategory.Gang: NGUITools.SetActive(entry.selectionButton.GangConsumableTab, true); break;
				default: break;
				}
			}
			
			entry.category = cat;
			// Assigning through the indexer replaces any earlier entry for the same category.
			categoryButtons[cat] = entry;
		}
		
		if(categoryGrid != null)
		{
			categoryGrid.Reposition();
			
			UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(categoryGrid.gameObject);
			if(panel)
			{
				panel.ResetPosition();
			}
		}
	}
	
	/// <summary>
	/// Hides the rudder and stores the category before the lookup, so Start sees a Gang selection
	/// even before buttons exist. Then it marks the matching button, destroys old entries and fills
	/// the grid.
	/// </summary>
	public void SelectCategory(PowerupCategory cat)
	{
		if(Rudder)
		{
			Rudder.SetActive(false);
		}

		selectedCategory = cat;

		CategoryButton selected;
		if(!categoryButtons.TryGetValue(cat, out selected) )
		{
			return;
		}

		foreach(CategoryButton button in categoryButtons.Values)
		{
			if(button.selectionButton != null)
			{
				button.selectionButton.Selected = button.category == cat;
			}
		}
		
		// DestroyImmediate empties the grid before new entries are added and repositioned in the
		// same frame.
		for(int i = 0; i < spawnedEntries.Count; i++)
		{
			Object.DestroyImmediate(spawnedEntries[i]);
		}
		spawnedEntries.Clear();

		if(cat == PowerupCategory.Gang)
		{
			// GangConsumableIndicatorHandler.Instance may be null; when set, DestroyCallback() is called on it before the gang tab opens.
			if(GangConsumableIndicatorHandler.Instance)
			{
				GangConsumableIndicatorHandler.Instance.DestroyCallback();
			}
			ShowGangCategory();
			return;
		}

		NGUITools.SetActive(NoGangObject, false);
		
		showingGang = false;

		Object prefab = Resources.Load(bl.wn(-1075467755));
		// Gives the entries increasing name suffixes: 0, 1, 2 and so on.
		int offset = 0;
		
		foreach(PowerupType type in UnitManager.Instance.GetConsumablesInCategoryInPriorityOrder(cat))
		{
			GameObject entry = Instantiate(prefab, powerupPlatformObject.transform.position, Quaternion.identity) as GameObject;
			entry.name = bl.wn(-1075465911) + offset++;
			entry.transform.parent = powerupPlatformObject.transform;
			entry.transform.localPosition = Vector3.zero;
			entry.transform.localScale = Vector3.one;
			
			BuyPowerupPanel buyPanel = entry.GetComponent<BuyPowerupPanel>();
			if(buyPanel)
			{
				buyPanel.powerupType = type;
				buyPanel.Init();
				buyPanel.Refresh();
			}
			
			spawnedEntries.Add(entry);
		}
		
		if(powerupGrid != null)
		{
			// The same grid holds buy entries at 550 and gang slots at 320, so the height is set
			// each time it is filled.
			powerupGrid.cellHeight = 550f;
			powerupGrid.Reposition();
			StartCoroutine(ResetPowerupScrollRoutine());
		}
	}

	/// <summary>
	/// Waits two frames after the grid reposition before resetting the draggable panel, then
	/// enables its SpringPanel if there is one.
	/// </summary>
	IEnumerator ResetPowerupScrollRoutine()
	{
		if(powerupGrid != null)
		{
			UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(powerupGrid.gameObject);
			if(panel)
			{
				yield return null;
				yield return null;
				panel.ResetPosition();
				SpringPanel spring = panel.GetComponent<SpringPanel>();
				if(spring)
				{
					spring.enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Returns before setting showingGang when NoGangObject is unset, so the coroutine keeps its
	/// non-gang state.
	/// </summary>
	void ShowGangCategory()
	{
		if(NoGangObject == null)
		{
			return;
		}
		
		showingGang = true;
		
		// An empty tribe id shows the no-gang view and hides the request button; any other id
		// shows the button and fills the slots.
		if(string.IsNullOrEmpty(GameManager.Instance.GetTribeId()))
		{
			NGUITools.SetActive(NoGangObject, true);
			NGUITools.SetActive(RequestDonationButton, false);
		}
		else
		{
			NGUITools.SetActive(RequestDonationButton, true);
			NGUITools.SetActive(NoGangObject, false);
			PopulateGangConsumables();
		}
	}
	
	void PopulateGangConsumables()
	{
		// Unity's overloaded equality makes this true once the component has been destroyed.
		if(this == null)
		{
			return;
		}
		
		if(selectedCategory != PowerupCategory.Gang)
		{
			return;
		}
		
		Object prefab = Resources.Load(bl.wn(-1075467659));
		
		// j counts the items placed, and empty slots pad the total to three: amounts of 1 and 0
		// give one item and two empty slots, while four items give no empty slot.
		int j = 0;
		foreach(PowerupType type in UnitManager.Instance.GetGangConsumableTypes())
		{
			int amount = UnitManager.Instance.GetConsumableAmount(type);
			j += amount;
			for(int i = 0; i < amount; i++)
			{
				GangConsumablePanel panel = CreateGangConsumableEntry(prefab);
				panel.ShowItem(type);
			}
		}
		
		for(int i = j; i < 3; i++)
		{
			GangConsumablePanel panel = CreateGangConsumableEntry(prefab);
			panel.ShowEmpty();
		}
		
		if(powerupGrid != null)
		{
			powerupGrid.cellHeight = 320f;
			powerupGrid.Reposition();
			
			UIDraggablePanel panel = NGUITools.FindInParents<UIDraggablePanel>(powerupGrid.gameObject);
			if(panel)
			{
				panel.ResetPosition();
			}
		}
	}

	/// <summary>
	/// The entry is recorded in spawnedEntries so the next SelectCategory destroys it; the returned
	/// component is null if the prefab lacks it.
	/// </summary>
	GangConsumablePanel CreateGangConsumableEntry(Object prefab)
	{
		GameObject entry = Instantiate(prefab, powerupPlatformObject.transform.position, Quaternion.identity) as GameObject;
		entry.name = bl.wn(-1075467694);
		entry.transform.parent = powerupPlatformObject.transform;
		entry.transform.localPosition = Vector3.zero;
		entry.transform.localScale = Vector3.one;
		
		spawnedEntries.Add(entry);
		
		return entry.GetComponent<GangConsumablePanel>();
	}

	void ShowGangTop()
	{
		if(GangTopObject == null)
		{
			return;
		}
		
		NGUITools.SetActive(GangTopObject, true);
	}
	
	void HideGangTop()
	{
		if(GangTopObject == null)
		{
			return;
		}
		
		NGUITools.SetActive(GangTopObject, false);
	}

	void OnCanRequestConsumable(bool canRequest)
	{
		if(!canRequest)
		{
			return;
		}
		
		// Builds a JSON object holding the tribe id, which is sent below as a single hashtable
		// field.
		JSONObject joGang = new JSONObject(JSONObject.Type.OBJECT);
		joGang.AddField(bl.wn(-1075467592), GameManager.Instance.GetTribeId());
		// SetLastConsumableRequest() is called with GetServerTime() before the event and the request are sent.
		GameManager.Instance.SetLastConsumableRequest(NetworkManager.GetServerTime());
		
		// Create Gang Consumable Request Pirate Event
		PirateEventCreator.GangConsumableRequest();
		
		// The request's first argument joins a fixed string with the player id, and Print(false)
		// serialises the gang object into the body.
		NetworkManager.Instance.Send_Request(new bi(bl.wn(-1075467636) + GameManager.Instance.GetPlayerId(), new Hashtable{ {bl.wn(-1075474340), joGang.Print(false)} }, null, false));
		
		// Selecting Gang again destroys and rebuilds the gang slots.
		SelectCategory(PowerupCategory.Gang);
	}

	/// <summary>
	/// The sprite and the label turn white when a request is allowed and gray when it is not.
	/// </summary>
	void SetRequestButtonEnabled(bool canRequest)
	{
		if(canRequest)
		{
			if(RequestButtonSprite)
			{
				RequestButtonSprite.color = Color.white;
			}
			if(RequestButtonLabel)
			{
				RequestButtonLabel.color = Color.white;
			}
		}
		else
		{
			if(RequestButtonSprite)
			{
				RequestButtonSprite.color = Color.gray;
			}
			if(RequestButtonLabel)
			{
				RequestButtonLabel.color = Color.gray;
			}
		}

	}
	
}

/*
 * Drives one row of a quest list, either as a task row or as a section header row, depending on
 * which Init overload is used. A task row shows an icon chosen by its instigator, a styled action
 * button, and an optional progress bar. The bar can be static, can follow a daily mission, or can
 * count down to a deadline. Mission and deadline tracking run as coroutines that update the bar
 * every frame. When tracking finishes, they ask the current in-game window's ShowMeHowMenu to Load
 * again. Every Init and SetProgress call first stops running coroutines, so at most one tracker
 * drives the bar at a time.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShowMeHowItem : MonoBehaviour
{
	public UILabel tabHeaderLabel;
	public GameObject itemObject;
	public UILabel taskLabel;
	public UISprite icon;
    public GameObject swordsIcon;
    public UISprite sword1;
    public UISprite sword2;
	public UILabel indicator;
	public GameObject progressbar;
    public UISprite progressbarFill;
    public UISprite progressbarEmpty;
	public UILabel progressbarLabel;
	public ShowMeHowButton button;
	public UILabel buttonLabel;
    public UISprite buttonSprite;
    public GameObject skullDisplay;
    public UILabel skullLabel;
	public UIAtlas miscAtlas;
	public UIAtlas guiAtlas;
	public Animator iconAnimator;
    public Animator swordsAnimator;
    /// <summary>
    /// Set only by the task-row Init; this class never reads it.
    /// </summary>
    public ShowMeHowManager.ShowMeHow _showMeHowType;
    private ShowMeHowInstigator _instigator;
    private ShowMeHowType _buttonType;
    /// <summary>
    /// Backing store for _objectRef; this class only stores and returns it.
    /// </summary>
    private GameObject _hostObject;

    /// <summary>
    /// This is the full bar width, taken from the empty sprite; fills are a fraction of it. For
    /// example, if the empty sprite is 400 wide, a ratio of 0.25 gives a fill width of 100.
    /// </summary>
    public int BarWidth
    {
        get
        {
            return progressbarEmpty.width;
        }
    }

    public GameObject _objectRef
    {
        get
        {
            return this._hostObject;
        }
        set
        {
            this._hostObject = value;
        }
    }

	/// <summary>
	/// The setter first turns off both animators, the swords group and the icon. It then re-enables
	/// only the display that matches the new instigator and sets its sprite and indicator text.
	/// </summary>
	public ShowMeHowInstigator Instigator
	{
    	get
		{
			return this._instigator;
		}
		set
		{
			// Assigning the value the row already has does nothing, so animators started by
			// checkIconAnim keep running.
			if (this._instigator != value)
			{
				this._instigator = value;
				
                iconAnimator.enabled = false;
                swordsAnimator.enabled = false;
                
                NGUITools.SetActive(this.swordsIcon, false);

                if (icon)
                    NGUITools.SetActive(this.icon.gameObject, false);
				
				switch (value)
				{
					case ShowMeHowInstigator.DAILY_MISSIONS:
                        if (icon)
                            NGUITools.SetActive(this.icon.gameObject, true);
						setIcon(guiAtlas, "daily_mission_icon_up");
						SetIndicator(string.Empty);
						break;
					case ShowMeHowInstigator.CARPENTER:
                        if (icon)
                            NGUITools.SetActive(this.icon.gameObject, true);
						setIcon(miscAtlas, "icon_carpenter_persona");
						SetIndicator(string.Empty);
						break;
                    // The three combat instigators show the swords group instead of the icon. The
                    // icon sprite is still assigned even though it stays hidden.
                    case ShowMeHowInstigator.BARRACKS:
                    case ShowMeHowInstigator.SHOOTING_RANGE:
                    case ShowMeHowInstigator.OUTPOST:
                        NGUITools.SetActive(this.swordsIcon, true);
                        setIcon(guiAtlas, "but_combat_persona_disabled");
                        SetIndicator(string.Empty);
                        break;
					case ShowMeHowInstigator.MAD_ALCHEMIST:
                        if (icon)
                            NGUITools.SetActive(this.icon.gameObject, true);
						setIcon(guiAtlas, "icon_alchemist_persona");
						SetIndicator(string.Empty);
						break;
					case ShowMeHowInstigator.BLACKSMITH:
                        if (icon)
                            NGUITools.SetActive(this.icon.gameObject, true);
						setIcon(miscAtlas, "icon_blacksmith_persona");
						SetIndicator(string.Empty);
						break;
					case ShowMeHowInstigator.NEW_CARPENTER:
                        if (icon)
                            NGUITools.SetActive(this.icon.gameObject, true);
						setIcon(miscAtlas, "icon_carpenter_persona");
						// Only NEW_CARPENTER sets indicator text; every other case clears it.
						SetIndicator("NEW!");
						break;
					case ShowMeHowInstigator.LEADER:
                        if (icon)
                            NGUITools.SetActive(this.icon.gameObject, true);
						setIcon(guiAtlas, "icon_village_leadership");
						SetIndicator(string.Empty);
						break;
					case ShowMeHowInstigator.COIN_SMITH:
                        if (icon)
                            NGUITools.SetActive(this.icon.gameObject, true);
						setIcon(guiAtlas, "but_currency_coins");
						SetIndicator(string.Empty);
						break;
					// Any instigator not listed above falls back to the daily mission icon.
					default:
                        if (icon)
                            NGUITools.SetActive(this.icon.gameObject, true);
						setIcon(guiAtlas, "daily_mission_icon_up");
						SetIndicator(string.Empty);
						break;
				}
			}
		}
	}

	public ShowMeHowType ButtonType
    {
        get
        {
            return this._buttonType;
        }
        set
        {
            // Like Instigator, the button is restyled only when the value actually changes.
            if (this._buttonType != value)
            {
                this._buttonType = value;
                switch (value)
                {
                    case ShowMeHowType.SHOW:
                        buttonSprite.spriteName = "obj_button_primary";
                        buttonLabel.text = Language.Get("showmehow_button_show_me_btn", "Quests").ToUpper();
                        buttonLabel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                        buttonLabel.fontSize = 60;
                        skullDisplay.SetActive(false);
                        break;
                    case ShowMeHowType.COLLECT:
                        buttonSprite.spriteName = "obj_button_green";
                        buttonLabel.text = Language.Get("showmehow_button_collect_btn", "Quests").ToUpper();
                        buttonLabel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                        buttonLabel.fontSize = 60;
                        skullDisplay.SetActive(false);
                        break;
                    case ShowMeHowType.SUGGEST:
                        buttonSprite.spriteName = "obj_button_skull";
                        buttonLabel.text = Language.Get("showmehow_button_suggest_btn", "Quests").ToUpper();
                        buttonLabel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                        buttonLabel.fontSize = 60;
                        skullDisplay.SetActive(false);
                        break;
                    // Both the finish and buy variants raise the label by 30, shrink it from 60 to
                    // 50, and turn on the skull cost display. SHOW, COLLECT and SUGGEST centre the
                    // label and hide that display.
                    case ShowMeHowType.FINISH_NOW:
                        buttonSprite.spriteName = "obj_button_green";
                        buttonLabel.text = Language.Get("showmehow_button_finish_btn", "Quests").ToUpper();
                        buttonLabel.transform.localPosition = new Vector3(0.0f, 30.0f, 0.0f);
                        buttonLabel.fontSize = 50;
                        skullDisplay.SetActive(true);
                        break;
                    case ShowMeHowType.BUY_NOW:
                        buttonSprite.spriteName = "obj_button_primary";
                        buttonLabel.text = Language.Get("showmehow_button_buy_btn", "Quests").ToUpper();
                        buttonLabel.transform.localPosition = new Vector3(0.0f, 30.0f, 0.0f);
                        buttonLabel.fontSize = 50;
                        skullDisplay.SetActive(true);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The getter reports the progress bar object's own active flag. Turning the bar on moves the
    /// task label up by 30 and shrinks its font to 50.
    /// </summary>
    public bool IsProgressBarEnabled
    {
        get
        {
            return this.progressbar.activeSelf;
        }
        set
        {
            this.progressbar.SetActive(value);
            if(value)
            {
                if (taskLabel)
                {
                    taskLabel.transform.localPosition = new Vector3(-500.0f, 30.0f, 0.0f);
                    taskLabel.fontSize = 50;
                }
            }
            else
            {
                // Turning the bar off stops both animators. It also returns the icon and both
                // swords to fixed local positions, rotations and unit scale, so no animated pose
                // is left behind.
                if (iconAnimator)
                {
                    iconAnimator.enabled = false;
                }
                if (swordsAnimator)
                {
                    swordsAnimator.enabled = false;
                }
                if (icon)
                {
                    icon.transform.localPosition = new Vector3(0.0f, -65.0f, 0.0f);
                    icon.transform.localEulerAngles = Vector3.zero;
                    icon.transform.localScale = Vector3.one;
                }
                if (sword1)
                {
                    sword1.transform.localPosition = new Vector3(59.0f, -65.0f, 0.0f);
                    sword1.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 42.0f);
                    sword1.transform.localScale = Vector3.one;
                }
                if (sword2)
                {
                    sword2.transform.localPosition = new Vector3(-53.0f, -65.0f, 0.0f);
                    sword2.transform.localEulerAngles = new Vector3(0.0f, 180.0f, 42.0f);
                    sword2.transform.localScale = Vector3.one;
                }
                if (taskLabel)
                {
                    taskLabel.transform.localPosition = new Vector3(-500.0f, 0.0f, 0.0f);
                    taskLabel.fontSize = 60;
                }
            }
        }
    }
	
	void OnDestroy()
	{
		this.StopAllCoroutines();
	}
    
	/// <summary>
	/// Sets up a task row. Clearing the progress bar comes before the instigator is set, so the
	/// icon starts from its rest pose with animators off.
	/// </summary>
	public void Init(string header, ShowMeHowInstigator inst, ShowMeHowType btnType, ShowMeHowManager.ShowMeHow showType)
	{
        this.StopAllCoroutines();
        NGUITools.SetActive(this.itemObject, true);
        if (tabHeaderLabel) NGUITools.SetActive(tabHeaderLabel.gameObject, false);
        IsProgressBarEnabled = false;

		SetTaskHeader(header);
		ButtonType = btnType;
		Instigator = inst;

        _showMeHowType = showType;
	}

    /// <summary>
    /// Sets up a header row with the item content hidden. A small header is 100 high and pinned
    /// top-left; otherwise it is 250 high with a left pivot.
    /// </summary>
    public void Init(ShowMeHowHeader header, bool smallness)
    {
        this.StopAllCoroutines();
        NGUITools.SetActive(this.itemObject, false);

        if (tabHeaderLabel)
        {
            if (smallness)
            {
                tabHeaderLabel.height = 100;
                tabHeaderLabel.pivot = UIWidget.Pivot.TopLeft;
            }
            else
            {
                tabHeaderLabel.height = 250;
                tabHeaderLabel.pivot = UIWidget.Pivot.Left;
            }

            NGUITools.SetActive(tabHeaderLabel.gameObject, true);
            // NONE hides the label that was just shown. Header values not listed here leave it
            // visible with whatever text it already had.
            switch (header)
            {
                case ShowMeHowHeader.NONE:
                    NGUITools.SetActive(tabHeaderLabel.gameObject, false);
                    break;
                case ShowMeHowHeader.STRONGHOLD:
                    tabHeaderLabel.text = Language.Get("showmehow_label_growthvisit_bs", "Quests");
                    break;
                case ShowMeHowHeader.MISSIONS:
                    tabHeaderLabel.text = Language.Get("showmehow_label_daily_bs", "Quests");
                    break;
            }
        }
    }

	public void SetTaskHeader(string header)
	{
		if (taskLabel)
        {
			taskLabel.text = header;
		}
	}
	
	public void SetIndicator(string ind)
	{
        if (indicator)
        {
            indicator.text = ind;
        }
	}

	private void setIcon(UIAtlas iAtlas, string sprName)
	{
		if (icon)
        {
			icon.atlas = iAtlas;
			icon.spriteName = sprName;
		}
	}

    /// <summary>
    /// Starts the mission tracker and, through checkIconAnim, the instigator's animation. The
    /// coroutine resumes each frame until the mission reports completion.
    /// </summary>
    public void SetProgress(BaseDailyMission mission)
	{
        this.StopAllCoroutines();
        checkIconAnim();
		IsProgressBarEnabled = true;
        StartCoroutine(trackDailyMissionProgress(mission));
	}
	
	/// <summary>
	/// Shows a fixed value with no animation. The fill is truncated to an int; for example, 0.5 of
	/// a 300-wide bar gives 150. The default of 1.0 fills the whole bar.
	/// </summary>
	public void SetProgress(string prog, float filledPercentage = 1.0f)
	{
		this.StopAllCoroutines();
		IsProgressBarEnabled = true;
        progressbarFill.width = (int)(filledPercentage * BarWidth);
		progressbarLabel.text = prog;
    }

	/// <summary>
	/// StartCoroutine runs trackTimer up to its first yield right away, so the bar's width and
	/// label are set before the bar is made visible.
	/// </summary>
	public void SetProgress(DateTime currentTime, DateTime deadline, bool trackSkulls)
	{
        this.StopAllCoroutines();
        checkIconAnim();
		StartCoroutine(trackTimer(currentTime, deadline, trackSkulls));
		IsProgressBarEnabled = true;
	}

    /// <summary>
    /// Picks an animation from the instigator. Carpenter, alchemist and blacksmith set
    /// temp_decoration to 0, 1 and 2, and coin smith reuses 2. Barracks and shooting range run the
    /// swords animator. Outpost and other instigators stay still.
    /// </summary>
    private void checkIconAnim()
    {
        switch (Instigator)
        {
            case ShowMeHowInstigator.CARPENTER:
                if (iconAnimator)
                {
                    iconAnimator.enabled = true;
                    iconAnimator.SetInteger("temp_decoration", 0);
                }
                break;
            case ShowMeHowInstigator.BARRACKS:
                if (swordsAnimator)
                {
                    swordsAnimator.enabled = true;
                }
                break;
            case ShowMeHowInstigator.SHOOTING_RANGE:
                if (swordsAnimator)
                {
                    swordsAnimator.enabled = true;
                }
                break;
            case ShowMeHowInstigator.MAD_ALCHEMIST:
                if (iconAnimator)
                {
                    iconAnimator.enabled = true;
                    iconAnimator.SetInteger("temp_decoration", 1);
                }
                break;
            case ShowMeHowInstigator.BLACKSMITH:
                if (iconAnimator)
                {
                    iconAnimator.enabled = true;
                    iconAnimator.SetInteger("temp_decoration", 2);
                }
                break;
            case ShowMeHowInstigator.COIN_SMITH:
                if (iconAnimator)
                {
                    iconAnimator.enabled = true;
                    iconAnimator.SetInteger("temp_decoration", 2);
                }
                break;
        }
    }

    /// <summary>
    /// The total span comes from the currentTime argument, but the time left is measured against
    /// server time on every frame. For example, with currentTime 10:00, deadline 10:10 and server
    /// time 10:04, 6 minutes are left and 4 have passed, so the fill is 0.4 of BarWidth. If the
    /// deadline has already passed, the loop is skipped and the menu reloads at once.
    /// </summary>
    IEnumerator trackTimer(DateTime currentTime, DateTime deadline, bool trackSkulls)
    {
        // store the total amount of time
        TimeSpan TotalTime = deadline - currentTime;
        TimeSpan TimeLeft, TimePassed;

        while (deadline > NetworkManager.GetServerTime())
        {
            TimeLeft = deadline - NetworkManager.GetServerTime();
            TimePassed = TotalTime - TimeLeft;

            // Only the ratio matters here, so measuring both spans in days gives the same fraction
            // as any other unit.
            progressbarFill.width = (int)((TimePassed.TotalDays / TotalTime.TotalDays) * BarWidth);
            progressbarLabel.text = ToolKit.GetTimeAsString(TimeLeft);

            // The skull cost is recomputed every frame from the minutes remaining, so it drops as
            // the deadline approaches.
            SetSkullCost(QuabefenAppParameters.AmountToSkulls(TimeLeft.TotalMinutes, QuabefenAppParameters.ResourceToSkullsType.TIME, trackSkulls));
            yield return null;
        }

        // Reached once server time catches up with the deadline.
        reloadMenu();
    }

    IEnumerator trackDailyMissionProgress(BaseDailyMission mission)
    {
        while (!mission.DailyMissionCompleted)
        {
            progressbarFill.width = (int)((mission.Progress / mission.Rarity._requirement) * BarWidth);
            // The label shows raw counts, such as 3/10.
            progressbarLabel.text = mission.Progress + "/" + mission.Rarity._requirement;
            yield return null;
        }

        // Reached once the mission reports completion, which could be on the first check.
        reloadMenu();
    }

    public void SetSkullCost(int cost)
    {
        if (skullLabel)
        {
            // Any cost below 1 shows a localized label instead of a number.
            if (cost < 1)
            {
                skullLabel.text = Language.Get("showmehow_skull_quests_lb", "Quests");
            }
            else
            {
                skullLabel.text = cost.ToString();
            }
        }
    }

    /// <summary>
    /// Reloads the list only when the current in-game window has a ShowMeHowMenu; otherwise it does
    /// nothing.
    /// </summary>
    private void reloadMenu()
    {
        UIPanel window = GUIManager.Instance.GetCurrentInGameWindow();
        if (window)
        {
            ShowMeHowMenu showmehow = window.GetComponent<ShowMeHowMenu>();
            if (showmehow)
            {
                showmehow.Load();
            }
        }
    }
}

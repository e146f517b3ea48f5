/*
 * Drives the battle HUD's Animator. Each trigger method enables the Animator, plays a named state
 * and starts Animate, which disables the Animator again once it rests in either idle state. A busy
 * flag keeps only one Animate running, so repeated triggers share one watcher. Start hides the
 * raid badge in EVIL_PIRATE_CAMP levels and looks up an optional second Animator on a child, which
 * the unit popup click plays without a watcher. The show and hide clicks also switch whether the
 * child SquadBuilder may spawn.
 */
using UnityEngine;
using System.Collections;

public class BattleHudAnimation : MonoBehaviour {
	
	Animator selfAnim;
	Animator animDos;
	bool busy;
	bool disableRaidShader;
	
	public string IdleAnim = "hud_idle";
	public string IdleAnim2 = "hud_raid_idle";
	/// <summary>
	/// Animator state played when the raid's time runs low (empty: none).
	/// </summary>
	public string TimeWarningAnim = string.Empty;

	// Use this for initialization
	void Start () {
		if(GameManager.Instance.CurrentLevel.LevelType == LevelType.EVIL_PIRATE_CAMP)
		{
			// If the badge child is missing, FindChild returns null and .gameObject throws.
			GameObject badge = transform.FindChild("bubble_bright_raid").gameObject;
			NGUITools.SetActive(badge, false);
		}
		// Reuses an existing Animator or adds one, so selfAnim is set from here on.
		selfAnim = gameObject.GetComponent<Animator>() == null ? gameObject.AddComponent<Animator>() : gameObject.GetComponent<Animator>();
		Transform child2 = transform.FindChild("animation2obj");
		animDos = child2 != null ? child2.GetComponent<Animator>() : null;
		StartCoroutine("Animate");
	}
	
	void OnDestroy()
	{
		ToolKit.ClearAnimations(gameObject);
	}
	
	IEnumerator Animate()
	{
		// A second call while busy exits at once; the running loop already watches the state the
		// new Play set.
		if(!busy)
		{
			busy = true;
		}
		else
		{
			yield break;
		}
		// Waits one frame so the idle check sees the state started by Play.
		yield return null;
		while(true)
		{
			if(selfAnim.GetCurrentAnimatorStateInfo(0).IsName(IdleAnim) || selfAnim.GetCurrentAnimatorStateInfo(0).IsName(IdleAnim2))
			{
				// A disabled Animator stops evaluating while idle; every trigger re-enables it
				// before playing.
				selfAnim.enabled = false;
				busy = false;
				yield break;
			}
			else
			{
				selfAnim.enabled = true;
				yield return null;
			}
		}
	}
	
	internal void OnShowCloseClick()
	{
		if(selfAnim)
		{
			selfAnim.enabled = true;
			selfAnim.Play("Close");
		}
		// The child UI_Bubble_Bright must exist and carry a SquadBuilder, or this throws. Closing
		// allows spawning, and reopening below forbids it.
		transform.Find("UI_Bubble_Bright").GetComponent<SquadBuilder>().canSpawn = true;
		StartCoroutine("Animate");
	}
	
	internal void OnHideCloseClick()
	{
		if(selfAnim)
		{
			selfAnim.enabled = true;
			selfAnim.Play("Reopen");
		}
		transform.Find("UI_Bubble_Bright").GetComponent<SquadBuilder>().canSpawn = false;
		StartCoroutine("Animate");
	}
	
	internal void OnUnitPopConClick(int state)
	{
		if(animDos != null)
		{
			animDos.enabled = true;
			animDos.Play("GiftOfPirateOM_Click");
		}
		StartCoroutine("Animate");
		AudioManager.sharedInstance.PlaySound("HUD_Packomic_Toggle", true);
		Transform child = transform.FindChild("social_label");
        UILabel label = child != null ? child.GetComponent<UILabel>() : null;
        if (label)
        {
            // State 1 shows the raid last-day title on the raid's last day and records that it
            // did. State 2 then shows SOCIAL_HIDE if this was recorded, and the last-day title
            // otherwise. Other states leave the label unchanged.
            if (state == 1)
            {
                if (RaidManager.Instance.IsActiveLastDay())
                {
                    label.text = Language.Get("RAID_LAST_DAY_TITLE", "TitanUI");
                    disableRaidShader = true;
                }
                else
                {
                    label.text = Language.Get("SOCIAL_HIDE", "TitanUI");
                }
            }
            else if (state == 2)
            {
                if (disableRaidShader)
                {
                    label.text = Language.Get("SOCIAL_HIDE", "TitanUI");
                }
                else
                {
                    label.text = Language.Get("RAID_LAST_DAY_TITLE", "TitanUI");
                }
            }
        }
    }
	
	internal void PlayerTransitionFromStartingPanelToBattleMode()
	{
	}
	
	internal void PlayerTransitionFromBattleModeToStartingPanel()
	{
	}
	
	internal void PlayerReturnedFromBattleModeToStartingPanel()
	{
	}
	
	internal void PlayOpenAnimation()
	{
		if(selfAnim)
		{
			selfAnim.enabled = true;
			selfAnim.Play("Open");
		}
		StartCoroutine("Animate");
	}
	
	internal void PlayerTransitionFromBattleModeToModePanel(string panelName)
	{
	}
	
	/// <summary>
	/// Plays the named Animator state, then lets the Animator rest again once it is idle.
	/// </summary>
	internal void PlayAnimation(string animationName)
	{
		if(selfAnim && !string.IsNullOrEmpty(animationName))
		{
			selfAnim.enabled = true;
			selfAnim.Play(animationName);
		}
		StartCoroutine("Animate");
	}

	/// <summary>
	/// The star award: the Animator state named after the number of stars earned.
	/// </summary>
	internal void PlayStarAnimation(int stars)
	{
		// Invariant culture keeps the state name as plain digits; for example, 3 stars plays state
		// "3".
		PlayAnimation(stars.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	/// <summary>
	/// The low-time warning.
	/// </summary>
	internal void PlayTimeWarning()
	{
		// With the default empty name no state plays, but Animate still starts.
		PlayAnimation(TimeWarningAnim);
	}

	internal void PlayerTransitionFromModePanelToBattleMode()
	{
	}
	
	internal void PlayerReturnedFromBattleModeToModePanel()
	{
	}
}

/*
 * Builds and shows a leader-talent tooltip, and holds a leader's level and skill state.
 * LeaderTooltipButton keeps one tooltip object in static fields shared by every button.
 * HandleEvent shows the tooltip under the hovered button and starts a per-frame coroutine that
 * hides it once the hover moves to an object with another name; it hides the tooltip when the
 * hover ends. ShowTooltip picks localization keys from the talent enum and fills a <?VALUE?>
 * placeholder from _GetValueText, which reads levels from _leadTalent if that is set, otherwise
 * from _shopLeaderTab, and formats the talent's modifier as a signed percent. LeaderTypeData pairs
 * per-leader counters with the static tables in leaderData, and LeaderXPLevelData is a plain
 * three-field record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;
using Holoville.HOTween.Core;

using MM;

/// <summary>
/// Shows a tooltip with a leader talent's description and value
/// </summary>
public class LeaderTooltipButton : MonoBehaviour
{
    /// <summary>
    /// Caches filled on first read by cachedTransform and cachedGameObject, so later reads reuse
    /// the stored reference instead of calling the Unity accessors again.
    /// </summary>
    private Transform _tF;
    private GameObject _me;
    /// <summary>
    /// Drives both the localization key chosen in ShowTooltip and the case taken in _GetValueText.
    /// </summary>
    public TalentTypes talent;

    /// <summary>
    /// When non-null, this source wins: talent levels are summed from its originalValues and
    /// additionalValues at fixed slots (0 to 2 base stats, 3 to 6 the four leader talents).
    /// </summary>
    internal LeaderTalents _leadTalent;
    /// <summary>
    /// Consulted only while _leadTalent is null; supplies selectedLeader for the base stats, and
    /// the talent levels come from LeaderManager skill points.
    /// </summary>
    internal LeaderShopLeaderTab _shopLeaderTab;

    /// <summary>
    /// Static, so one tooltip instance is shared by all buttons; it is created on the first
    /// ShowTooltip and re-parented under whichever button shows it last.
    /// </summary>
    private static GameObject goTT;
    private static SimpleTooltip ttLeader;
    private static UIAnchor uiAnchor;

    /// <summary>
    /// _isHover mirrors the last HandleEvent flag and keeps the watcher coroutine looping; _isHide
    /// is set when that coroutine hides the tooltip itself.
    /// </summary>
    private bool _isHover = false;
    private bool _isHide = false;

    public Transform cachedTransform
    {
        get
        {
            // Unity's overloaded bool test treats a destroyed or unset reference as false, so the
            // cache is refilled in either case.
            if (!_tF) _tF = transform;
            return _tF;
        }
    }
    public GameObject cachedGameObject
    {
        get
        {
            if (!_me) _me = gameObject;
            return _me;
        }
    }

    // public methods
    public void HandleEvent(GameObject _giver, bool _activ)
    {
        // Example sequence: true shows the tooltip; if the hover then drifts away, the watcher
        // sets _isHide; a further true then falls into the else branch, where HideTooltip does
        // nothing and the flag is cleared, so the next true shows the tooltip again.
        _isHover = _activ;
        if (_activ && !_isHide)
        {
            this.ShowTooltip();
            // The coroutine keeps polling every frame until a later HandleEvent sets _isHover to
            // false.
            StartCoroutine(_DeactivateOnMissmatch());
        }
        else
        {
            this.HideTooltip();
            // Reset after HideTooltip, because HideTooltip skips its work while the flag is set;
            // the watcher has already turned the object off.
            _isHide = false;
        }
    }

    public void ShowTooltip()
    {
        // The test uses Unity's null comparison, so a destroyed tooltip is loaded and instantiated
        // again from Resources rather than used through a dead reference.
        if (ttLeader == null)
        {
            goTT = Instantiate(Resources.Load("Content/Popups/Produce/LeaderTooltip")) as GameObject;
            ttLeader = goTT.GetComponent<SimpleTooltip>();
        }
        // Re-parenting and then resetting local scale and position places the shared tooltip at
        // this button's origin at unit scale, whatever its previous parent was.
        goTT.transform.parent = this.cachedTransform;
        goTT.transform.localScale = Vector3.one;
        goTT.transform.localPosition = Vector3.zero;

        string _text1 = string.Empty;
        // Base stats use the TXT_TALENT_ prefix and leader talents use TXT_LEADER_TALENT_. Enum
        // concatenation inserts the member name, so SPEED gives the title key "TXT_TALENT_SPEED"
        // and the description key "TXT_TALENT_SPEED_DESC".
        if (talent == TalentTypes.HEALTH || talent == TalentTypes.DAMAGE || talent == TalentTypes.SPEED)
        {
            _text1 = "TXT_TALENT_" + talent;
        }
        else
        {
            _text1 = "TXT_LEADER_TALENT_" + talent;
        }
        string title = Language.Get(_text1, "Leader");
        title = title.ToUpper();
        string text = Language.Get(_text1 + "_DESC", "Leader");
        // _GetValueText runs only when the localized description contains the placeholder. A
        // result such as "+15%" is spliced in, and an empty result removes the placeholder.
        if (text.Contains("<?VALUE?>"))
        {
            text = text.Replace("<?VALUE?>", _GetValueText());
        }
        ttLeader.SetText(title, text);
        // Activated only after the text is set, so the tooltip never appears with the previous
        // button's content.
        NGUITools.SetActive(goTT, true);
    }
    /// <summary>
    /// Compares by object name, not by reference, so any hovered object with the same name as this
    /// button keeps the tooltip open. When the names differ, the tooltip object is switched off
    /// directly and _isHide blocks a re-show until the flag is cleared in HandleEvent.
    /// </summary>
    IEnumerator _DeactivateOnMissmatch()
    {
        while (_isHover)
        {
            yield return null;
            if (UICamera.hoveredObject == null || !UICamera.hoveredObject.name.Equals(this.name))
            {
                this._isHide = true;
                NGUITools.SetActive(ttLeader.gameObject, false);
            }
        }

    }
    /// <summary>
    /// Does nothing when the watcher already hid the tooltip. Otherwise it recovers the component
    /// from goTT if the static reference was lost, then lets SimpleTooltip deactivate itself.
    /// </summary>
    public void HideTooltip()
    {
		if (!_isHide) {
			if (!ttLeader && goTT) {
				ttLeader = goTT.GetComponent<SimpleTooltip> ();
			}
			if (ttLeader) {
				ttLeader.Deactivate ();
			}
		}
    }

    /// <summary>
    /// Every non-empty result is "+" followed by a number and "%". Fractional modifiers are scaled
    /// by 100, multipliers have 1 subtracted first, damage-taken factors are turned into reductions
    /// as 1 minus the value, and *_VALUE modifiers are printed unscaled. The level comes from
    /// _leadTalent, then _shopLeaderTab, otherwise the result is empty.
    /// </summary>
    private string _GetValueText()
    {
        string replacementValue = "+";
        int level = 0;

        if (_leadTalent != null)
        {
            switch (talent)
            {
                // leader
                case TalentTypes.HEALTH:
                    // Base stats pass the current LeaderManager leader and the summed slot values
                    // 0, 1 or 2 straight to LeaderManager's upgrade helpers; the result is printed
                    // unrounded.
                    return replacementValue + LeaderManager.Instance.GetHitpointsUpgrade(
                        LeaderManager.Instance.Leader,
                        _leadTalent.originalValues[0] + _leadTalent.additionalValues[0], true) + "%";
                case TalentTypes.DAMAGE:
                    return replacementValue + LeaderManager.Instance.GetDamageUpgrade(
                        LeaderManager.Instance.Leader,
                        _leadTalent.originalValues[1] + _leadTalent.additionalValues[1], true) + "%";
                case TalentTypes.SPEED:
                    return replacementValue + LeaderManager.Instance.GetSpeedUpgrade(
                        LeaderManager.Instance.Leader,
                        _leadTalent.originalValues[2] + _leadTalent.additionalValues[2], true) + "%";

                // WALLY WALKER
                case TalentTypes.BUCKSHOT:
                    // The summed level is capped at 4 before the lookup; for example, original 3
                    // plus additional 2 gives 5, which is passed as 4.
                    level = _leadTalent.originalValues[3] + _leadTalent.additionalValues[3];
                    if (level > 4) level = 4;
                    // A fraction is scaled to percent; for example, 0.25 prints as "+25%".
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_WALKER_LE_PLANC, level)[SkillModifierType.SPECIAL_DAMAGE_PERCENT] * 100) + "%";
                case TalentTypes.TRUE_SHOT:
                    level = _leadTalent.originalValues[4] + _leadTalent.additionalValues[4];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_WALKER_LE_PLANC, level)[SkillModifierType.SPECIAL_DAMAGE_PERCENT] * 100) + "%";
                case TalentTypes.QUICKEN:
                    level = _leadTalent.originalValues[5] + _leadTalent.additionalValues[5];
                    if (level > 4) level = 4;
                    // The cooldown value is rounded as-is with no scaling, then "%" is appended;
                    // for example, 3.4 prints as "+3%".
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_WALKER_LE_PLANC, level)[SkillModifierType.SPECIAL_COOLDOWN_REDUCE_VALUE]) + "%";
                case TalentTypes.SNIPER:
                    level = _leadTalent.originalValues[6] + _leadTalent.additionalValues[6];
                    if (level > 4) level = 4;
                    // BASEDAMAGE_PERCENT is a multiplier, so 1 is removed first; for example, 1.15
                    // gives 0.15, which becomes "+15%".
                    return replacementValue + Mathf.Round((LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_WALKER_LE_PLANC, level)[SkillModifierType.BASEDAMAGE_PERCENT] - 1) * 100) + "%";

                // CAPTAIN JACK
                case TalentTypes.SMASH:
                    level = _leadTalent.originalValues[3] + _leadTalent.additionalValues[3];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_CAPTAIN_JACK_BARREL, level)[SkillModifierType.SPECIAL_DAMAGE_PERCENT] * 100) + "%";
                case TalentTypes.STUN:
                    level = _leadTalent.originalValues[4] + _leadTalent.additionalValues[4];
                    if (level > 4) level = 4;
                    // The stun duration value is printed unscaled but still followed by "%".
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_CAPTAIN_JACK_BARREL, level)[SkillModifierType.SPECIAL_DURATION_VALUE]) + "%";
                case TalentTypes.WEAPON_TRAINING:
                    level = _leadTalent.originalValues[5] + _leadTalent.additionalValues[5];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round((LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_CAPTAIN_JACK_BARREL, level)[SkillModifierType.BASEDAMAGE_PERCENT] - 1) * 100) + "%";
                case TalentTypes.ARMORED:
                    level = _leadTalent.originalValues[6] + _leadTalent.additionalValues[6];
                    if (level > 4) level = 4;
                    // RECEIVED_DAMAGE_PERCENT is a factor on incoming damage, shown as a
                    // reduction; for example, 0.8 gives 1 - 0.8 = 0.2, which becomes "+20%".
                    return replacementValue + Mathf.Round((1 - LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_CAPTAIN_JACK_BARREL, level)[SkillModifierType.RECEIVED_DAMAGE_PERCENT]) * 100) + "%";

                // BReWMASTER BOB
                case TalentTypes.GROGSHOT:
                    level = _leadTalent.originalValues[3] + _leadTalent.additionalValues[3];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_BREWMASTER_BOB, level)[SkillModifierType.RANGE_HEAL_PERCENT] * 100) + "%";
                case TalentTypes.SHIELD_OTHERS:
                    level = _leadTalent.originalValues[4] + _leadTalent.additionalValues[4];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round((1 - LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_BREWMASTER_BOB, level)[SkillModifierType.RECEIVED_DAMAGE_PERCENT]) * 100) + "%";
                case TalentTypes.AND_GROG_FOR_ALL:
                    level = _leadTalent.originalValues[5] + _leadTalent.additionalValues[5];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_BREWMASTER_BOB, level)[SkillModifierType.RANGE_HEAL_PERCENT] * 100) + "%";
                case TalentTypes.TACTICIAN:
                    level = _leadTalent.originalValues[6] + _leadTalent.additionalValues[6];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round((1 - LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_BREWMASTER_BOB, level)[SkillModifierType.RECEIVED_DAMAGE_PERCENT]) * 100) + "%";

                // MADAME JU JU
                case TalentTypes.ZOMBIE_POWDER:
                    level = _leadTalent.originalValues[3] + _leadTalent.additionalValues[3];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round((LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MADAME_JUJU, level)[SkillModifierType.BASEDAMAGE_PERCENT] - 1) * 100) + "%";
                case TalentTypes.CURSED_SOIL:
                    level = _leadTalent.originalValues[4] + _leadTalent.additionalValues[4];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MADAME_JUJU, level)[SkillModifierType.SPECIAL_DAMAGE_VALUE]) + "%";
                case TalentTypes.FEAST_OF_SOULS:
                    level = _leadTalent.originalValues[5] + _leadTalent.additionalValues[5];
                    if (level > 4) level = 4;
                    // The only case without Mathf.Round: "n1" keeps one decimal with
                    // culture-specific separators, so 2.5 prints as "+2.5%".
                    return replacementValue + LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MADAME_JUJU, level)[SkillModifierType.SPECIAL_COOLDOWN_REDUCE_VALUE].ToString("n1") + "%";
                case TalentTypes.FEAST_OF_VITALITY:
                    level = _leadTalent.originalValues[6] + _leadTalent.additionalValues[6];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MADAME_JUJU, level)[SkillModifierType.RANGE_HEAL_PERCENT] * 100) + "%";

                // MAXWELL
                case TalentTypes.FRUIT_BASKET:
                    level = _leadTalent.originalValues[3] + _leadTalent.additionalValues[3];
                    if (level > 4) level = 4;
                    // AMOUNT_VALUE is shown as a raw rounded number with "%" appended.
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MAXWELL, level)[SkillModifierType.AMOUNT_VALUE]) + "%";
                case TalentTypes.IRONBEARD:
                    level = _leadTalent.originalValues[4] + _leadTalent.additionalValues[4];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MAXWELL, level)[SkillModifierType.BASEDAMAGE_VALUE]) + "%";
                case TalentTypes.GUNPOWDER:
                    level = _leadTalent.originalValues[5] + _leadTalent.additionalValues[5];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round((LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MAXWELL, level)[SkillModifierType.BASEDAMAGE_PERCENT] - 1) * 100) + "%";
                case TalentTypes.BOMBSUIT:
                    level = _leadTalent.originalValues[6] + _leadTalent.additionalValues[6];
                    if (level > 4) level = 4;
                    // HITPOINTS_PERCENT is treated as a fraction; 0.1 prints as "+10%".
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MAXWELL, level)[SkillModifierType.HITPOINTS_PERCENT] * 100) + "%";

                // Talents without a case yield an empty string, which erases the placeholder in
                // the description.
                default:
                    return string.Empty;
            }
        }
        else if (_shopLeaderTab != null)
        {
            // Shop path: base stats use the tab's selected leader and LeaderManager's current stat
            // points. Talent slots 0 to 3 take their level as GetSkillsPoints(unit, slot) - 1; for
            // example, 3 points in slot 1 pass level 2 to GetTalentByLevel.
            switch (talent)
            {
                // leader
                case TalentTypes.HEALTH:
                    // Same helper as the _leadTalent branch, but for the leader shown in the tab
                    // rather than LeaderManager.Instance.Leader.
                    return replacementValue + LeaderManager.Instance.GetHitpointsUpgrade(_shopLeaderTab.selectedLeader,
                        LeaderManager.Instance.GetHealthPoints(_shopLeaderTab.selectedLeader), true) + "%";
                case TalentTypes.DAMAGE:
                    return replacementValue + LeaderManager.Instance.GetDamageUpgrade(_shopLeaderTab.selectedLeader,
                        LeaderManager.Instance.GetDamagePoints(_shopLeaderTab.selectedLeader), true) + "%";
                case TalentTypes.SPEED:
                    return replacementValue + LeaderManager.Instance.GetSpeedUpgrade(_shopLeaderTab.selectedLeader,
                        LeaderManager.Instance.GetSpeedPoints(_shopLeaderTab.selectedLeader), true) + "%";

                // WALLY WALKER
                case TalentTypes.BUCKSHOT:
                    // No cap of 4 is applied here; the level comes straight from the skill points
                    // minus one.
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_WALKER_LE_PLANC, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_WALKER_LE_PLANC, 0) - 1)[SkillModifierType.SPECIAL_DAMAGE_PERCENT] * 100) + "%";
                case TalentTypes.TRUE_SHOT:
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_WALKER_LE_PLANC, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_WALKER_LE_PLANC, 1) - 1)[SkillModifierType.SPECIAL_DAMAGE_PERCENT] * 100) + "%";
                case TalentTypes.QUICKEN:
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_WALKER_LE_PLANC, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_WALKER_LE_PLANC, 2) - 1)[SkillModifierType.SPECIAL_COOLDOWN_REDUCE_VALUE]) + "%";
                case TalentTypes.SNIPER:
                    return replacementValue + Mathf.Round((LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_WALKER_LE_PLANC, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_WALKER_LE_PLANC, 3) - 1)[SkillModifierType.BASEDAMAGE_PERCENT] - 1) * 100) + "%";

                // CAPTAIN JACK
                case TalentTypes.SMASH:
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_CAPTAIN_JACK_BARREL, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_CAPTAIN_JACK_BARREL, 0) - 1)[SkillModifierType.SPECIAL_DAMAGE_PERCENT] * 100) + "%";
                case TalentTypes.STUN:
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_CAPTAIN_JACK_BARREL, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_CAPTAIN_JACK_BARREL, 1) - 1)[SkillModifierType.SPECIAL_DURATION_VALUE]) + "%";
                case TalentTypes.WEAPON_TRAINING:
                    return replacementValue + Mathf.Round((LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_CAPTAIN_JACK_BARREL, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_CAPTAIN_JACK_BARREL, 2) - 1)[SkillModifierType.BASEDAMAGE_PERCENT] - 1) * 100) + "%";
                case TalentTypes.ARMORED:
                    // Same 1 - factor conversion as ARMORED above, with the level taken from skill
                    // slot 3.
                    return replacementValue + Mathf.Round((1 - LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_CAPTAIN_JACK_BARREL, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_CAPTAIN_JACK_BARREL, 3) - 1)[SkillModifierType.RECEIVED_DAMAGE_PERCENT]) * 100) + "%";

                // BReWMASTER BOB
                case TalentTypes.GROGSHOT:
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_BREWMASTER_BOB, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_BREWMASTER_BOB, 0) - 1)[SkillModifierType.RANGE_HEAL_PERCENT] * 100) + "%";
                case TalentTypes.SHIELD_OTHERS:
                    return replacementValue + Mathf.Round((1 - LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_BREWMASTER_BOB, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_BREWMASTER_BOB, 1) - 1)[SkillModifierType.RECEIVED_DAMAGE_PERCENT]) * 100) + "%";
                case TalentTypes.AND_GROG_FOR_ALL:
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_BREWMASTER_BOB, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_BREWMASTER_BOB, 2) - 1)[SkillModifierType.RANGE_HEAL_PERCENT] * 100) + "%";
                case TalentTypes.TACTICIAN:
                    return replacementValue + Mathf.Round((1 - LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_BREWMASTER_BOB, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_BREWMASTER_BOB, 3) - 1)[SkillModifierType.RECEIVED_DAMAGE_PERCENT]) * 100) + "%";

                // MADAME JU JU
                case TalentTypes.ZOMBIE_POWDER:
                    return replacementValue + Mathf.Round((LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MADAME_JUJU, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_MADAME_JUJU, 0) - 1)[SkillModifierType.BASEDAMAGE_PERCENT] - 1) * 100) + "%";
                case TalentTypes.CURSED_SOIL:
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MADAME_JUJU, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_MADAME_JUJU, 1) - 1)[SkillModifierType.SPECIAL_DAMAGE_VALUE]) + "%";
                case TalentTypes.FEAST_OF_SOULS:
                    return replacementValue + LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MADAME_JUJU, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_MADAME_JUJU, 2) - 1)[SkillModifierType.SPECIAL_COOLDOWN_REDUCE_VALUE].ToString("n1") + "%";
                case TalentTypes.FEAST_OF_VITALITY:
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MADAME_JUJU, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_MADAME_JUJU, 3) - 1)[SkillModifierType.RANGE_HEAL_PERCENT] * 100) + "%";

                // MAXWELL
                case TalentTypes.FRUIT_BASKET:
                    level = _shopLeaderTab.originalValues[3] + _shopLeaderTab.additionalValues[3];
                    if (level > 4) level = 4;
                    // The level argument passed to the lookup is the Maxwell skill-point count for
                    // slot 0 minus one; the slots run 0 to 3 in case order.
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MAXWELL, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_MAXWELL, 0) - 1)[SkillModifierType.AMOUNT_VALUE]) + "%";
                case TalentTypes.IRONBEARD:
                    level = _shopLeaderTab.originalValues[4] + _shopLeaderTab.additionalValues[4];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MAXWELL, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_MAXWELL, 1) - 1)[SkillModifierType.BASEDAMAGE_VALUE]) + "%";
                case TalentTypes.GUNPOWDER:
                    level = _shopLeaderTab.originalValues[6] + _shopLeaderTab.additionalValues[6];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round((LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MAXWELL, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_MAXWELL, 2) - 1)[SkillModifierType.BASEDAMAGE_PERCENT] - 1) * 100) + "%";
                case TalentTypes.BOMBSUIT:
                    level = _shopLeaderTab.originalValues[5] + _shopLeaderTab.additionalValues[5];
                    if (level > 4) level = 4;
                    return replacementValue + Mathf.Round(LeaderManager.Instance.GetTalentByLevel(talent, UnitTypes.LEADER_MAXWELL, LeaderManager.Instance.GetSkillsPoints(UnitTypes.LEADER_MAXWELL, 3) - 1)[SkillModifierType.HITPOINTS_PERCENT] * 100) + "%";

                default:
                    return string.Empty;
            }
        }
        // Reached when neither level source is set, which blanks the placeholder.
        return string.Empty;
    }
    /// <summary>
    /// Builds "Bonus Range:" followed by the SPECIAL_RANGE_VALUE of LeaderManager.GetTalent for the
    /// leader that owns each listed talent; other talents give an empty string.
    /// </summary>
    private string _GetSpecialValueText()
    {
        switch (talent)
        {
            case TalentTypes.STUN:
                return "Bonus Range:" + LeaderManager.Instance.GetTalent(talent, UnitTypes.LEADER_CAPTAIN_JACK_BARREL)[SkillModifierType.SPECIAL_RANGE_VALUE].ToString();
            case TalentTypes.GROGSHOT:
                return "Bonus Range:" + LeaderManager.Instance.GetTalent(talent, UnitTypes.LEADER_BREWMASTER_BOB)[SkillModifierType.SPECIAL_RANGE_VALUE].ToString();
            case TalentTypes.SHIELD_OTHERS:
                return "Bonus Range:" + LeaderManager.Instance.GetTalent(talent, UnitTypes.LEADER_BREWMASTER_BOB)[SkillModifierType.SPECIAL_RANGE_VALUE].ToString();
            case TalentTypes.AND_GROG_FOR_ALL:
                return "Bonus Range:" + LeaderManager.Instance.GetTalent(talent, UnitTypes.LEADER_BREWMASTER_BOB)[SkillModifierType.SPECIAL_RANGE_VALUE].ToString();
            case TalentTypes.CURSED_SOIL:
                return "Bonus Range:" + LeaderManager.Instance.GetTalent(talent, UnitTypes.LEADER_MADAME_JUJU)[SkillModifierType.SPECIAL_RANGE_VALUE].ToString();
            case TalentTypes.ZOMBIE_POWDER:
                return "Bonus Range:" + LeaderManager.Instance.GetTalent(talent, UnitTypes.LEADER_MADAME_JUJU)[SkillModifierType.SPECIAL_RANGE_VALUE].ToString();
            case TalentTypes.FRUIT_BASKET:
                return "Bonus Range:" + LeaderManager.Instance.GetTalent(talent, UnitTypes.LEADER_MAXWELL)[SkillModifierType.SPECIAL_RANGE_VALUE].ToString();
            default:
                return string.Empty;
        }
    }
}

/// <summary>
/// data class, stores all data about a leader
/// </summary>
public class LeaderTypeData
{
    /// <summary>
    /// Static tables for the leader: type, per-level stats, skills and unlock price. Leader and all
    /// the getters below read through it, so it must be set before any of them are used.
    /// </summary>
    public LeaderBaseData leaderData; // walker / jack / bob

    internal DateTime nextFreeBuy;
    internal int level;
    public BuyStates BuyState { get; set; }
    public UnitTypes Leader { get { return leaderData.leaderType; } }

    /// <summary>
    /// ObscuredInt values are kept masked in memory and convert implicitly to and from int, which
    /// lets GivenSkillpointSum add them directly.
    /// </summary>
    internal ObscuredInt xpPoints;
    internal int xpLevel = 1;
    internal int damagelevel = 1;

    /// <summary>
    /// Together with the four skillLevel entries, these are the seven counters that make up the
    /// spent skill points.
    /// </summary>
    internal ObscuredInt hpLevel = 0;
    internal ObscuredInt hpSkillLevel = 0;
    internal ObscuredInt speedLevel = 0;

    /// <summary>
    /// Indexed in parallel with leaderData.skills: entry i is the trained level of skills[i], and 0
    /// means untrained.
    /// </summary>
    internal ObscuredInt[] skillLevel = new ObscuredInt[4];
    internal ObscuredInt skillPoints = 0;
    internal LeaderAccessoryItem[] accessories = new LeaderAccessoryItem[4];
    internal LeaderEffectItem[] effects = new LeaderEffectItem[3];

    /// <summary>
    /// Spent points are subtracted from LeaderManager's pool; for example, a pool of 10 with 7
    /// spent leaves 3. LEADER_STAFF_HELGA always reports 0.
    /// </summary>
    public int RemainingSkillpoint
    {
        get
        {
            if (Leader != UnitTypes.LEADER_STAFF_HELGA)
                return LeaderManager.Instance.Leader_Skillpoints - GivenSkillpointSum;
            return 0;
        }
    }
    public int GivenSkillpointSum
    {
        get
        {
            // Example: hpSkillLevel 1, hpLevel 2, speedLevel 0 and skill levels 1, 0, 2, 0 give 6.
            // All four skillLevel slots are read, whatever the number of skills.
            return hpSkillLevel + hpLevel + speedLevel + skillLevel[0] + skillLevel[1] + skillLevel[2] + skillLevel[3];
        }

    }
    public int GetDamage()
    {
        // Looks up the damage table at hpLevel; GetHP below uses hpSkillLevel instead.
        return leaderData.GetDamageForLevel(hpLevel);
    }
    public float GetSpeed()
    {
        return leaderData.GetSpeedForLevel(speedLevel);
    }
    public int GetHP()
    {
        return leaderData.GetHitpointsForLevel(hpSkillLevel);
    }

    public int GetUnlockPrice()
    {
        return (int)leaderData.unlockPrice;
    }

    /// <summary>
    /// Finds the first skill with this talent and returns its per-level modifier table. Trained
    /// level n maps to index n-1, and level 0 also reads index 0, so an untrained skill reports its
    /// first-level values. Returns null when the leader has no such talent.
    /// </summary>
    public Dictionary<SkillModifierType, float> GetTalent(TalentTypes _talentType)
    {
        for (int i = 0; i < leaderData.skills.Length; i++)
        {
            if (leaderData.skills[i].talentType == _talentType)
            {
                if (skillLevel[i] != 0)
                    return leaderData.skills[i].skillLevels[skillLevel[i] - 1];
                else
                    return leaderData.skills[i].skillLevels[skillLevel[i]];
            }
        }
        return null;
    }
    /// <summary>
    /// Returns 0 when the leader lacks the talent. If the level table has no entry for the
    /// modifier, the Dictionary indexer throws KeyNotFoundException.
    /// </summary>
    public float GetSkillStat(TalentTypes _talentType, SkillModifierType _modifierType)
    {
        Dictionary<SkillModifierType, float> skilldic = GetTalent(_talentType);
        if (skilldic != null) return skilldic[_modifierType];
        return 0;
    }

    /// <summary>
    /// Out-of-range indexes return TalentTypes.NONE instead of throwing.
    /// </summary>
    public TalentTypes GetTalentByIndex(int _skillIndex)
    {
        if (_skillIndex < 0 || _skillIndex >= leaderData.skills.Length) return TalentTypes.NONE;
        return leaderData.skills[_skillIndex].talentType;
    }

    /// <summary>
    /// Unlike GetTalent, the index is used as given (0-based) with no minus-one step, so the caller
    /// converts; for example, trained level 3 is index 2. Returns null when the talent is not among
    /// the leader's skills.
    /// </summary>
    public Dictionary<SkillModifierType, float> GetTalentByLevel(TalentTypes _talentType, int _skillLevelIndex)
    {
        for (int i = 0; i < leaderData.skills.Length; i++)
        {
            if (leaderData.skills[i].talentType == _talentType)
            {
                return leaderData.skills[i].skillLevels[_skillLevelIndex];
            }
        }
        return null;
    }
}

/// <summary>
/// Plain record with three public ints per XP level and no behavior.
/// </summary>
public class LeaderXPLevelData
{
    public int xplevel;
    public int requiredxp;
    public int rewardskillpoints;
}

/*
 * Consumable power-up button that saves and clears the squad selection on activation, becomes the
 * active item and waits for a touch release. A release on a world object spends one consumable and
 * runs the subclass's ActualAction at the grounded hit point. It then starts a cooldown, restores
 * the squad selection and, in stronghold levels, records a replay event. A release on a UI button
 * cancels. Every instance joins a static list so items can be found by power-up type, and playback
 * calls ReplayAction to repeat the effect without input.
 */
using UnityEngine;
using System;

public class PlaceableItem : Item
{
    /// <summary>
    /// Static registry filled in Awake and trimmed in OnDestroy; GetItemByType returns the first
    /// non-null match.
    /// </summary>
    private static System.Collections.Generic.List<PlaceableItem> allItems = new System.Collections.Generic.List<PlaceableItem>();
    public PowerupType powerupType = PowerupType.GrenadeBomb;
    /// <summary>
    /// Shared by all items, since OnActivate refuses to start while another item is active; holds
    /// the squads that were selected before placement.
    /// </summary>
    private static System.Collections.Generic.List<Squad> savedSquadSelection = null;
    /// <summary>
    /// Count snapshot taken in Init and refreshed on each activation; OnTouchRelease uses it to
    /// decide on cooldown and disabling.
    /// </summary>
    private int itemAmount = 0;
    protected Vector3 hitPos;
    protected float durationForReplay;

    protected override void Awake()
    {
        base.Awake();
        allItems.Add(this);
    }

    public static PlaceableItem GetItemByType(PowerupType type)
    {
        foreach (PlaceableItem item in allItems)
        {
            if (item != null && item.powerupType == type)
            {
                return item;
            }
        }

        return null;
    }

    public void Init()
    {
        itemAmount = UnitManager.Instance.GetConsumableAmount(powerupType);
        SetAmount(itemAmount);
    }

    public override void OnActivate()
    {
        // Input is ignored during playback; ReplayAction drives the effect instead.
        if (ReplayManager.Instance.IsPlayingPlayback())
        {
            return;
        }

        // The range is refreshed even when activation is refused below.
        m_Range = UnitManager.Instance.GetConsumableRange(powerupType);
        // Activation needs a touch manager, this item inactive, no other active item and at least
        // one consumable.
        if (TouchManager.Instance != null && !IsActive && Item.ActiveItem == null && UnitManager.Instance.HasConsumable(powerupType))
        {
            itemAmount = UnitManager.Instance.GetConsumableAmount(powerupType);
            string message = Language.Get("TUTORIAL_CONSUMABLE");
            GUIManager.Instance.ShowImportantMessage(ref message);

            StartCoroutine(UpdateReferencePlane(ReferenceColor));
            BeginPlacement();
        }
    }

    public override void OnDeactivate()
    {
        Item.ActiveItem = null;
        IsActive = false;

        // Unlike UnregisterEvents, this does not restore the saved squad selection.
        TouchManager.onRelease -= OnTouchRelease;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Only an active item still holds the touch handler and a saved selection, so cleanup runs
        // only then.
        if (IsActive)
        {
            UnregisterEvents();
        }

        allItems.Remove(this);
    }

    private void BeginPlacement()
    {
        // Must come before ClearSelection so UnregisterEvents can restore these squads later.
        SquadManager.Instance.SaveSquadSelection(out savedSquadSelection);
        SquadManager.Instance.ClearSelection();
        Item.ActiveItem = this;
        IsActive = true;

        TouchManager.onRelease += OnTouchRelease;
    }

    public override void UnregisterEvents()
    {
        SquadManager.Instance.SelectSquads(savedSquadSelection, true);
        // Emptied after reselecting so the same selection is not restored again later.
        savedSquadSelection.Clear();
        SetSelected(false);
        Item.ActiveItem = null;
        IsActive = false;
        TouchManager.onRelease -= OnTouchRelease;
    }

    private void OnTouchRelease(GameObject objectOnTouch)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a
        // handler left on a destroyed item stops here.
        if (this == null)
        {
            return;
        }

        if (ReplayManager.Instance.IsPlayingPlayback())
        {
            return;
        }

        // Set before any early return, so it also applies when the release lands on a UI button or
        // on nothing.
        SquadManager.Instance.m_bIgnoreRelease = true;

        hitPos = TouchManager.Instance.HitPointOnRelease;
        // The grounded point is what ActualAction and the replay event receive.
        ToolKit.DropToGround(ref hitPos, 10f);

        // A release on a UIBtn object cancels placement; this path does not restore the saved
        // squad selection.
        if (TouchManager.Instance != null && TouchManager.Instance.hitObject != null && TouchManager.Instance.hitObject.name.Contains("UIBtn"))
        {
            SetSelected(false);
            Item.ActiveItem = null;
            IsActive = false;
            TouchManager.onRelease -= OnTouchRelease;

            return;
        }
        else
        {
            // A release over nothing leaves the item active and listening for the next release.
            if (objectOnTouch == null)
            {
                return;
            }

            if (UnitManager.Instance != null)
            {
                // The consumable is counted as used only when the release hit an object, since
                // the action only runs on a hit.
                UnitManager.Instance.ConsumableUsed(powerupType);
            }

            if (objectOnTouch != null)
            {
                Item.ActiveItem = null;
                ActualAction(hitPos);
                // Example: with 3 left, the cooldown starts and the shown count drops to 2; with 1
                // left, no cooldown runs, the item is disabled and the count shows 0.
                if (itemAmount > 1)
                {
                    StartCoolDown(m_CoolDownTime);
                }

                ItemUsed();
                UnregisterEvents();

                if (ReplayManager.Instance.IsRecording())
                {
                    if (GameManager.Instance.CurrentLevel.LevelType == LevelType.ENEMY_STRONGHOLD
                        || GameManager.Instance.CurrentLevel.LevelType == LevelType.FRIEND_STRONGHOLD)
                    {
                        // The duration goes into the event so playback can pass it on to
                        // ReplayAction.
                        float m_fItemDuration = UnitManager.Instance.GetConsumableDuration(powerupType);
                        ReplayManager.Instance.AddEvent(new ConsumableEvent(powerupType, hitPos, m_fItemDuration));
                    }
                }
            }

            // Uses the count snapshot from activation, not a fresh query.
            if (itemAmount <= 1)
            {
                SetEnabled(false, true);
            }

            SetAmount(itemAmount - 1);
        }
    }

    /// <summary>
    /// Hook for subclasses; empty here, so the base item is consumed without any effect.
    /// </summary>
    public virtual void ActualAction(Vector3 pos)
    {
    }

    /// <summary>
    /// Adds a ring bar showing the range around a fixed world point in the item's reference colour;
    /// the overload below follows a transform instead.
    /// </summary>
    internal void ShowRangeBar(Vector3 position, Vector3 normal, float inRadius)
    {
        GameObject ringBar = GUIManager.Instance.AddRingBar();
        if (ringBar != null)
        {
            ConsumableBar consumableBar = ringBar.GetComponent<ConsumableBar>();
            if (consumableBar)
            {
                consumableBar.SetWorldPositionAndRange(position, normal, inRadius, ReferenceColor);
            }
        }
    }

    internal void ShowRangeBar(Transform transform, Vector3 normal, float inRadius)
    {
        GameObject ringBar = GUIManager.Instance.AddRingBar();
        if (ringBar != null)
        {
            ConsumableBar cs = ringBar.GetComponent<ConsumableBar>();
            if (cs)
            {
                cs.SetWorldPositionAndRange(transform, normal, inRadius, ReferenceColor);
            }
        }
    }

    public void ReplayAction(Vector3 pos, float duration)
    {
        // Set before ActualAction so subclasses can read the recorded duration during playback.
        durationForReplay = duration;
        ActualAction(pos);
    }
}

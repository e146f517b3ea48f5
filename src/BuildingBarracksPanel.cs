using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Training panel of a barracks-type building: one row per unit it can train (price, how many are
/// queued, a hire button) and the building's training queue with the time left for the unit in
/// front. Hire and cancel clicks come here from the row and queue buttons.
/// </summary>
public class BuildingBarracksPanel : MonoBehaviour
{
	public Building building;
	public UnitTrainingPanel[] trainingPanels;
	public UnitQueueButton[] queueButtons;

	private float _nextRefresh;

	private void Start()
	{
		if (building == null && BuildingManager.Instance != null && BuildingManager.Instance.activeBuilding)
		{
			building = BuildingManager.Instance.activeBuilding.GetComponent<Building>();
		}
		if (trainingPanels != null)
		{
			for (int i = 0; i < trainingPanels.Length; i++)
			{
				if (trainingPanels[i] != null)
				{
					trainingPanels[i].ParentPanel = this;
				}
			}
		}
		Refresh();
	}

	private void Update()
	{
		// The queue's timer is redrawn once a second.
		if (Time.time >= _nextRefresh)
		{
			_nextRefresh = Time.time + 1f;
			RefreshQueue();
		}
	}

	/// <summary>
	/// Queues one unit of the type (paying its price) and redraws the panel.
	/// </summary>
	public void Hire(UnitTypes unitType)
	{
		if (building == null || building.Data == null)
		{
			return;
		}
		if (building.Data.QueueUnit(unitType))
		{
			building.UpdateData();
		}
		Refresh();
	}

	/// <summary>
	/// Takes one unit out of the queue entry shown by the button (refunding it) and redraws.
	/// </summary>
	public void Cancel(UnitQueueButton queueButton)
	{
		if (building == null || building.Data == null || queueButtons == null)
		{
			return;
		}
		int index = Array.IndexOf(queueButtons, queueButton);
		if (index < 0)
		{
			return;
		}
		if (building.Data.RemoveFromQueue(index))
		{
			building.UpdateData();
		}
		Refresh();
	}

	private void Refresh()
	{
		RefreshUnits();
		RefreshQueue();
	}

	private void RefreshUnits()
	{
		if (trainingPanels == null || UnitManager.Instance == null)
		{
			return;
		}
		for (int i = 0; i < trainingPanels.Length; i++)
		{
			UnitTrainingPanel row = trainingPanels[i];
			if (row == null)
			{
				continue;
			}
			if (row.UnitName != null)
			{
				row.UnitName.text = Language.Get(row.UnitType.ToString());
			}
			if (row.UnitSprite != null)
			{
				row.UnitSprite.spriteName = UnitManager.Instance.GetUnitSpriteName(row.UnitType);
			}
			if (row.Price != null)
			{
				row.Price.text = UnitManager.Instance.GetUnitPrice(row.UnitType).ToString();
			}
			if (row.Amount != null)
			{
				int queued = building != null && building.Data != null ? building.Data.GetNumUnitsInQueue(row.UnitType) : 0;
				row.Amount.text = queued > 0 ? "x" + queued : string.Empty;
			}
		}
	}

	private void RefreshQueue()
	{
		if (queueButtons == null)
		{
			return;
		}
		List<BuildingData.QueueItem> queue = new List<BuildingData.QueueItem>();
		if (building != null && building.Data != null && building.Data.UnitQueue != null)
		{
			queue.AddRange(building.Data.UnitQueue);
		}
		for (int i = 0; i < queueButtons.Length; i++)
		{
			UnitQueueButton button = queueButtons[i];
			if (button == null)
			{
				continue;
			}
			bool used = i < queue.Count;
			NGUITools.SetActive(button.gameObject, used);
			if (!used)
			{
				continue;
			}
			button.type = queue[i].type;
			if (button.Amount != null)
			{
				button.Amount.text = "x" + queue[i].amount;
			}
			if (button.Label != null)
			{
				button.Label.text = Language.Get(queue[i].type.ToString());
			}
			if (button.Image != null && UnitManager.Instance != null)
			{
				button.Image.spriteName = UnitManager.Instance.GetUnitSpriteName(queue[i].type);
			}
			// Only the unit in front is training, so only it shows a timer.
			bool front = i == 0;
			if (button.TimeLeft != null)
			{
				NGUITools.SetActive(button.TimeLeft.gameObject, front);
				if (front)
				{
					button.TimeLeft.text = ToolKit.GetTimeAsString(building.Data.GetCurrentQueueTimeLeft());
				}
			}
			if (button.Slider != null)
			{
				NGUITools.SetActive(button.Slider.gameObject, front);
				if (front && UnitManager.Instance != null)
				{
					float total = (float)UnitManager.Instance.GetTrainingTime(queue[i].type);
					float left = (float)building.Data.GetCurrentQueueTimeLeft().TotalSeconds;
					button.Slider.value = total > 0f ? Mathf.Clamp01(1f - Mathf.Max(left, 0f) / total) : 1f;
				}
			}
		}
	}
}

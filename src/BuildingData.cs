/*
 * Holds the saved state of one building and the rules that change it: gold, rum and a generic item
 * stock, combat stats, an optional raid mission and a unit training queue. The queue is a linked
 * list of per-type counts, and UnitQueueNextTime marks when its head finishes. QueueUnit pays for
 * a unit and adds it, DeQueueUnit or FinishQueue release units once population allows, and
 * RemoveFromQueue refunds one. Raid and queue changes, except RemoveFromQueue, hand this object
 * back to BuildingManager.SetBuildingData, and queue changes then reschedule a local notification.
 * All times come from NetworkManager.GetServerTime and are rounded through
 * NetworkManager.RoundToSeconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class BuildingData
{
	/// <summary>
	/// One queue entry: a unit type and how many of it are waiting. It is a struct, so code that
	/// changes amount must write the copy back to its list node.
	/// </summary>
	public struct QueueItem
	{
		public UnitTypes type;

		public int amount;

		public QueueItem(UnitTypes type, int amount)
		{
			this.type = type;
			this.amount = amount;
		}
	}

	/// <summary>
	/// An active raid: the mission definition, its id (used to spot a repeated start) and when it
	/// ends.
	/// </summary>
	public class RaidMission
	{
		public MissionManager.RaidCampMission data;

		public string id;

		/// <summary>
		/// Defaults to construction time; StartRaidMission overwrites it with the real end time.
		/// </summary>
		public DateTime missionEndTime = NetworkManager.GetServerTime();
	}

	public DateTime ItemCollectedTime = NetworkManager.GetServerTime();

	/// <summary>
	/// Next production tick, one second after creation; BuildingDocks.Update moves it on by one
	/// second at each tick.
	/// </summary>
	public DateTime ItemGenNextTime = NetworkManager.GetServerTime().AddSeconds(1);

	/// <summary>
	/// When the head of UnitQueue finishes training. It only matters while the queue holds entries;
	/// emptying the queue resets it to the current server time.
	/// </summary>
	public DateTime UnitQueueNextTime = NetworkManager.GetServerTime().AddMinutes(1);

	/// <summary>
	/// Entries are grouped by type: QueueUnit bumps an existing entry of the same type wherever it
	/// sits instead of appending a new one.
	/// </summary>
	public LinkedList<QueueItem> UnitQueue = new LinkedList<QueueItem>();

	public string messageText = string.Empty;

	public string messageAuthor = string.Empty;

	public string messageAuthorName = string.Empty;

	public string wallConnectionID = string.Empty;

	public DateTime ConstructionStarted;

	public int giftGoldAmount;

	public int giftRumAmount;

	public int giftSkullsAmount;

	public static int BUILDING_DATA_VERSION = 6;

	private string buildingId = string.Empty;

	/// <summary>
	/// -1 until Id is assigned, then the Animator.StringToHash of the id.
	/// </summary>
	private int buildingIdHash = -1;

	private eBuildingType buildingType;

	private int buildingLevel;

	private bool upgrading;

	private float buildingRotationOffset;

	private int buildingHitPoints;

	private int goldStorageSpace;

	private int goldAmount;

	private int rumStorageSpace;

	private int rumAmount;

	private int itemStorageSpace = 100;

	private float itemAmount;

	private int damage;

	private float range;

	private float fireRate;

	private RaidMission raidMission;

	private int unitQueueMax;

	public eBuildingType BuildingType => buildingType;

	public int Damage
	{
		get
		{
			return damage;
		}
		set
		{
			damage = value;
		}
	}

	public float Range
	{
		get
		{
			return range;
		}
		set
		{
			range = value;
		}
	}

	public float FireRate
	{
		get
		{
			return fireRate;
		}
		set
		{
			fireRate = value;
		}
	}

	public RaidMission ActiveRaidMission
	{
		get
		{
			return raidMission;
		}
		set
		{
			raidMission = value;
		}
	}

	/// <summary>
	/// Starting the mission that is already running, by id, clears it and returns before any rum is
	/// spent. Otherwise the price is spent in rum, a currency-use event is logged, and the end time
	/// becomes now plus Duration hours.
	/// </summary>
	public void StartRaidMission(MissionManager.RaidCampMission d)
	{
		if (raidMission != null && raidMission.id == d.Id)
		{
			raidMission = null;
			return;
		}
		GameManager.Instance.SpendRum(d.Price);
		EventManager.Instance.AddEvent(PirateEventCreator.CurrencyUse(InGameCurrency.RUM, d.Price, "RaidCampMission"));
		raidMission = new RaidMission();
		raidMission.data = d;
		raidMission.id = d.Id;
		raidMission.missionEndTime = NetworkManager.GetServerTime().AddHours(d.Duration);
		if ((bool)BuildingManager.Instance)
		{
			BuildingManager.Instance.SetBuildingData(this);
		}
	}

	public void CancelRaidMission()
	{
		raidMission = null;
		if ((bool)BuildingManager.Instance)
		{
			BuildingManager.Instance.SetBuildingData(this);
		}
	}

	/// <summary>
	/// Ends the running raid at once for skulls. The cost is zero while any main tutorial is left.
	/// Otherwise AmountToSkulls converts the minutes left, and a negative result falls back to the
	/// formula below. With too few skulls, the dialog shows the missing amount and nothing changes.
	/// </summary>
	public void InstantFinishRaidMission()
	{
		if (raidMission != null)
		{
			TimeSpan raidTimeLeft = GetRaidTimeLeft();
			double totalMinutes = raidTimeLeft.TotalMinutes;
			int num3;
			if ((bool)TutorialsManager.Instance && TutorialsManager.Instance.AnyMainTutorialsLeftToDo())
			{
				num3 = 0;
			}
			else
			{
				int num = QuabefenAppParameters.AmountToSkulls(totalMinutes, QuabefenAppParameters.ResourceToSkullsType.TIME, false);
				if (num >= 0)
				{
					num3 = num;
				}
				else
				{
					float num2 = (float)totalMinutes * 60f;
					// Piecewise-linear in seconds left, then rounded. Up to 60s costs 1. For 30
					// minutes (1800s): round(0.00960452 * 1740 + 1) = round(17.71) = 18. The later
					// bands start from 30 above 3600s and from 640 above 86400s.
					num3 = (num2 <= 60f) ? 1 : ((num2 <= 3600f) ? ((int)Mathf.Round(0.00960452f * (num2 - 60f) + 1f)) : ((num2 <= 86400f) ? ((int)Mathf.Round(0.006884058f * (num2 - 3600f) + 30f)) : ((int)Mathf.Round(0.006095679f * (num2 - 86400f) + 640f))));
				}
			}
			if (GameManager.Instance.GetSkulls() >= num3)
			{
				GameManager.Instance.SetSkulls(GameManager.Instance.GetSkulls() - num3);
				EventManager.Instance.AddAPIEvent(PirateEventCreator.SkullSpecific(PirateEventCreator.SkullUseTarget.RaidCampRaid, num3, true, raidMission.data.Name));
				// The mission stays set, with its end time at now, so it reports zero time left.
				raidMission.missionEndTime = NetworkManager.GetServerTime();
				if ((bool)BuildingManager.Instance)
				{
					BuildingManager.Instance.SetBuildingData(this);
				}
			}
			else
			{
				GUIManager.Instance.ShowNotEnoughSkullsDialog(num3 - GameManager.Instance.GetSkulls());
			}
		}
	}

	/// <summary>
	/// Zero when no raid runs. The gap to the end time is rounded, added to one snapshot of now,
	/// then rounded again against that same snapshot.
	/// </summary>
	public TimeSpan GetRaidTimeLeft()
	{
		TimeSpan timeSpan = default(TimeSpan);
		if (raidMission == null)
		{
			return timeSpan;
		}
		DateTime utcDateTimeNow = NetworkManager.GetServerTime();
		DateTime dateTime = utcDateTimeNow;
		NetworkManager instance = NetworkManager.Instance;
		timeSpan = instance.RoundToSeconds(raidMission.missionEndTime, NetworkManager.GetServerTime());
		dateTime = dateTime.AddSeconds(timeSpan.TotalSeconds);
		timeSpan = NetworkManager.Instance.RoundToSeconds(dateTime, utcDateTimeNow);
		return timeSpan;
	}

	public TimeSpan GetRaidTimeTotal(int durationHours)
	{
		DateTime utcDateTimeNow = NetworkManager.GetServerTime();
		DateTime dateTime = utcDateTimeNow;
		dateTime = dateTime.AddHours(durationHours);
		return NetworkManager.Instance.RoundToSeconds(dateTime, utcDateTimeNow);
	}

	public int UnitQueueMax
	{
		get
		{
			return unitQueueMax;
		}
		set
		{
			unitQueueMax = value;
		}
	}

	/// <summary>
	/// Counts units, not entries: entries of 3 and 2 give 5. A null queue counts as 0.
	/// </summary>
	public int GetUnitQueueCount()
	{
		int num = 0;
		if (UnitQueue != null)
		{
			for (LinkedListNode<QueueItem> linkedListNode = UnitQueue.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
			{
				QueueItem value = linkedListNode.Value;
				num += value.amount;
			}
		}
		return num;
	}

	public bool IsTraining()
	{
		if (UnitQueue == null || UnitQueue.Count <= 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Checks the queue size in units against UnitQueueMax. Then it checks that the unit's
	/// population requirement still fits under the cap; the requirement is 1 when no stats are
	/// found. A current population of -1 fails with no error. The other failures record an error,
	/// with a separate code for shipyards.
	/// </summary>
	public bool CanHire(UnitTypes type)
	{
		if (type == UnitTypes.NONE)
		{
			return false;
		}
		if (GetUnitQueueCount() >= unitQueueMax)
		{
			if ((bool)GameErrors.Instance)
			{
				GameErrors.Instance.SetError(eGameError.ERROR_QUEUE_FULL);
			}
			return false;
		}
		UnitStat unitStats = UnitManager.Instance.GetUnitStats(type);
		int num = 1;
		if (unitStats != null)
		{
			num = unitStats.populationRequirement;
		}
		int currentPopulation = UnitManager.Instance.GetCurrentPopulation();
		if (currentPopulation == -1)
		{
			return false;
		}
		int populationCap = BuildingManager.Instance.GetPopulationCap();
		if (currentPopulation + num > populationCap)
		{
			if ((bool)GameErrors.Instance)
			{
				if (Type == eBuildingType.SHIPYARD)
				{
					GameErrors.Instance.SetError(eGameError.ERROR_POPULATION_CAP_SHIPS);
				}
				else
				{
					GUIManager.Instance.ShowGameErrorText("UnitLimitReached");
					GameErrors.Instance.SetError(eGameError.ERROR_POPULATION_CAP_UNITS);
				}
			}
			return false;
		}
		return true;
	}

	public void UpdateQueueNotification()
	{
		if (!string.IsNullOrEmpty(Id))
		{
			// Any queue notification already scheduled for this building is cancelled first.
			// Notifications are grouped under BQ_ plus the id.
			NotificationManager.Instance.CancelScheduledNotificationsByGroup("BQ_" + Id);
			int num = (int)GetTotalQueueTimeLeft().TotalSeconds;
			// Nothing is scheduled when 1 second or less is left, which includes an empty queue.
			if (num > 1)
			{
				NotificationManager.Instance.Schedule(num, Language.Get("NOTIFICATION_QUEUE_FINISHED"), "BQ_" + Id, 1);
			}
		}
	}

	public bool QueueUnit(UnitTypes unitType)
	{
		if (UnitQueue == null)
		{
			UnitQueue = new LinkedList<QueueItem>();
		}
		if (unitType == UnitTypes.NONE)
		{
			return false;
		}
		// Taverns queue units without the hire check and without paying. Outposts pay in gold;
		// every other type pays in rum.
		if (buildingType != eBuildingType.TAVERN)
		{
			if (!CanHire(unitType))
			{
				return false;
			}
			int unitPrice = UnitManager.Instance.GetUnitPrice(unitType);
			if (buildingType == eBuildingType.OUTPOST)
			{
				GameManager.Instance.SpendGold(unitPrice);
			}
			else
			{
				GameManager.Instance.SpendRum(unitPrice);
			}
			Debug.Log("Spending [" + unitPrice + "] on unittype [" + unitType + "]");
		}
		// Only an empty queue starts the clock. Units added behind a running head leave its finish
		// time alone.
		if (UnitQueue.Count == 0)
		{
			UnitQueueNextTime = NetworkManager.GetServerTime().AddSeconds(UnitManager.Instance.GetTrainingTime(unitType));
		}
		bool flag = false;
		// Merges into the existing entry for this type, even if it is not the last one; the struct
		// copy is written back to the node.
		for (LinkedListNode<QueueItem> linkedListNode = UnitQueue.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			QueueItem value = linkedListNode.Value;
			if (value.type == unitType)
			{
				value.amount++;
				linkedListNode.Value = value;
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			UnitQueue.AddLast(new QueueItem(unitType, 1));
		}
		if ((bool)BuildingManager.Instance)
		{
			BuildingManager.Instance.SetBuildingData(this);
		}
		UpdateQueueNotification();
		return true;
	}

	/// <summary>
	/// Releases one unit from the head if its population fits. It tells the mission, unit and
	/// daily-mission managers and every Building, then moves the timer on. It returns false, with
	/// NONE, for a null or empty queue, a missing manager or a full population. The timer itself is
	/// not checked here.
	/// </summary>
	public bool DeQueueUnit(out UnitTypes unitType)
	{
		unitType = UnitTypes.NONE;
		if (UnitQueue == null)
		{
			return false;
		}
		if (UnitQueue.Count == 0)
		{
			return false;
		}
		if (BuildingManager.Instance == null)
		{
			return false;
		}
		if (UnitManager.Instance == null)
		{
			return false;
		}
		QueueItem value = UnitQueue.First.Value;
		UnitTypes type = value.type;
		if (!CanFinishFirstInQueue())
		{
			return false;
		}
		MissionManager.Instance.UnitBuilt(type);
		UnitManager.Instance.UnitCreated(type);
		DailyMissionManager.Instance.UnitCreated(type, 1);
		unitType = type;
		foreach (Building instance in Building.AllInstances)
		{
			instance.UnitSpawned(type);
		}
		EventManager.Instance.AddAPIEvent(PirateEventCreator.TrainUnit("TrainingCenter", type.ToString(), false, UnitManager.Instance.GetUnitPrice(type)));
		value.amount--;
		if (value.amount <= 0)
		{
			UnitQueue.RemoveFirst();
		}
		else
		{
			UnitQueue.First.Value = value;
		}
		if (UnitQueue.Count > 0)
		{
			UnitTypes type2 = UnitQueue.First().type;
			Debug.Log("Unit ready. QC[" + UnitQueue.Count + "] Old QNT[" + UnitQueueNextTime.ToString() + "|" + UnitManager.Instance.GetTrainingTime(type2) + "] for unit [" + type2.ToString() + "]");
			// The next head's training time is added to the old finish time, not to now, so a late
			// call keeps the schedule: finish time T plus 30s gives T+30s even when called at
			// T+10s.
			UnitQueueNextTime = UnitQueueNextTime.AddSeconds(UnitManager.Instance.GetTrainingTime(type2));
			Debug.Log("New QueueNextTime = " + UnitQueueNextTime.ToString());
		}
		else
		{
			UnitQueueNextTime = NetworkManager.GetServerTime();
			Debug.Log("unit ready and NO remaining queue for unit. nextqueue = " + UnitQueueNextTime.ToString());
		}
		BuildingManager.Instance.SetBuildingData(this);
		UpdateQueueNotification();
		return true;
	}

	/// <summary>
	/// Releases the whole queue at once, with no population check here; CanFinishWholeQueue is the
	/// matching check. Amounts are summed per type into spawns. It returns false, with spawns null,
	/// under the same conditions as DeQueueUnit.
	/// </summary>
	public bool FinishQueue(out Dictionary<UnitTypes, int> spawns)
	{
		spawns = null;
		if (UnitQueue == null)
		{
			return false;
		}
		if (UnitQueue.Count == 0)
		{
			return false;
		}
		if (BuildingManager.Instance == null)
		{
			return false;
		}
		if (UnitManager.Instance == null)
		{
			return false;
		}
		spawns = new Dictionary<UnitTypes, int>(new UnitTypesComparer());
		foreach (QueueItem unitQueue in UnitQueue)
		{
			MissionManager.Instance.UnitBuilt(unitQueue.type, unitQueue.amount);
			DailyMissionManager.Instance.UnitCreated(unitQueue.type, unitQueue.amount);
			UnitManager.Instance.UnitCreated(unitQueue.type, unitQueue.amount);
			// Summing covers the same type appearing in more than one entry.
			if (!spawns.ContainsKey(unitQueue.type))
			{
				spawns.Add(unitQueue.type, unitQueue.amount);
			}
			else
			{
				Dictionary<UnitTypes, int> obj = spawns;
				Dictionary<UnitTypes, int> dictionary = obj;
				UnitTypes type = unitQueue.type;
				int num = dictionary[type];
				obj[unitQueue.type] = num + unitQueue.amount;
			}
		}
		foreach (Building instance in Building.AllInstances)
		{
			instance.UnitSpawned(spawns);
		}
		UnitQueue.Clear();
		UnitQueueNextTime = NetworkManager.GetServerTime();
		BuildingManager.Instance.SetBuildingData(this);
		UpdateQueueNotification();
		return true;
	}

	/// <summary>
	/// Population test for the head entry alone, with a requirement of 1 when stats are missing. On
	/// an empty queue it tests UnitTypes.NONE.
	/// </summary>
	public bool CanFinishFirstInQueue()
	{
		UnitTypes unitTypes = UnitTypes.NONE;
		if (UnitQueue != null && UnitQueue.Count > 0)
		{
			unitTypes = UnitQueue.First().type;
		}
		UnitStat unitStats = UnitManager.Instance.GetUnitStats(unitTypes);
		int num = 1;
		if (unitStats != null)
		{
			num = unitStats.populationRequirement;
		}
		int currentPopulation = UnitManager.Instance.GetCurrentPopulation(false);
		int populationCap = BuildingManager.Instance.GetPopulationCap();
		return currentPopulation + num <= populationCap;
	}

	/// <summary>
	/// Sums requirement times amount over all entries. Entries without stats add nothing here,
	/// unlike the default of 1 used in the single-unit checks. A null or empty queue always passes.
	/// </summary>
	public bool CanFinishWholeQueue()
	{
		if (UnitQueue == null || UnitQueue.Count <= 0)
		{
			return true;
		}
		int num = 0;
		UnitTypes unitType = UnitTypes.NONE;
		foreach (QueueItem unitQueue in UnitQueue)
		{
			unitType = unitQueue.type;
			UnitStat unitStats = UnitManager.Instance.GetUnitStats(unitType);
			if (unitStats != null)
			{
				num += unitStats.populationRequirement * unitQueue.amount;
			}
		}
		int currentPopulation = UnitManager.Instance.GetCurrentPopulation();
		int populationCap = BuildingManager.Instance.GetPopulationCap();
		return currentPopulation + num <= populationCap;
	}

	/// <summary>
	/// index counts entries, not units. Refunds one unit's price through RestoreResource and
	/// removes one unit, dropping the entry when it reaches zero. An index past the end returns
	/// false.
	/// </summary>
	public bool RemoveFromQueue(int index)
	{
		if (UnitQueue == null)
		{
			return false;
		}
		if (UnitQueue.Count == 0)
		{
			return false;
		}
		LinkedListNode<QueueItem> linkedListNode = UnitQueue.First;
		int num = 0;
		while (linkedListNode != null)
		{
			LinkedListNode<QueueItem> next = linkedListNode.Next;
			if (num == index)
			{
				QueueItem value = linkedListNode.Value;
				int unitPrice = UnitManager.Instance.GetUnitPrice(value.type);
				GameManager.Instance.RestoreResource(unitPrice, toTargetInventory: false);
				Debug.Log("Returned [" + unitPrice + "] for unittype [" + value.type + "]");
				value.amount--;
				if (value.amount <= 0)
				{
					UnitQueue.Remove(linkedListNode);
				}
				else
				{
					linkedListNode.Value = value;
				}
				// The head's timer restarts from now with its full training time, even when the
				// unit removed came from a later entry.
				if (UnitQueue.Count > 0)
				{
					UnitTypes type = UnitQueue.First().type;
					UnitQueueNextTime = NetworkManager.GetServerTime().AddSeconds(UnitManager.Instance.GetTrainingTime(type));
				}
				else
				{
					UnitQueueNextTime = NetworkManager.GetServerTime();
				}
				UpdateQueueNotification();
				return true;
			}
			linkedListNode = next;
			num++;
		}
		return false;
	}

	/// <summary>
	/// Time until the head unit finishes, or zero when idle. It is rounded twice against one
	/// snapshot of now, as in GetRaidTimeLeft.
	/// </summary>
	public TimeSpan GetCurrentQueueTimeLeft()
	{
		TimeSpan timeSpan = default(TimeSpan);
		if (!IsTraining())
		{
			return timeSpan;
		}
		DateTime utcDateTimeNow = NetworkManager.GetServerTime();
		DateTime dateTime = utcDateTimeNow;
		NetworkManager instance = NetworkManager.Instance;
		timeSpan = instance.RoundToSeconds(UnitQueueNextTime, NetworkManager.GetServerTime());
		dateTime = dateTime.AddSeconds(timeSpan.TotalSeconds);
		timeSpan = NetworkManager.Instance.RoundToSeconds(dateTime, utcDateTimeNow);
		return timeSpan;
	}

	/// <summary>
	/// Time until the whole queue is done. The head adds what is left on UnitQueueNextTime, or its
	/// full training time when forceSkipCurrentQueueTime is set, plus the time for its other units;
	/// later entries count in full. Example: a head of 3 at 20s with 5s left, then 2 at 40s: 5 + 40
	/// + 80 = 125s.
	/// </summary>
	public TimeSpan GetTotalQueueTimeLeft(bool forceSkipCurrentQueueTime = false)
	{
		TimeSpan timeSpan = new TimeSpan(0, 0, 0);
		if (!IsTraining())
		{
			return timeSpan;
		}
		DateTime utcDateTimeNow = NetworkManager.GetServerTime();
		DateTime dateTime = utcDateTimeNow;
		double num = 0.0;
		int num2 = 0;
		foreach (QueueItem unitQueue in UnitQueue)
		{
			if (num2 == 0)
			{
				if (!forceSkipCurrentQueueTime)
				{
					timeSpan = NetworkManager.Instance.RoundToSeconds(UnitQueueNextTime, NetworkManager.GetServerTime());
					num += timeSpan.TotalSeconds;
				}
				else
				{
					num += (double)UnitManager.Instance.GetTrainingTime(unitQueue.type);
				}
				if (unitQueue.amount > 1)
				{
					num += (double)(UnitManager.Instance.GetTrainingTime(unitQueue.type) * (unitQueue.amount - 1));
				}
			}
			else
			{
				num += (double)(UnitManager.Instance.GetTrainingTime(unitQueue.type) * unitQueue.amount);
			}
			num2++;
		}
		dateTime = utcDateTimeNow.AddSeconds(num);
		return NetworkManager.Instance.RoundToSeconds(dateTime, utcDateTimeNow);
	}

	/// <summary>
	/// Full training time of everything queued, ignoring progress on the head. A blacksmith with an
	/// active boost reports the boost's time left instead, even with an empty queue.
	/// </summary>
	public TimeSpan GetTotalQueueTime()
	{
		TimeSpan timeSpan = new TimeSpan(0, 0, 0);
		if (buildingType == eBuildingType.BLACKSMITH && UnitManager.Instance.IsBoostActive())
		{
			return TimeSpan.FromSeconds(UnitManager.Instance.GetBoostTimeLeft());
		}
		if (!IsTraining())
		{
			return timeSpan;
		}
		DateTime utcDateTimeNow = NetworkManager.GetServerTime();
		DateTime dateTime = utcDateTimeNow;
		foreach (QueueItem unitQueue in UnitQueue)
		{
			dateTime = dateTime.AddSeconds(UnitManager.Instance.GetTrainingTime(unitQueue.type) * unitQueue.amount);
		}
		return NetworkManager.Instance.RoundToSeconds(dateTime, utcDateTimeNow);
	}

	public int GetNumUnitsInQueue(UnitTypes unitType)
	{
		if (UnitQueue == null)
		{
			return 0;
		}
		int num = 0;
		for (LinkedListNode<QueueItem> linkedListNode = UnitQueue.First; linkedListNode != null; linkedListNode = linkedListNode.Next)
		{
			QueueItem value = linkedListNode.Value;
			if (value.type == unitType)
			{
				num += value.amount;
			}
		}
		return num;
	}

	public bool Upgrading
	{
		get
		{
			return upgrading;
		}
		set
		{
			upgrading = value;
		}
	}

	public string Id
	{
		get
		{
			return buildingId;
		}
		set
		{
			// Setting the id also refreshes IdHash.
			buildingId = value;
			buildingIdHash = Animator.StringToHash(buildingId);
		}
	}

	public int IdHash => buildingIdHash;

	public eBuildingType Type
	{
		get
		{
			return buildingType;
		}
		set
		{
			buildingType = value;
		}
	}

	public int Level
	{
		get
		{
			return buildingLevel;
		}
		set
		{
			buildingLevel = value;
		}
	}

	public Vector3 Position;

	public Quaternion Rotation;

	public float RotationOffset
	{
		get
		{
			return buildingRotationOffset;
		}
		set
		{
			buildingRotationOffset = value;
		}
	}

	public int HitPoints
	{
		get
		{
			return buildingHitPoints;
		}
		set
		{
			buildingHitPoints = value;
		}
	}

	public int ItemStorageSpace
	{
		get
		{
			return itemStorageSpace;
		}
		set
		{
			itemStorageSpace = value;
		}
	}

	public float ItemAmount
	{
		get
		{
			return itemAmount;
		}
		set
		{
			itemAmount = value;
		}
	}

	public void SetItemAmount(float val)
	{
		itemAmount = val;
	}

	public int GoldStorageSpace
	{
		set
		{
			goldStorageSpace = value;
		}
	}

	/// <summary>
	/// With the bonus, the raw space is scaled by the gold storage bonus and truncated, e.g. 1000
	/// at 1.25 gives 1250. Zero returns early without touching BuildingManager.
	/// </summary>
	public int GetGoldStorageSpace(bool withBonus)
	{
		if (withBonus)
		{
			if (goldStorageSpace == 0)
			{
				return 0;
			}
			return (int)((float)goldStorageSpace * BuildingManager.Instance.GetGoldStorageBonus());
		}
		return goldStorageSpace;
	}

	public int GoldAmount => goldAmount;

	public void SetGoldAmount(int amount)
	{
		goldAmount = amount;
	}

	/// <summary>
	/// Fills up to the cap with the bonus applied and returns what did not fit. With 900 stored and
	/// a cap of 1000, adding 250 stores 1000 and returns 150. Returns 0 when everything fits.
	/// </summary>
	public int AddGold(int amount)
	{
		int goldStorageSpace = GetGoldStorageSpace(true);
		if (goldAmount + amount > goldStorageSpace)
		{
			int result = goldAmount + amount - goldStorageSpace;
			goldAmount = goldStorageSpace;
			Debug.Log("Added [" + amount + "] gold to [" + buildingType + "] but could only fit [" + result + "]");
			return result;
		}
		goldAmount += amount;
		Debug.Log("Added [" + amount + "] gold to [" + buildingType + "]");
		return 0;
	}

	/// <summary>
	/// Takes what is there and returns the shortfall: with 100 stored, removing 150 leaves 0 and
	/// returns 50.
	/// </summary>
	public int RemoveGold(int amount)
	{
		if (goldAmount - amount < 0)
		{
			int result = Mathf.Abs(goldAmount - amount);
			goldAmount = 0;
			Debug.Log("Removed [" + amount + "] gold from [" + buildingType + "] but could only pull [" + result + "]");
			return result;
		}
		goldAmount -= amount;
		Debug.Log("Removed [" + amount + "] gold from [" + buildingType + "]");
		return 0;
	}

	/// <summary>
	/// Unlike gold, the getter always applies the rum storage bonus; the setter stores the raw
	/// value.
	/// </summary>
	public int RumStorageSpace
	{
		get
		{
			if (rumStorageSpace == 0)
			{
				return 0;
			}
			return (int)((float)rumStorageSpace * BuildingManager.Instance.GetRumStorageBonus());
		}
		set
		{
			rumStorageSpace = value;
		}
	}

	public int RumAmount => rumAmount;

	public void SetRumAmount(int amount)
	{
		rumAmount = amount;
	}

	/// <summary>
	/// Same overflow rule as AddGold, against the rum space with the bonus applied.
	/// </summary>
	public int AddRum(int amount)
	{
		int rumStorageSpace = RumStorageSpace;
		if (rumAmount + amount > rumStorageSpace)
		{
			int result = rumAmount + amount - rumStorageSpace;
			rumAmount = rumStorageSpace;
			Debug.Log("Added [" + amount + "] rum to [" + buildingType + "] but could only fit [" + result + "]");
			return result;
		}
		rumAmount += amount;
		Debug.Log("Added [" + amount + "] rum to [" + buildingType + "]");
		return 0;
	}

	/// <summary>
	/// Same shortfall rule as RemoveGold.
	/// </summary>
	public int RemoveRum(int amount)
	{
		if (rumAmount - amount < 0)
		{
			int result = Mathf.Abs(rumAmount - amount);
			rumAmount = 0;
			Debug.Log("Removed [" + amount + "] rum from [" + buildingType + "] but could only pull [" + result + "]");
			return result;
		}
		rumAmount -= amount;
		Debug.Log("Removed [" + amount + "] rum from [" + buildingType + "]");
		return 0;
	}
}

using System;

/// <summary>
/// An entry of the mad alchemist's queue, brewing or upgrading: which consumable, to which level
/// or how many, and when it started and ends. UnitManager's brew and upgrade events hand it to
/// their listeners.
/// </summary>
public class ConsumableQueueItem
{
	public PowerupType type;
	public int level;
	public int amount;
	public DateTime startTime;
	public DateTime endTime;
}

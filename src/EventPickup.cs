using UnityEngine;

/// <summary>
/// Pickup of a running event (found in raided buildings instead of a treasure while the event is
/// on); it is set up from the building's level and collected like any pickup.
/// </summary>
public class EventPickup : Pickup
{
}

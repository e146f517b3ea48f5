/*
 * Records a pickup collection during play so it can be replayed later. The constructor stores the
 * pickup as an index into the shared record, along with the reward amount and the pickup type.
 * Save and Load move these three values through JSON. Execute resolves the index back to an object
 * and replays its collection effect.
 */
using UnityEngine;

public class CollectPickupEvent : ReplayEvent
{
	private int		objectIndex;		//index in record;
	private int		reward;				//rum amount
	private int		pickupType;			//pickup type

	#region Constructors
	public CollectPickupEvent(GameObject obj, int reward, int pickupType)
	{
		// Only the index is kept, not the GameObject, so a saved event can find its object again
		// through the record when replayed.
		this.objectIndex	= m_Record.GetIndexByObject(obj);
		this.reward			= reward;
		this.pickupType		= pickupType;
	}

	public CollectPickupEvent(JSONObject value)
	{
		Load(value);
	}

	#endregion

	#region Overrides
	public override void Execute ()
	{
		GameObject obj = m_Record.GetObjectByIndex(objectIndex);
		// An object that is missing or has no Pickup component is logged and the event is skipped
		// rather than thrown.
		if (obj == null || obj.GetComponent<Pickup>() == null)
		{
			Debug.LogError(GetType() + " > execute error! Cannot find Pickup. Id: "+objectIndex+" Please check!");
			return;	
		}

		Pickup pickup	= obj.GetComponent<Pickup>();
		pickup.CollectFX(this.reward, this.pickupType);
	}

	public override JSONObject Save()
	{
		JSONObject data		= base.Save();
		data.AddField("Id", objectIndex);
		data.AddField("reward", reward);
		data.AddField("pickupType", pickupType);

		return data;
	}

	public override bool Load(JSONObject data)
	{
		// Fields are only read after the base event data loads successfully; otherwise they keep
		// their defaults.
		if (base.Load(data) == false)
			return false;
		// An absent Id loads as -1, while an absent reward or pickupType falls back to 0.
		this.objectIndex	= data.HasField("Id")		? (int)data["Id"].n		: -1;
		this.reward			= data.HasField("reward")	? (int)data["reward"].n	: 0;
		this.pickupType		= data.HasField("pickupType") ? (int)data["pickupType"].n	: 0;
		return true;
	}
	
	public override string DebugPrint ()
	{
		return GetType()  +" > Id: "+objectIndex;
	}
	#endregion
}

using UnityEngine;

/// <summary>
/// Daily mission counting rum collected toward the rarity's requirement.
/// </summary>
public class CollectRumDailyMission : BaseDailyMission
{
	#region Constructor

	/// <summary>
	/// Initializes a new instance of the <see cref="CollectRumDailyMission"/> class.
	/// </summary>
	public CollectRumDailyMission()
	{ 
	}

	#endregion
	#region Public

	public override bool DailyMissionCompleted
	{
		get
		{ 
			// Complete once progress reaches the requirement; further collection still adds to
			// progress.
			if(_progress >= Rarity._requirement)
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Determines whether this instance is usable.
	/// </summary>
	/// <returns><c>true</c> if this instance is usable; otherwise, <c>false</c>.</returns>
	public override bool DailyMissionAvailable()
	{ 
		return true;
	}

	/// <summary>
	/// Adds the rum collected.
	/// </summary>
	/// <param name="amount">Amount.</param>
	public override void AddRumCollected(int amount)
	{
		// Hidden missions ignore collected rum and are not marked as modified.
		if (!_visible)
		{
			return;
		}
		_modified = true;
		_progress += amount;
	}

	#endregion
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A place set in the scene where a building of a type goes by default (for example where a
/// tutorial has the player put a tower). GetDefaultTransformFor finds the one for a type.
/// </summary>
public class DefaultBuildingLocation : MonoBehaviour
{
	public eBuildingType buildingType;

	private static List<DefaultBuildingLocation> s_Locations = new List<DefaultBuildingLocation>();

	void OnEnable()
	{
		if (!s_Locations.Contains(this))
		{
			s_Locations.Add(this);
		}
	}

	void OnDisable()
	{
		s_Locations.Remove(this);
	}

	/// <summary>
	/// Gives the position and rotation of the default place for the type, and its scale when
	/// useScale is set; false, with the values untouched, when the scene has none.
	/// </summary>
	public static bool GetDefaultTransformFor(eBuildingType type, ref Vector3 position, ref Quaternion rotation, ref Vector3 scale, bool useScale)
	{
		for (int i = 0; i < s_Locations.Count; i++)
		{
			DefaultBuildingLocation location = s_Locations[i];
			if (location == null || location.buildingType != type)
			{
				continue;
			}
			Transform t = location.transform;
			position = t.position;
			rotation = t.rotation;
			if (useScale)
			{
				scale = t.localScale;
			}
			return true;
		}
		return false;
	}
}

/// <summary>
/// Holds one building requirement as a type plus two integer values, each read and written through
/// a plain property; a writable static version number sits alongside.
/// </summary>
public class BuildingRequirement
{
	public static int BUILDING_REQUIREMENT_VERSION = 1;
	
	eBuildingRequirementType requirementType;
	int requirementValue;
	int requirementValue2;
	
	public eBuildingRequirementType RequirementType
	{
		get{ return requirementType; }
		set{ requirementType = value; }
	}
	
	public int RequirementValue
	{
		get{ return requirementValue; }
		set{ requirementValue = value; }
	}

	public int RequirementValue2
	{
		get{ return requirementValue2; }
		set{ requirementValue2 = value; }
	}

}

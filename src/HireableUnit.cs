/// <summary>
/// A unit that a building level lets the player hire; NONE until its type is read.
/// </summary>
public class HireableUnit
{
	private UnitTypes m_UnitType = UnitTypes.NONE;

	public UnitTypes UnitType
	{
		get { return m_UnitType; }
		set { m_UnitType = value; }
	}
}

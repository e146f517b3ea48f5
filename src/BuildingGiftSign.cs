/*
 * A building that opens its building window when a touch is released and it is not being moved; a
 * press does nothing.
 */
using UnityEngine;

public class BuildingGiftSign : Building {
	[HideInInspector]
	public Item m_Item = null;

	public override void Start()
	{
		base.Start();
	}

	public override void Press(TouchableObject touch)
	{
	}

	public override void Release(TouchableObject touch)
	{
		if (!Moving)
		{
			OpenBuildingWindow();
		}
	}
}

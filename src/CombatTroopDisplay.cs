using UnityEngine;

/// <summary>
/// One troop in a troop list: the unit's icon and its count. Its users fill both widgets.
/// </summary>
public class CombatTroopDisplay : MonoBehaviour
{
	public UISprite _icon;
	public UILabel _label;
}

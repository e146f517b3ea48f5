using UnityEngine;

/// <summary>
/// Marks an object of the map that clears the fog of war around it, within radius, while it is
/// active (for example a colony that has been unlocked).
/// </summary>
public class FOWRevealer : MonoBehaviour
{
	public bool isActive = false;
	public float radius = 10f;
}

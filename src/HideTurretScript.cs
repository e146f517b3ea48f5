using UnityEngine;

/// <summary>
/// Marker a tutorial puts on a turret while the turret fights the tutorial's attackers; Remove takes
/// it off again.
/// </summary>
public class HideTurretScript : MonoBehaviour
{
	public void Remove()
	{
		Destroy(this);
	}
}

/*
 * Marks a flythrough camera waypoint in the editor and, when it is selected, has the controller
 * found under its parent draw its gizmos.
 */
using UnityEngine;

public class FlythoughWaypoint : MonoBehaviour
{		
	
	public Vector3 CurrentPosition { get { return transform.position; } }
	
	private void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "flythrough.png", true);
	}
	
	private void OnDrawGizmosSelected()
	{
		((FlythoughController)transform.parent.GetComponentInChildren(typeof(FlythoughController))).DrawGizmoStuff();
	}
}

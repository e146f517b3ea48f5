using UnityEngine;

/// <summary>
/// Camera fly-through along the waypoints (FlythoughWaypoint) that are children of its parent, in
/// their order; DrawGizmoStuff draws the route in the editor.
/// </summary>
public class FlythoughController : MonoBehaviour
{
	public Color routeColor = Color.yellow;

	private Transform[] GetWaypoints()
	{
		Transform root = transform.parent != null ? transform.parent : transform;
		FlythoughWaypoint[] waypoints = root.GetComponentsInChildren<FlythoughWaypoint>();
		Transform[] result = new Transform[waypoints.Length];
		for (int i = 0; i < waypoints.Length; i++)
		{
			result[i] = waypoints[i].transform;
		}
		return result;
	}

	public void DrawGizmoStuff()
	{
		Transform[] waypoints = GetWaypoints();
		for (int i = 1; i < waypoints.Length; i++)
		{
			Debug.DrawLine(waypoints[i - 1].position, waypoints[i].position, routeColor, 0f, true);
		}
	}
}

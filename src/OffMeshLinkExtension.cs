using UnityEngine;

/// <summary>
/// Helpers for off-mesh links.
/// </summary>
public static class OffMeshLinkExtension
{
	/// <summary>
	/// The end of the link (start or end transform) nearest to position on the ground plane; the
	/// end transform on a tie; null without a link or ends.
	/// </summary>
	public static Transform GetClosestLink(OffMeshLink link, Vector3 position)
	{
		if (link == null)
		{
			return null;
		}
		Transform start = link.startTransform;
		Transform end = link.endTransform;
		if (start == null)
		{
			return end;
		}
		if (end == null)
		{
			return start;
		}
		return SqrDistance2D(start.position, position) < SqrDistance2D(end.position, position) ? start : end;
	}

	private static float SqrDistance2D(Vector3 a, Vector3 b)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return dx * dx + dz * dz;
	}
}

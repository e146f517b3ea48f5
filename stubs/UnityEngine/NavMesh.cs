// Stands in for UnityEngine.NavMesh: the navigation mesh queries. The stand-in has no baked mesh: all the ground is open and walkable, so a point samples as itself and a path is the straight line.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class NavMesh
	{
		// Unity's built-in areas; the project's own area names get the slots 3..31 in the order they are
		// first asked for, as the project's navigation settings would list them.
		private static readonly Dictionary<string, int> s_Areas = new Dictionary<string, int>
		{
			{ "Walkable", 0 },
			{ "Not Walkable", 1 },
			{ "Jump", 2 }
		};
		private static int s_NextArea = 3;
		private static float s_AvoidancePredictionTime = 2f;
		private static int s_PathfindingIterationsPerFrame = 100;

		public static float avoidancePredictionTime
		{
			get { return s_AvoidancePredictionTime; }
			set { s_AvoidancePredictionTime = value; }
		}

		public static int pathfindingIterationsPerFrame
		{
			get { return s_PathfindingIterationsPerFrame; }
			set { s_PathfindingIterationsPerFrame = value; }
		}

		/// <summary>The index of a navigation area; -1 for an empty name or when all 32 areas are taken.</summary>
		public static int GetAreaFromName(string areaName)
		{
			if (string.IsNullOrEmpty(areaName))
			{
				return -1;
			}
			lock (s_Areas)
			{
				int area;
				if (s_Areas.TryGetValue(areaName, out area))
				{
					return area;
				}
				if (s_NextArea > 31)
				{
					return -1;
				}
				area = s_NextArea++;
				s_Areas.Add(areaName, area);
				return area;
			}
		}

		/// <summary>The nearest point of the mesh within maxDistance: on open ground, the point itself.</summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit(sourcePosition);
			return maxDistance >= 0f && areaMask != 0;
		}

		/// <summary>The path between two points: on open ground, the straight line, complete.</summary>
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
		{
			if (areaMask == 0)
			{
				path.SetStraight(null);
				return false;
			}
			path.SetStraight(new Vector3[] { sourcePosition, targetPosition });
			return true;
		}
	}
}

/*
 * Holds the polygon that defines where squads may spawn and answers geometry questions about it.
 * Start gathers the child transforms whose names contain Node, in child order, as the polygon
 * corners. IsPointInside, PointOnEdge and GetRetreatTargetPoint all read that list in the XZ plane
 * and refuse to work with fewer than four corners. The enabled zone registers itself as the static
 * instance. It shows its renderer only in hostile levels, or once the game switches from visiting
 * to attacking.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnZone : MonoBehaviour
{
    /// <summary>
    /// Set by the most recently enabled zone and cleared only by that same zone when it is
    /// disabled. It can be null, and Spawner checks for that before spawning.
    /// </summary>
    public static SpawnZone instance;
    #region cached components
    public Transform cachedTransform
    {
        get
        {
            if (!_cachedTransform)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }
    Transform _cachedTransform;

    public GameObject cachedGameObject
    {
        get
        {
            if (!_cachedGameObject)
            {
                _cachedGameObject = gameObject;
            }
            return _cachedGameObject;
        }
    }
    GameObject _cachedGameObject;
    #endregion

    /// <summary>
    /// Corner order matters: consecutive entries form the edges, and the last entry connects back
    /// to the first.
    /// </summary>
    private List<Transform> nodes = new List<Transform>();

    void OnEnable()
    {
        instance = this;
        GameManager.onChangedFromVisitToAttack += OnLevelChanged;
    }

    void OnDisable()
    {
        if (instance == this)
        {
            instance = null;
        }
        GameManager.onChangedFromVisitToAttack -= OnLevelChanged;
    }

    void OnLevelChanged()
    {
        SetVisible(true);
    }
    
    // Use this for initialization
    void Start ()
    {
        nodes.Clear();
        foreach (Transform node in cachedTransform)
        {
            if (node.name.Contains("Node"))
            {
                nodes.Add(node);
            }
        }

        // With no current level, or a non-hostile one, the zone stays hidden until the
        // visit-to-attack event shows it.
        if (GameManager.Instance.CurrentLevel == null)
        {
            SetVisible(false);
            return;
        }

        if (GameManager.Instance.CurrentLevel.IsHostile() == false)
        {
            SetVisible(false);
            return;
        }

        SetVisible(true);
	}

    public void SetVisible(bool visible)
    {
        GetComponent<Renderer>().enabled = visible;
    }

    // Returns true if the point 'testPoint' is inside the region.
    public bool IsPointInside(Vector3 testPoint)
    {
        if (nodes.Count < 4)
        {
            Debug.LogError("NOT ENOUGH SPAWN NODES");
            return false;
        }

        int nodeCount = nodes.Count;
        bool inside = false;

        // Even-odd ray test: a ray from the point toward +x toggles inside at each edge it
        // crosses. The half-open z check skips edges parallel to x, so the division never sees
        // equal z values. Example: take corners (0,0), (10,0), (10,10), (0,10) and the point
        // (5,5). Only the edge at x=10 lies ahead of the point, giving one toggle, so the point is
        // inside.
        for (int i = 0, j = nodeCount - 1; i < nodeCount; j = i++)
        {
            // NOTE: We only check the x and z coords because the y coord for the 'm_Nodes' list element is useless like 0
            //	as the polygon preset prefab has y ~ 500 & some z coord is also 500; hence we use x & z ccords.

            Vector3 nodeI = nodes[i].position;
            Vector3 nodeJ = nodes[j].position;
            if (((nodeI.z <= testPoint.z && testPoint.z < nodeJ.z) ||
                (nodeJ.z <= testPoint.z && testPoint.z < nodeI.z)) &&
                (testPoint.x < (nodeJ.x - nodeI.x) * (testPoint.z - nodeI.z) / (nodeJ.z - nodeI.z) + nodeI.x))
            {
                inside = !inside;
            }
        }

        return inside;
    }

    public Vector3 PointOnEdge(Vector3 point)
    {
        if (nodes.Count < 4)
        {
            Debug.LogError("NOT ENOUGH SPAWN NODES");
            return cachedTransform.position;
        }

        int i;
        float dist;
        Vector3 pointOnLine = Vector3.zero;
        dist = Mathf.Infinity;
        // The edges are scanned in two loops split at half, and together they cover edges 0-1
        // through (n-2)-(n-1). The closing edge from the last node back to node 0 is tested last.
        int half = nodes.Count / 2;

        for (i = 1; i < half; i++)
        {
            Vector3 a = nodes[i - 1].position;
            Vector3 b = nodes[i].position;

            Vector3 closestPointOnLine = ProjectPointOnLineSegment(a, b, point);
            // Squared 2D distances pick the same nearest edge as true distances, without needing a
            // square root.
            float distToLine = ToolKit.SqrDistance2D(closestPointOnLine, point);

            if (distToLine < dist)
            {
                pointOnLine = closestPointOnLine;
                dist = distToLine;
            }
        }

        for (i = half; i <= nodes.Count; i++)
        {
            Vector3 a = nodes[i - 1].position;
            Vector3 b = nodes[i % nodes.Count].position;

            Vector3 closestPointOnLine = ProjectPointOnLineSegment(a, b, point);
            float distToLine = ToolKit.SqrDistance2D(closestPointOnLine, point);

            if (distToLine < dist)
            {
                pointOnLine = closestPointOnLine;
                dist = distToLine;
            }
        }

        return pointOnLine;
    }

    public Vector4 GetRetreatTargetPoint(Vector3 fromPoint)
    {
        if (nodes.Count < 4)
        {
            Debug.LogError("NOT ENOUGH SPAWN NODES");
            return cachedTransform.position;
        }

        Vector3 firstTeamMeanPos;
        Vector3 secondTeamMeanPos;

        // Corners 0 to half-1 form the first group and corners half to the end form the second.
        // secondHalf starts at 1 because nodes[half] is already added. With six corners, nodes 0-2
        // and nodes 3-5 each average three positions.
        int half = nodes.Count / 2;
        int secondHalf = 1;

        firstTeamMeanPos = nodes[0].position;
        secondTeamMeanPos = nodes[half].position;

        int i;
        for (i = 1; i < nodes.Count; i++)
        {
            if (i < half)
            {
                firstTeamMeanPos += nodes[i].position;
            }
            else if (i > half)
            {
                secondHalf++;
                secondTeamMeanPos += nodes[i].position;
            }
        }

        if (half > 0)
        {
            firstTeamMeanPos /= half;
        }
        if (secondHalf > 0)
        {
            secondTeamMeanPos /= secondHalf;
        }

        // The farther of the two group centres is returned, as a Vector4 whose w is set to 0 by
        // the implicit conversion.
        if (ToolKit.SqrDistance2D(fromPoint, firstTeamMeanPos) > ToolKit.SqrDistance2D(fromPoint, secondTeamMeanPos))
        {
            return firstTeamMeanPos;
        }
        else
        {
            return secondTeamMeanPos;
        }
    }

    public static Vector3 ProjectPointOnLine(Vector3 lineStart, Vector3 lineDir, Vector3 pointOnLine)
    {
        Vector3 lineStartToPoint = pointOnLine - lineStart;
        float dot = Vector3.Dot(lineStartToPoint, lineDir);

        return lineStart + lineDir * dot;
    }

    /// <summary>
    /// Projects onto the infinite line, then clamps to lineStart or lineEnd when the projection
    /// falls outside the segment. A zero-length segment gives a zero direction, so the projection
    /// is lineStart, side 1 is returned, and the result is lineStart.
    /// </summary>
    public static Vector3 ProjectPointOnLineSegment(Vector3 lineStart, Vector3 lineEnd, Vector3 pointOnLine)
    {
        Vector3 lineDir = lineEnd - lineStart;
        Vector3 point = ProjectPointOnLine(lineStart, lineDir.normalized, pointOnLine);

        int sideWhichSideOfLineSeg = PointOnWhichSideOfLineSegment(lineStart, lineEnd, point);
        if (sideWhichSideOfLineSeg == 0)
        {
            return point;
        }
        else if (sideWhichSideOfLineSeg == 1)
        {
            return lineStart;
        }
        else if (sideWhichSideOfLineSeg == 2)
        {
            return lineEnd;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Returns 0 inside the segment, 1 when the point is at or behind lineStart (dot not positive)
    /// and 2 past lineEnd. Example with the segment (0,0,0)-(4,0,0): the point (2,0,0) gives 0,
    /// (-1,0,0) gives 1 and (5,0,0) gives 2.
    /// </summary>
    public static int PointOnWhichSideOfLineSegment(Vector3 lineStart, Vector3 lineEnd, Vector3 pointOnLine)
    {
        Vector3 lineDir = lineEnd - lineStart;
        Vector3 lineStartToPoint = pointOnLine - lineStart;
        float dot = Vector3.Dot(lineStartToPoint, lineDir);

        if (dot > 0f)
        {
            if (lineStartToPoint.magnitude <= lineDir.magnitude)
            {
                // point lies between lineStart & lineEnd 
                return 0;
            }
            else
            {
                // point is on the left of lineEnd
                return 2;
            }
        }
        else
        {
            // point is on the right of lineStart
            return 1;
        }
    }
}

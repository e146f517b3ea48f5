/*
 * Builds a procedural base mesh for a building footprint: a flat rounded rectangle in the XZ plane
 * with a low skirt around its edge. CreateArc makes one fan-shaped corner sector as MeshData and
 * can also spawn its own object. CreateBaseMesh calls CreateArc four times, using index offsets so
 * the sectors can be concatenated. It then appends edge strips, a centre rectangle and three rings
 * of wall and lip geometry, and packs everything into one Mesh. OnDrawGizmos outlines either the
 * serialized bound or the renderer's bounds in the scene view.
 */
using System.Collections.Generic;
using UnityEngine;

// ReSharper disable once CheckNamespace
[ExecuteInEditMode]
public class BuildingBaseCreater : MonoBehaviour
{
    private Vector3 _upDir;

    private Vector3 _rightDir;

    private Vector3 _forwardDir;

    private Vector3[] _normals;

    private Vector2[] _uv1;

    /// <summary>
    ///     RoundCap划分个数
    /// </summary>
    public int Rounding = 3;

    /// <summary>
    ///     RoundCap半径
    /// </summary>
    public float Radius = 0.3f;

    /// <summary>
    ///     基座高度
    /// </summary>
    public float Height = 0.025f;

    /// <summary>
    ///     基座材质
    /// </summary>
    public Material BaseMaterial;

    /// <summary>
    ///     最终尺寸
    /// </summary>
    public Bounds bound;

    // Use this for initialization
    private void Start()
    {
        if (!Application.isPlaying)
            return;
    }

    /// <summary>
    /// Builds a circular sector in the XZ plane at y=0: segments+1 rim vertices spread evenly from
    /// startAngle over arcAngle (both in degrees), then one centre vertex, fanned into segments
    /// triangles. indexOffset is added to every index but not to any position, so the result is
    /// meant to be appended after indexOffset existing vertices in a larger buffer.
    /// </summary>
    private MeshData CreateArc(int segments, float radius, Vector2 center, float arcAngle, float startAngle, bool createObject, int indexOffset)
    {
        // A floor of two keeps the final triangle's rim indices (segments-1, segments)
        // non-negative; with zero segments it would reference index -1.
        segments = Mathf.Max(segments, 2);
        int triangle;
        Mesh mesh;
        int i;
        MeshFilter meshFilter;
        float angle;
        float cos;
        float sin;
        GameObject arcObject;
        float step;

        var arc = new MeshData
        {
            Vertices = new List<Vector3>(segments + 1),
            Uvs = new List<Vector2>(segments + 1),
            Indices = new List<int>(segments * 3)
        };

        // Angles are clamped to 0..360 degrees and turned into radians via /180 then *PI. Example:
        // segments 3, arcAngle 90 and startAngle 90 give step PI/6 and a start of PI/2, so the rim
        // vertices sit at 90°, 120°, 150° and 180°.
        arcAngle = Mathf.Clamp(arcAngle, 0, 360);
        arcAngle /= 180f;
        startAngle = Mathf.Clamp(startAngle, 0, 360);
        startAngle /= 180f;
        step = arcAngle * Mathf.PI / segments;
        startAngle = startAngle * Mathf.PI;
        for (i = 0; i < segments + 1; i++)
        {
            angle = i * step + startAngle;
            cos = Mathf.Cos(angle);
            sin = Mathf.Sin(angle);
            arc.Vertices.Add(new Vector3(radius * cos + center.x, 0, radius * sin + center.y));
            // The unit circle is mapped into 0..1 and then multiplied by radius, so UV size grows
            // with the arc.
            arc.Uvs.Add(new Vector2(cos * 0.5f + 0.5f, sin * 0.5f + 0.5f) * radius);
        }

        // The centre vertex sits at local index segments+1 and is the hub of every triangle in the
        // fan.
        arc.Vertices.Add(new Vector3(center.x, 0, center.y));
        arc.Uvs.Add(new Vector2(0.5f, 0.5f) * radius);

        // This emits segments-1 triangles of the form (centre, i, i+1). The triangle after the
        // loop closes the fan with (centre, segments-1, segments), for segments triangles in all.
        for (triangle = 0; triangle < segments - 1; triangle++)
        {
            arc.Indices.Add(segments + 1 + indexOffset);
            arc.Indices.Add(triangle + indexOffset);
            arc.Indices.Add(triangle + 1 + indexOffset);
        }

        arc.Indices.Add(segments + 1 + indexOffset);
        arc.Indices.Add(segments - 1 + indexOffset);
        arc.Indices.Add(segments + indexOffset);

        // A standalone object is only built when there is no offset, because offset indices would
        // point past this arc's own vertices. The 180° turn about X mirrors Z and flips the face
        // to the other side.
        if (createObject && indexOffset == 0)
        {
            arcObject = new GameObject("Whale");
            meshFilter = (MeshFilter)arcObject.AddComponent(typeof(MeshFilter));
            arcObject.AddComponent(typeof(MeshRenderer));

            mesh = new Mesh();
            mesh.vertices = arc.Vertices.ToArray();
            mesh.uv = arc.Uvs.ToArray();
            mesh.SetIndices(arc.Indices.ToArray(), MeshTopology.Triangles, 0);
            meshFilter.GetComponent<Renderer>().material = BaseMaterial;
            meshFilter.mesh = mesh;
            meshFilter.transform.Rotate(new Vector3(180, 0, 0));
        }
        return arc;
    }

    /// <summary>
    /// Appends geometry in a fixed order (corner sectors, four edge quads, centre quad, three
    /// rings), because each later index is computed from Vertices.Count at that moment. halfSize is
    /// the half extent of the inner rectangle whose corners are the arc centres, so the top outline
    /// reaches radius beyond it.
    /// </summary>
    private Mesh CreateBaseMesh(int segments, float radius, Vector2 halfSize)
    {
        // Both half extents are floored at 0.01 so the inner rectangle and the quads built on it
        // never collapse to zero width.
        halfSize.x = Mathf.Max(halfSize.x, 0.01f);
        halfSize.y = Mathf.Max(halfSize.y, 0.01f);
        int quadrant, i, j, flip, ringStart;
        float angle, cos, sin, step, startAngle, outerRadius;
        Vector2 sign, offset;
        Mesh mesh = null;
        Vector3[] normals;
        Vector3 normal;
        MeshData arc;
        MeshData data;

        data = new MeshData
        {
            Vertices = new List<Vector3>(4 * segments + 20),
            Uvs = new List<Vector2>(4 * segments + 20),
            Indices = new List<int>(segments * 3 * 4 + 30)
        };

        sign = Vector2.one;

        // Quadrants 0 to 3 visit the corners (+x,+z), (-x,+z), (-x,-z), (+x,-z). sign.y is set to
        // -1 from quadrant 2 on and is never reset inside the loop, which is what quadrants 2 and
        // 3 need. The start angle of 90*quadrant points each sector outward from its corner.
        for (quadrant = 0; quadrant < 4; quadrant++)
        {
            if (quadrant >= 2)
                sign.y = -1;
            if (quadrant == 2 || quadrant == 1)
                sign.x = -1;
            else
                sign.x = 1;
            // Each arc adds segments+2 vertices, so quadrant*(segments+2) equals the number of
            // vertices already in data when this arc is appended.
            arc = CreateArc(segments, radius, Vector2.Scale(halfSize, sign), 90, 90 * quadrant, false, quadrant * (segments + 2));

            data.Vertices.AddRange(arc.Vertices);
            data.Uvs.AddRange(arc.Uvs);
            data.Indices.AddRange(arc.Indices);
        }


        // Fills the +x side between the two right corner centres, spanning x from halfSize.x to
        // halfSize.x+radius. Its triangles use Count-4..Count-1, so they touch only the four
        // vertices just added.
        data.Vertices.Add(new Vector3(halfSize.x, 0, halfSize.y));
        data.Vertices.Add(new Vector3(halfSize.x + radius, 0, halfSize.y));

        data.Vertices.Add(new Vector3(halfSize.x, 0, -halfSize.y));
        data.Vertices.Add(new Vector3(halfSize.x + radius, 0, -halfSize.y));


        // These UVs are XZ positions halved, a different scale from the radius-scaled arc UVs.
        data.Uvs.Add(new Vector2(halfSize.x, halfSize.y) * 0.5f);
        data.Uvs.Add(new Vector2(halfSize.x + radius, halfSize.y) * 0.5f);

        data.Uvs.Add(new Vector2(halfSize.x, -halfSize.y) * 0.5f);
        data.Uvs.Add(new Vector2(halfSize.x + radius, -halfSize.y) * 0.5f);


        // Relative to the quad's first vertex this emits (0,2,1) and (2,3,1). The edge quads and
        // the centre quad below all use this same pattern.
        data.Indices.Add(data.Vertices.Count - 4);
        data.Indices.Add(data.Vertices.Count - 2);
        data.Indices.Add(data.Vertices.Count - 3);

        data.Indices.Add(data.Vertices.Count - 2);
        data.Indices.Add(data.Vertices.Count - 1);
        data.Indices.Add(data.Vertices.Count - 3);


        // Fills the -x side, mirroring the right strip.
        data.Vertices.Add(new Vector3(-halfSize.x - radius, 0, halfSize.y));
        data.Vertices.Add(new Vector3(-halfSize.x, 0, halfSize.y));

        data.Vertices.Add(new Vector3(-halfSize.x - radius, 0, -halfSize.y));
        data.Vertices.Add(new Vector3(-halfSize.x, 0, -halfSize.y));


        data.Uvs.Add(new Vector2(-halfSize.x - radius, halfSize.y) * 0.5f);
        data.Uvs.Add(new Vector2(-halfSize.x, halfSize.y) * 0.5f);

        data.Uvs.Add(new Vector2(-halfSize.x - radius, -halfSize.y) * 0.5f);
        data.Uvs.Add(new Vector2(-halfSize.x, -halfSize.y) * 0.5f);

        data.Indices.Add(data.Vertices.Count - 4);
        data.Indices.Add(data.Vertices.Count - 2);
        data.Indices.Add(data.Vertices.Count - 3);

        data.Indices.Add(data.Vertices.Count - 2);
        data.Indices.Add(data.Vertices.Count - 1);
        data.Indices.Add(data.Vertices.Count - 3);


        // Fills the -z side between the two lower corner centres, reaching radius below
        // -halfSize.y.
        data.Vertices.Add(new Vector3(halfSize.x, 0, -halfSize.y));
        data.Vertices.Add(new Vector3(halfSize.x, 0, -halfSize.y - radius));

        data.Vertices.Add(new Vector3(-halfSize.x, 0, -halfSize.y));
        data.Vertices.Add(new Vector3(-halfSize.x, 0, -halfSize.y - radius));


        data.Uvs.Add(new Vector2(halfSize.x, -halfSize.y) * 0.5f);
        data.Uvs.Add(new Vector2(halfSize.x, -halfSize.y - radius) * 0.5f);

        data.Uvs.Add(new Vector2(-halfSize.x, -halfSize.y) * 0.5f);
        data.Uvs.Add(new Vector2(-halfSize.x, -halfSize.y - radius) * 0.5f);

        data.Indices.Add(data.Vertices.Count - 4);
        data.Indices.Add(data.Vertices.Count - 2);
        data.Indices.Add(data.Vertices.Count - 3);

        data.Indices.Add(data.Vertices.Count - 2);
        data.Indices.Add(data.Vertices.Count - 1);
        data.Indices.Add(data.Vertices.Count - 3);


        // Fills the +z side, reaching radius beyond halfSize.y.
        data.Vertices.Add(new Vector3(halfSize.x, 0, halfSize.y + radius));
        data.Vertices.Add(new Vector3(halfSize.x, 0, halfSize.y));

        data.Vertices.Add(new Vector3(-halfSize.x, 0, halfSize.y + radius));
        data.Vertices.Add(new Vector3(-halfSize.x, 0, halfSize.y));


        data.Uvs.Add(new Vector2(halfSize.x, halfSize.y + radius) * 0.5f);
        data.Uvs.Add(new Vector2(halfSize.x, halfSize.y) * 0.5f);

        data.Uvs.Add(new Vector2(-halfSize.x, halfSize.y + radius) * 0.5f);
        data.Uvs.Add(new Vector2(-halfSize.x, halfSize.y) * 0.5f);

        data.Indices.Add(data.Vertices.Count - 4);
        data.Indices.Add(data.Vertices.Count - 2);
        data.Indices.Add(data.Vertices.Count - 3);

        data.Indices.Add(data.Vertices.Count - 2);
        data.Indices.Add(data.Vertices.Count - 1);
        data.Indices.Add(data.Vertices.Count - 3);


        // Fills the inner rectangle itself, the area bounded by the four arc centres.
        data.Vertices.Add(new Vector3(halfSize.x, 0, halfSize.y));
        data.Vertices.Add(new Vector3(halfSize.x, 0, -halfSize.y));

        data.Vertices.Add(new Vector3(-halfSize.x, 0, halfSize.y));
        data.Vertices.Add(new Vector3(-halfSize.x, 0, -halfSize.y));

        data.Uvs.Add(new Vector2(halfSize.x, halfSize.y) * 0.5f);
        data.Uvs.Add(new Vector2(halfSize.x, -halfSize.y) * 0.5f);

        data.Uvs.Add(new Vector2(-halfSize.x, halfSize.y) * 0.5f);
        data.Uvs.Add(new Vector2(-halfSize.x, -halfSize.y) * 0.5f);

        data.Indices.Add(data.Vertices.Count - 4);
        data.Indices.Add(data.Vertices.Count - 2);
        data.Indices.Add(data.Vertices.Count - 3);

        data.Indices.Add(data.Vertices.Count - 2);
        data.Indices.Add(data.Vertices.Count - 1);
        data.Indices.Add(data.Vertices.Count - 3);
        // Builds the inner side wall. For each corner, segments+1 angles each add a pair of
        // vertices at radius: one at y=-Height and one at y=0. That gives 8*(segments+1) ring
        // vertices. ringStart is Count-1, so the first ring vertex is ringStart+1, which is what
        // the j+1 in the strip indexing expects.
        step = (Mathf.PI / 2) / segments;
        ringStart = data.Vertices.Count - 1;
        // sign must be reset because the previous corner loop left it at (1,-1).
        sign = Vector2.one;
        for (quadrant = 0; quadrant < 4; quadrant++)
        {
            if (quadrant >= 2)
                sign.y = -1;
            if (quadrant == 2 || quadrant == 1)
                sign.x = -1;
            else
                sign.x = 1;
            startAngle = quadrant * 0.5f * Mathf.PI;

            offset = Vector2.Scale(halfSize, sign);

            for (i = 0; i < segments + 1; i++)
            {
                angle = i * step + startAngle;
                cos = Mathf.Cos(angle);
                sin = Mathf.Sin(angle);

                data.Vertices.Add(new Vector3(radius * cos + offset.x, -Height, radius * sin + offset.y));
                data.Vertices.Add(new Vector3(radius * cos + offset.x, 0, radius * sin + offset.y));
                // Each pair's UVs are taken from the x and y of the vertices just added.
                data.Uvs.Add(new Vector2(data.Vertices[data.Vertices.Count - 1].x, data.Vertices[data.Vertices.Count - 1].y));
                data.Uvs.Add(new Vector2(data.Vertices[data.Vertices.Count - 2].x, data.Vertices[data.Vertices.Count - 2].y));
            }
        }

        flip = 0;
        // Stitches a triangle strip. With N new vertices, Count-ringStart-1 equals N, so the loop
        // runs N-2 times and each triangle uses three consecutive vertices. The flip swaps vertex
        // order on every other triangle so the whole strip keeps one facing. Example: segments 3
        // gives N=32 and 30 triangles.
        for (j = 0; j < data.Vertices.Count - ringStart - 3; j++)
        {
            if (flip == 0)
            {
                data.Indices.Add(j + 1 + ringStart);
                data.Indices.Add(j + 3 + ringStart);
                data.Indices.Add(j + 2 + ringStart);
                flip = 1;
            }
            else
            {
                data.Indices.Add(j + 3 + ringStart);
                data.Indices.Add(j + 1 + ringStart);
                data.Indices.Add(j + 2 + ringStart);
                flip = 0;
            }
        }

        // Two closing triangles join the last pair (Count-2, Count-1) back to the first pair
        // (ringStart+1, ringStart+2), sealing the ring.
        data.Indices.Add(2 + ringStart);
        data.Indices.Add(data.Vertices.Count - 1);
        data.Indices.Add(1 + ringStart);

        data.Indices.Add(data.Vertices.Count - 1);
        data.Indices.Add(data.Vertices.Count - 2);
        data.Indices.Add(1 + ringStart);

        // Builds a flat lip at y=-Height, between outerRadius (radius+0.05) and radius, with the
        // outer vertex first in each pair. Its UVs use x and z because the lip is horizontal.
        step = (Mathf.PI / 2) / segments;
        ringStart = data.Vertices.Count - 1;
        sign = Vector2.one;
        outerRadius = radius + 0.05f;
        for (quadrant = 0; quadrant < 4; quadrant++)
        {
            if (quadrant >= 2)
                sign.y = -1;
            if (quadrant == 2 || quadrant == 1)
                sign.x = -1;
            else
                sign.x = 1;
            startAngle = quadrant * 0.5f * Mathf.PI;

            offset = Vector2.Scale(halfSize, sign);

            for (i = 0; i < segments + 1; i++)
            {
                angle = i * step + startAngle;
                cos = Mathf.Cos(angle);
                sin = Mathf.Sin(angle);

                data.Vertices.Add(new Vector3(outerRadius * cos + offset.x, -Height, outerRadius * sin + offset.y));
                data.Vertices.Add(new Vector3(radius * cos + offset.x, -Height, radius * sin + offset.y));
                data.Uvs.Add(new Vector2(data.Vertices[data.Vertices.Count - 1].x, data.Vertices[data.Vertices.Count - 1].z));
                data.Uvs.Add(new Vector2(data.Vertices[data.Vertices.Count - 2].x, data.Vertices[data.Vertices.Count - 2].z));
            }
        }

        // Uses the same alternating strip and closing pair as the inner wall, with ringStart reset
        // to the current end of the buffer.
        flip = 0;
        for (j = 0; j < data.Vertices.Count - ringStart - 3; j++)
        {
            if (flip == 0)
            {
                data.Indices.Add(j + 1 + ringStart);
                data.Indices.Add(j + 3 + ringStart);
                data.Indices.Add(j + 2 + ringStart);
                flip = 1;
            }
            else
            {
                data.Indices.Add(j + 3 + ringStart);
                data.Indices.Add(j + 1 + ringStart);
                data.Indices.Add(j + 2 + ringStart);
                flip = 0;
            }
        }

        data.Indices.Add(2 + ringStart);
        data.Indices.Add(data.Vertices.Count - 1);
        data.Indices.Add(1 + ringStart);

        data.Indices.Add(data.Vertices.Count - 1);
        data.Indices.Add(data.Vertices.Count - 2);
        data.Indices.Add(1 + ringStart);


        // Builds the outer wall at outerRadius, from y=2*Height down to -Height. It reuses
        // outerRadius set by the lip block, so that block must run first.
        step = (Mathf.PI / 2) / segments;
        ringStart = data.Vertices.Count - 1;
        sign = Vector2.one;
        for (quadrant = 0; quadrant < 4; quadrant++)
        {
            if (quadrant >= 2)
                sign.y = -1;
            if (quadrant == 2 || quadrant == 1)
                sign.x = -1;
            else
                sign.x = 1;
            startAngle = quadrant * 0.5f * Mathf.PI;

            offset = Vector2.Scale(halfSize, sign);

            for (i = 0; i < segments + 1; i++)
            {
                angle = i * step + startAngle;
                cos = Mathf.Cos(angle);
                sin = Mathf.Sin(angle);

                data.Vertices.Add(new Vector3(outerRadius * cos + offset.x, Height * 2, outerRadius * sin + offset.y));
                data.Vertices.Add(new Vector3(outerRadius * cos + offset.x, -Height, outerRadius * sin + offset.y));
                data.Uvs.Add(new Vector2(data.Vertices[data.Vertices.Count - 1].x, data.Vertices[data.Vertices.Count - 1].y));
                data.Uvs.Add(new Vector2(data.Vertices[data.Vertices.Count - 2].x, data.Vertices[data.Vertices.Count - 2].y));
            }
        }
        flip = 0;

        for (j = 0; j < data.Vertices.Count - ringStart - 3; j++)
        {
            if (flip == 0)
            {
                data.Indices.Add(j + 1 + ringStart);
                data.Indices.Add(j + 3 + ringStart);
                data.Indices.Add(j + 2 + ringStart);
                flip = 1;
            }
            else
            {
                data.Indices.Add(j + 3 + ringStart);
                data.Indices.Add(j + 1 + ringStart);
                data.Indices.Add(j + 2 + ringStart);
                flip = 0;
            }
        }

        data.Indices.Add(2 + ringStart);
        data.Indices.Add(data.Vertices.Count - 1);
        data.Indices.Add(1 + ringStart);

        data.Indices.Add(data.Vertices.Count - 1);
        data.Indices.Add(data.Vertices.Count - 2);
        data.Indices.Add(1 + ringStart);

        // Every vertex gets the same normal (0,0,1), whatever way its face points.
        normals = new Vector3[data.Vertices.Count];

        normal = new Vector3(0, 0, 1);
        for (i = 0; i < data.Vertices.Count; i++)
        {
            normals[i] = normal;
        }
        // A new Mesh uses 16-bit indices by default. The vertex count,
        // 4*(segments+2)+20+24*(segments+1), must stay under 65536 unless the index format is
        // changed.
        mesh = new Mesh();
        mesh.vertices = data.Vertices.ToArray();
        mesh.uv = data.Uvs.ToArray();
        mesh.SetIndices(data.Indices.ToArray(), MeshTopology.Triangles, 0);
        mesh.normals = normals;
        return mesh;
    }

    /// <summary>
    /// When bound has non-zero extents, its center is treated as an offset from transform.position
    /// and is drawn unrotated and unscaled. Otherwise the renderer's world bounds are drawn, which
    /// requires a Renderer on the same object.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (bound.extents != Vector3.zero)
            Gizmos.DrawWireCube(bound.center + transform.position, bound.size);
        else
        {
            Bounds bouns = GetComponent<Renderer>().bounds;
            Gizmos.DrawWireCube(bouns.center, GetComponent<Renderer>().bounds.extents * 2);
        }
    }

    /// <summary>
    /// Growable buffers shared by the builders. Each builder adds one UV per vertex, keeping
    /// Vertices and Uvs the same length, and Indices holds triangle triplets into Vertices.
    /// </summary>
    private struct MeshData
    {
        public List<Vector3> Vertices;

        public List<Vector2> Uvs;

        public List<int> Indices;
    }
}

/*
 * Each frame, casts a ray from the collider's center along a light direction and measures the
 * distance to the nearest surface. The direction is the light source's forward vector, or straight
 * down when no light is set. Setting bCreateDebugPlane makes the next Update build a "ShadowPlane"
 * quad at that hit, sized from the collider bounds plus size. The quad is aligned to the hit
 * normal and parented to this object, and the flag is then cleared. Runs in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NextGenBlobShadow : MonoBehaviour
{
	public GameObject lightSource;

	public bool bCreateDebugPlane;

	private Vector3 dir = Vector3.down;

	public float size = 3f;

	public Vector2 UVScale = Vector2.zero;

	public Vector2 UVOffset = Vector2.zero;

	private void Start()
	{
		if (lightSource != null)
		{
			dir = lightSource.transform.forward;
		}
		BoxCollider component = GetComponent<BoxCollider>();
		if (component == null)
		{
			base.gameObject.AddComponent<BoxCollider>();
		}
		if (component != null)
		{
			// Example: a box size.y of 1 with local scale y of 1.5 gives size 3.
			size = component.size.y * base.transform.localScale.y * 2f;
		}
	}

	private void Awake()
	{
		BoxCollider component = GetComponent<BoxCollider>();
		if (component == null)
		{
			base.gameObject.AddComponent<BoxCollider>();
		}
		if (component != null)
		{
			size = component.size.y * base.transform.localScale.y * 2f;
		}
	}

	private void Update()
	{
		RaycastHit hitInfo = default(RaycastHit);
		float num = 0f;
		if (lightSource != null)
		{
			dir = lightSource.transform.forward;
		}
		Bounds bounds = GetComponent<Collider>().bounds;
		// With no hit, num stays 0, so the plane is placed at the bounds center.
		if (Physics.Raycast(bounds.center, dir, out hitInfo))
		{
			num = hitInfo.distance;
		}
		if (bCreateDebugPlane)
		{
			bCreateDebugPlane = false;
			GameObject gameObject = new GameObject("ShadowPlane");
			gameObject.AddComponent<MeshRenderer>();
			MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
			meshFilter.mesh = CreateMeshPlane();
			gameObject.transform.position = GetComponent<Collider>().bounds.center + dir * num;
			// Because the quad's local extent is one unit, scaling by bounds plus size sets its
			// world size; bounds x 2 with size 3 gives width 5.
			gameObject.transform.localScale = Vector3.Scale(gameObject.transform.localScale, base.gameObject.GetComponent<Collider>().bounds.size + new Vector3(size, size, size));
			gameObject.transform.forward = hitInfo.normal;
			// Rotating 90° about local x turns the quad's up axis onto the hit normal, so the
			// plane lies flat on the surface.
			gameObject.transform.Rotate(Vector3.right, 90f);
			// Lifts the plane 0.03 along that normal so it sits just above the surface.
			gameObject.transform.position = gameObject.transform.position + gameObject.transform.up * 0.03f;
			gameObject.transform.parent = base.transform;
		}
	}

	private Mesh CreateMeshPlane()
	{
		int num = 0;
		Mesh mesh = new Mesh();
		mesh.name = "ShadowPlane";
		int num2 = 4;
		Vector3[] array = new Vector3[num2];
		Vector2[] array2 = new Vector2[num2];
		int[] array3 = new int[6];
		num = 0;
		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 2; j++)
			{
				// Four vertices on a unit grid in the XZ plane, centered on the origin, with UVs
				// from 0 to 0.5.
				array[num] = new Vector3((float)j - 0.5f, 0f, (float)i - 0.5f);
				array2[num++] = new Vector2((float)j * 0.5f, (float)i * 0.5f);
			}
		}
		num = 0;
		int num3 = 0;
		int num4 = 0;
		// Indices 0,2,1 and 2,3,1 form the two triangles of the quad.
		array3[num] = num3 * 2 + num4;
		array3[num + 1] = (num3 + 1) * 2 + num4;
		array3[num + 2] = num3 * 2 + num4 + 1;
		array3[num + 3] = (num3 + 1) * 2 + num4;
		array3[num + 4] = (num3 + 1) * 2 + num4 + 1;
		array3[num + 5] = num3 * 2 + num4 + 1;
		mesh.vertices = array;
		mesh.uv = array2;
		mesh.uv2 = array2;
		mesh.uv2 = array2;
		mesh.triangles = array3;
		mesh.RecalculateNormals();
		return mesh;
	}
}

using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Runs in the editor so toggling the inspector flags rebuilds the mesh without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class CreatePlanarMesh : MonoBehaviour
{

	List<Transform> controlPoints = new List<Transform>();
	public bool GenerateMesh;
	public bool Reset;
	public bool bContiniousUpdate;
	
	// Use this for initialization
	void Start()
	{
		// Disabled once play starts, so the rebuild loop in Update only runs in the editor.
		if(Application.isPlaying)
		{
			this.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// Children without a MeshRenderer are the control points; they are renamed 0, 1, 2… in
		// hierarchy order, which is the order vertices are laid out row by row.
		controlPoints.Clear();
		int idx = 0;
		foreach(Transform t in this.transform)
		{
			if(t.GetComponent<MeshRenderer>() == null)
			{
				controlPoints.Add(t);
				t.name = "" + idx++;
			}
		}
		
		// Reset destroys the shared mesh asset before the filter, so the mesh is not left
		// orphaned.
		if(Reset)
		{
			MeshFilter mf = this.GetComponent<MeshFilter>();
			if(mf != null)
			{
				if(mf.sharedMesh != null)
				{
					DestroyImmediate(mf.sharedMesh);
				}
				DestroyImmediate(mf);
			}
			Reset = false;
		}
		if(GenerateMesh || bContiniousUpdate)
		{
			//Apply to meshFilter and Mesh Collider
			MeshFilter mf = this.GetComponent<MeshFilter>();
			if(mf == null)
			{
				mf = this.gameObject.AddComponent<MeshFilter>();
			}
			if(mf.sharedMesh == null)
			{
				mf.sharedMesh = CreateMesh(null);
			}
			else
			{
				mf.sharedMesh = CreateMesh(mf.sharedMesh);
				
			}
			MeshCollider mc = this.GetComponent<MeshCollider>();
			if(mc == null)
			{
				mc = this.gameObject.AddComponent<MeshCollider>();
			}
			// The collider reuses the filter's mesh only when it has none yet; otherwise its
			// existing mesh is rebuilt in place.
			if(mc.sharedMesh == null && mf.sharedMesh != null)
			{
				mc.sharedMesh = mf.sharedMesh;
			}
			else
			{
				mc.sharedMesh = CreateMesh(mc.sharedMesh);
			}
			GenerateMesh = false;
			
		}
		
	}
	
	
	void OnDrawGizmos()
	{
		
		foreach (Transform child in controlPoints) {
			Gizmos.DrawSphere(child.transform.position, .5F);
		}
		
	}
	
	Mesh CreateMesh(Mesh mesh)
	{
		if(mesh == null)
		{
			mesh = new Mesh();
		}
		
		// Half the points form one row. For 8 points: nCol = 4, row = 8/4 = 2, giving a 4x2 grid.
		// Fewer than 2 points makes nCol zero and the division throws.
		int nCol = controlPoints.Count/2;
		int row = controlPoints.Count / nCol;
		List<Vector3> lVertex = new List<Vector3>(nCol*row); 
		List<Vector2> lUV = new List<Vector2>(nCol*row);
		int idx = 0;
		for(int r = 0; r < row; ++r)
		{
			for(int c = 0; c < nCol; ++c,++idx)
			{
				// Vertices are stored relative to this object's position so the mesh follows the
				// object.
				lVertex.Add(controlPoints[idx].position - transform.position);
				// UVs are whole grid coordinates, so a texture repeats once per cell.
				lUV.Add(new Vector2(c,r));
			}
		}
		int len = (controlPoints.Count -1) * (controlPoints.Count -1);
		List<int> lIndex = new List<int>(len * 6);
		// Each grid cell becomes two triangles sharing the (r+1,c) to (r,c+1) diagonal.
		for(int r = 0; r < row -1; ++r)
		{
			for(int c = 0; c < nCol-1; ++c)
			{			
				lIndex.Add(r*nCol+c);
				lIndex.Add((r+1)*nCol+c);
				lIndex.Add(r*nCol+c+1);
				lIndex.Add((r+1)*nCol+c);
				lIndex.Add((r+1)*nCol+c+1);
				lIndex.Add(r*nCol+c+1);
			}
		}
		
		mesh.vertices = lVertex.ToArray();
		mesh.triangles = lIndex.ToArray();
		mesh.uv = lUV.ToArray();
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		mesh.Optimize();
		mesh.MarkDynamic();	
		
		return mesh;	
	}
	
}

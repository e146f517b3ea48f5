using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the meshes of an object's children as one: OptimizeChildren takes the children's mesh
/// renderers into the merged set (their own renderers are switched off and the merged drawing
/// stands for them). SetVisible shows or hides one child's part, RemoveMesh takes a child out of
/// the set again and gives it back its own renderers.
/// </summary>
public class MeshMerger : MonoBehaviour
{
	private class MergedPart
	{
		public GameObject owner;
		public List<Renderer> renderers = new List<Renderer>();
		public bool visible = true;
	}

	private readonly List<MergedPart> m_Parts = new List<MergedPart>();
	private bool m_Merged;

	public bool IsMerged
	{
		get { return m_Merged; }
	}

	/// <summary>
	/// The number of renderers drawn through the merged set.
	/// </summary>
	public int MergedRendererCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < m_Parts.Count; i++)
			{
				if (m_Parts[i].visible)
					count += m_Parts[i].renderers.Count;
			}
			return count;
		}
	}

	/// <summary>
	/// Takes every mesh renderer below this object into the merged set (with includeInactive also
	/// those of inactive children) and tells the buildings and units below that they are merged.
	/// </summary>
	public void OptimizeChildren(bool includeInactive)
	{
		MeshFilter[] filters = GetComponentsInChildren<MeshFilter>(includeInactive);
		for (int i = 0; i < filters.Length; i++)
		{
			MeshFilter filter = filters[i];
			if (filter == null)
				continue;
			Renderer renderer = filter.GetComponent<Renderer>();
			if (renderer == null || !renderer.enabled)
				continue;

			MergedPart part = GetPart(OwnerOf(filter.gameObject), true);
			if (!part.renderers.Contains(renderer))
				part.renderers.Add(renderer);
			renderer.enabled = false;
		}

		Building[] buildings = GetComponentsInChildren<Building>(includeInactive);
		for (int i = 0; i < buildings.Length; i++)
			buildings[i].SetMerged(this);

		BaseSoldierAI[] units = GetComponentsInChildren<BaseSoldierAI>(includeInactive);
		for (int i = 0; i < units.Length; i++)
			units[i].SetMerged(this);

		m_Merged = true;
	}

	/// <summary>
	/// Shows or hides the merged part of the object.
	/// </summary>
	public void SetVisible(GameObject owner, bool visible)
	{
		MergedPart part = GetPart(owner, false);
		if (part != null)
			part.visible = visible;
	}

	/// <summary>
	/// Takes the object's part out of the merged set; its own renderers draw it again.
	/// </summary>
	public void RemoveMesh(GameObject owner)
	{
		MergedPart part = GetPart(owner, false);
		if (part == null)
			return;

		m_Parts.Remove(part);
		for (int i = 0; i < part.renderers.Count; i++)
		{
			if (part.renderers[i] != null)
				part.renderers[i].enabled = part.visible;
		}
	}

	// The building or unit a renderer belongs to; the renderer's own object otherwise.
	private GameObject OwnerOf(GameObject go)
	{
		Building building = go.GetComponentInParent<Building>();
		if (building != null)
			return building.gameObject;
		BaseSoldierAI unit = go.GetComponentInParent<BaseSoldierAI>();
		if (unit != null)
			return unit.gameObject;
		return go;
	}

	private MergedPart GetPart(GameObject owner, bool create)
	{
		for (int i = 0; i < m_Parts.Count; i++)
		{
			if (m_Parts[i].owner == owner)
				return m_Parts[i];
		}
		if (!create || owner == null)
			return null;

		MergedPart part = new MergedPart();
		part.owner = owner;
		m_Parts.Add(part);
		return part;
	}
}

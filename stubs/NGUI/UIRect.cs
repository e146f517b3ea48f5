// Stands in for the UI widget plug-in's UIRect: the base of widgets and panels (alpha, cached object and transform, edge anchors).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>
	/// Ties one edge of the rectangle to a target: the edge lies at 'relative' (0 = the target's
	/// left/bottom edge, 1 = its right/top edge) of the target, plus 'absolute' pixels. A value,
	/// so that a copied widget has anchors of its own.
	/// </summary>
	public struct AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint(float relative)
		{
			target = null;
			this.relative = relative;
			absolute = 0;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public GameObject cachedGameObject { get { return gameObject; } }

	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }

	/// <summary>Marks the rectangle (and, if asked, every widget below it) as needing a redraw.</summary>
	public virtual void Invalidate(bool includeChildren)
	{
		if (!includeChildren) return;
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
		if (widgets == null) return;
		for (int i = 0; i < widgets.Length; ++i)
			if (widgets[i] != null && widgets[i] != this) widgets[i].MarkAsChanged();
	}

	/// <summary>Re-reads the anchors' targets; an anchor whose target is gone is dropped.</summary>
	public void ResetAnchors()
	{
		CheckTarget(ref leftAnchor);
		CheckTarget(ref rightAnchor);
		CheckTarget(ref bottomAnchor);
		CheckTarget(ref topAnchor);
	}

	/// <summary>Moves the anchored edges to where their targets now are.</summary>
	public void UpdateAnchors()
	{
		if (leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target)
			OnAnchor();
	}

	protected virtual void OnAnchor() { }

	static void CheckTarget(ref AnchorPoint anchor)
	{
		// A destroyed target compares equal to null: the anchor lets go of it.
		if (anchor.target == null) anchor.target = null;
	}

	/// <summary>
	/// The target's rectangle in the space of 'space' (its widget's corners, or just its position
	/// when it has no widget): x = left, y = bottom, z = right, w = top.
	/// </summary>
	protected static Vector4 GetTargetRect(Transform target, Transform space)
	{
		UIWidget widget = target.GetComponent<UIWidget>();
		if (widget == null)
		{
			Vector3 p = ToSpace(space, target.position);
			return new Vector4(p.x, p.y, p.x, p.y);
		}
		Vector3[] corners = widget.worldCorners;
		Vector3 min = ToSpace(space, corners[0]);
		Vector3 max = min;
		for (int i = 1; i < corners.Length; ++i)
		{
			Vector3 c = ToSpace(space, corners[i]);
			min = Vector3.Min(min, c);
			max = Vector3.Max(max, c);
		}
		return new Vector4(min.x, min.y, max.x, max.y);
	}

	static Vector3 ToSpace(Transform space, Vector3 world)
	{
		return space != null ? space.InverseTransformPoint(world) : world;
	}
}

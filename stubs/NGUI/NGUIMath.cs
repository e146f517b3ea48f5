// Stands in for the UI widget plug-in's NGUIMath: the bounds of the widgets under a transform, seen from another transform.
using UnityEngine;

public static class NGUIMath
{
	/// <summary>Bounds of the widgets under 'content', in the space of 'content' itself.</summary>
	internal static Bounds CalculateRelativeWidgetBounds(Transform content)
	{
		return CalculateRelativeWidgetBounds(content, content);
	}

	/// <summary>
	/// Bounds, in the space of 'relativeTo', of every enabled widget on 'content' and its active
	/// children. With no widget: an empty box at the content's position.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
		bool any = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		if (widgets != null)
		{
			for (int i = 0; i < widgets.Length; ++i)
			{
				UIWidget w = widgets[i];
				if (w == null || !w.enabled || !w.gameObject.activeInHierarchy) continue;
				Vector3[] corners = w.worldCorners;
				for (int j = 0; j < corners.Length; ++j)
				{
					Vector3 c = relativeTo.InverseTransformPoint(corners[j]);
					if (!any)
					{
						min = c;
						max = c;
						any = true;
					}
					else
					{
						min = Vector3.Min(min, c);
						max = Vector3.Max(max, c);
					}
				}
			}
		}
		if (!any) return new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);
		return new Bounds((min + max) * 0.5f, max - min);
	}

	/// <summary>Moves a scrolled panel by 'relative' and its clip area back by as much, so the contents scroll under a fixed window.</summary>
	internal static void MovePanel(Transform t, UIPanel panel, Vector3 relative)
	{
		t.localPosition = t.localPosition + relative;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
		}
	}

	/// <summary>
	/// The move that puts the contents' left edge (horizontal) and/or top edge (vertical) on the
	/// clip area's; zero for a panel that does not clip or has no widgets.
	/// </summary>
	internal static Vector3 StartOffset(Transform t, UIPanel panel, bool horizontal, bool vertical)
	{
		if (panel == null || !panel.hasClipping) return Vector3.zero;
		Bounds b = CalculateRelativeWidgetBounds(t, t);
		if (b.size.x == 0f && b.size.y == 0f) return Vector3.zero;
		Vector4 clip = panel.finalClipRegion;
		float x = horizontal ? (clip.x - clip.z * 0.5f) - b.min.x : 0f;
		float y = vertical ? (clip.y + clip.w * 0.5f) - b.max.y : 0f;
		return new Vector3(x, y, 0f);
	}

	/// <summary>True when the contents are larger than the clip area along an axis they may move on.</summary>
	internal static bool ContentExceedsClip(Transform t, UIPanel panel, bool horizontal, bool vertical)
	{
		if (panel == null || !panel.hasClipping) return false;
		Bounds b = CalculateRelativeWidgetBounds(t, t);
		Vector4 clip = panel.finalClipRegion;
		return (horizontal && b.size.x > clip.z) || (vertical && b.size.y > clip.w);
	}
}

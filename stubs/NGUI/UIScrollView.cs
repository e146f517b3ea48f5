// Stands in for the UI widget plug-in's UIScrollView: scrolls the widgets under a clipping panel by moving the panel and its clip area the opposite way.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public Movement movement = Movement.Horizontal;

	UIPanel mPanel;

	/// <summary>The panel on the same object.</summary>
	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	bool canMoveHorizontally { get { return movement != Movement.Vertical; } }

	bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	/// <summary>True when the contents do not fit in the clip area along the direction of movement.</summary>
	public bool CanDrag
	{
		get { return NGUIMath.ContentExceedsClip(transform, panel, canMoveHorizontally, canMoveVertically); }
	}

	/// <summary>Scrolls the contents by 'relative' under the fixed clip area.</summary>
	public void MoveRelative(Vector3 relative)
	{
		NGUIMath.MovePanel(transform, panel, relative);
	}

	/// <summary>Scrolls back to the start: the contents' first (left or top) edge on the clip area's.</summary>
	public void ResetPosition()
	{
		Vector3 offset = NGUIMath.StartOffset(transform, panel, canMoveHorizontally, canMoveVertically);
		if (offset.x != 0f || offset.y != 0f) MoveRelative(offset);
	}
}

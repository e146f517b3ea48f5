// Stands in for the UI widget plug-in's UIDraggablePanel (the older scroll view): a clipping panel whose contents are dragged and scrolled back to the start.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollView.Movement movement = UIScrollView.Movement.Horizontal;

	UIPanel mPanel;
	bool mPressed;
	bool mDragging;

	UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	/// <summary>True while a press on the contents has moved them and not yet been let go.</summary>
	public bool IsDragging()
	{
		return mPressed && mDragging;
	}

	/// <summary>Scrolls back to the start: the contents' first (left or top) edge on the clip area's.</summary>
	public void ResetPosition()
	{
		Vector3 offset = NGUIMath.StartOffset(transform, panel, movement != UIScrollView.Movement.Vertical, movement != UIScrollView.Movement.Horizontal);
		if (offset.x != 0f || offset.y != 0f) NGUIMath.MovePanel(transform, panel, offset);
	}

	/// <summary>
	/// Scrolls so that the panel is back at the local position it had at some earlier time (taken
	/// from transform.localPosition), its clip area moving back with it.
	/// </summary>
	public void MoveToCR(Vector3 localPosition)
	{
		NGUIMath.MovePanel(transform, panel, localPosition - transform.localPosition);
	}

	/// <summary>A press on the contents starts (true) or ends (false).</summary>
	internal void Press(bool pressed)
	{
		mPressed = pressed;
		mDragging = false;
		if (pressed)
		{
			SpringPanel spring = GetComponent<SpringPanel>();
			if (spring != null) spring.enabled = false;
		}
	}

	/// <summary>The pressed contents are dragged by 'delta' pixels.</summary>
	internal void Drag(Vector2 delta)
	{
		if (!mPressed) return;
		Vector3 move = new Vector3(movement != UIScrollView.Movement.Vertical ? delta.x : 0f, movement != UIScrollView.Movement.Horizontal ? delta.y : 0f, 0f);
		if (move.x == 0f && move.y == 0f) return;
		mDragging = true;
		NGUIMath.MovePanel(transform, panel, move);
	}
}

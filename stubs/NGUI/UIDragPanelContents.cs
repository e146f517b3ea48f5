// Stands in for the UI widget plug-in's UIDragPanelContents: hands presses and drags on an item to the draggable panel it scrolls.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	UIDraggablePanel panel
	{
		get
		{
			if (draggablePanel == null) draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			return draggablePanel;
		}
	}

	protected void OnPress(bool pressed)
	{
		if (enabled && panel != null) panel.Press(pressed);
	}

	protected void OnDrag(Vector2 delta)
	{
		if (enabled && panel != null) panel.Drag(delta);
	}
}

// Stands in for the UI widget plug-in's UITable: lays its children out in a table whose columns and rows fit the children's widget bounds.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public enum Direction
	{
		Down,
		Up,
	}

	/// <summary>Children per row; 0 = all in one row.</summary>
	public int columns = 0;

	/// <summary>Down puts the first row at the top, Up at the bottom.</summary>
	public Direction direction = Direction.Down;

	/// <summary>Space around each cell, in pixels.</summary>
	public Vector2 padding = Vector2.zero;

	/// <summary>Order the children by name.</summary>
	public bool sorted = false;

	/// <summary>Leave inactive children out of the layout.</summary>
	public bool hideInactive = true;

	/// <summary>Set to lay the children out again on the next frame.</summary>
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>
	/// Places the children row by row: each column is as wide as its widest child and each row
	/// as high as its highest, with 'padding' around every cell.
	/// </summary>
	public void Reposition()
	{
		repositionNow = false;
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (hideInactive && (child == null || !child.gameObject.activeSelf)) continue;
			list.Add(child);
		}
		if (sorted) UIGrid.StableSort(list, delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
		if (list.Count == 0) return;

		int cols = columns > 0 ? Mathf.Min(columns, list.Count) : list.Count;
		int rows = (list.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];

		for (int i = 0; i < list.Count; ++i)
		{
			Transform child = list[i];
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(child);
			Vector3 s = child.localScale;
			float w = bounds[i].size.x * Mathf.Abs(s.x);
			float h = bounds[i].size.y * Mathf.Abs(s.y);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], w);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], h);
		}

		for (int i = 0; i < list.Count; ++i)
		{
			int col = i % cols;
			int row = i / cols;
			float x = padding.x;
			for (int c = 0; c < col; ++c) x += colWidth[c] + padding.x * 2f;
			float y = padding.y;
			for (int r = 0; r < row; ++r) y += rowHeight[r] + padding.y * 2f;

			Transform child = list[i];
			Vector3 s = child.localScale;
			Vector3 pos = child.localPosition;
			// The child's left edge goes on x; its top edge on -y (Down) or its bottom edge on y (Up).
			pos.x = x - bounds[i].min.x * s.x;
			pos.y = direction == Direction.Down ? -y - bounds[i].max.y * s.y : y - bounds[i].min.y * s.y;
			child.localPosition = pos;
		}
	}
}

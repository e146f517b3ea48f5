// Stands in for the UI widget plug-in's UIGrid: lays its children out in rows or columns of fixed-size cells.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	/// <summary>Horizontal fills a row from left to right, Vertical a column from top to bottom.</summary>
	public Arrangement arrangement = Arrangement.Horizontal;

	/// <summary>Cells in a row (or column) before the next one starts; 0 = no limit.</summary>
	public int maxPerLine = 0;

	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>Order the children by name (when no custom sort is given).</summary>
	public bool sorted = false;

	/// <summary>Leave inactive children out of the layout.</summary>
	public bool hideInactive = true;

	/// <summary>Order of the children; overrides 'sorted'.</summary>
	public Comparison<Transform> onCustomSort;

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

	/// <summary>The children to lay out, in layout order.</summary>
	List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (hideInactive && (child == null || !child.gameObject.activeSelf)) continue;
			list.Add(child);
		}
		if (onCustomSort != null) StableSort(list, onCustomSort);
		else if (sorted) StableSort(list, delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
		return list;
	}

	/// <summary>Insertion sort: children that compare equal keep their order.</summary>
	internal static void StableSort(List<Transform> list, Comparison<Transform> compare)
	{
		for (int i = 1; i < list.Count; ++i)
		{
			Transform item = list[i];
			int j = i - 1;
			while (j >= 0 && compare(list[j], item) > 0)
			{
				list[j + 1] = list[j];
				--j;
			}
			list[j + 1] = item;
		}
	}

	/// <summary>
	/// Places the children cell by cell from the grid's origin: cell (x, y) sits at
	/// (x * cellWidth, -y * cellHeight); each child keeps its depth.
	/// </summary>
	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		int x = 0;
		int y = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform child = list[i];
			Vector3 pos = child.localPosition;
			if (arrangement == Arrangement.Horizontal)
			{
				pos.x = cellWidth * x;
				pos.y = 0f - cellHeight * y;
			}
			else
			{
				pos.x = cellWidth * y;
				pos.y = 0f - cellHeight * x;
			}
			child.localPosition = pos;
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}

// Stand-in for NGUI's UITable: lays its children out in rows of `columns` cells, top to bottom.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	/// <summary>Cells per row; 0 puts every child in one row.</summary>
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	/// <summary>Orders the children by name before laying them out.</summary>
	public bool sorted = false;
	/// <summary>Set to lay the children out again on the next update.</summary>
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

	public List<Transform> children
	{
		get
		{
			List<Transform> list = new List<Transform>();
			Transform myTrans = transform;
			for (int i = 0; i < myTrans.childCount; ++i)
			{
				Transform child = myTrans.GetChild(i);
				if (child == null) continue;
				if (!child.gameObject.activeSelf) continue;
				list.Add(child);
			}
			if (sorted) list.Sort(delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
			return list;
		}
	}

	/// <summary>
	/// Places the children in a grid: each column as wide as its widest cell, each row as tall as
	/// its tallest, with padding between them. A cell's size is that of the largest widget in it
	/// (an NGUI 2 widget's size is its scale); a cell without widgets is 1 by 1.
	/// </summary>
	public void Reposition()
	{
		List<Transform> list = children;
		int count = list.Count;
		if (count == 0) return;

		int cols = (columns > 0) ? columns : count;
		int rows = (count + cols - 1) / cols;
		float[] widths = new float[cols];
		float[] heights = new float[rows];
		Vector2[] sizes = new Vector2[count];

		for (int i = 0; i < count; ++i)
		{
			Vector2 size = CellSize(list[i]);
			sizes[i] = size;
			int c = i % cols;
			int r = i / cols;
			if (size.x > widths[c]) widths[c] = size.x;
			if (size.y > heights[r]) heights[r] = size.y;
		}

		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols; ++c)
			{
				int i = r * cols + c;
				if (i >= count) break;
				Transform t = list[i];
				Vector3 pos = t.localPosition;
				t.localPosition = new Vector3(x, -y, pos.z);
				x += widths[c] + padding.x;
			}
			y += heights[r] + padding.y;
		}
	}

	Vector2 CellSize(Transform cell)
	{
		Vector2 size = new Vector2(1f, 1f);
		UIWidget[] widgets = cell.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < widgets.Length; ++i)
		{
			Vector3 s = widgets[i].transform.localScale;
			float w = Mathf.Abs(s.x);
			float h = Mathf.Abs(s.y);
			if (w > size.x) size.x = w;
			if (h > size.y) size.y = h;
		}
		return size;
	}
}

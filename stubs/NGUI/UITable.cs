// Stand-in for the NGUI UI toolkit: UITable, which lays its children out in columns, each cell as
// large as the widgets of its child, with padding between them.

using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public enum Direction
	{
		Down,
		Up,
	}

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;

	bool mStarted = false;

	void Start()
	{
		mStarted = true;
		Reposition();
	}

	void LateUpdate()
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
				Transform t = myTrans.GetChild(i);
				if (t != null && (!hideInactive || t.gameObject.activeSelf)) list.Add(t);
			}
			if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
			return list;
		}
	}

	/// <summary>
	/// Places the children row by row; each column is as wide and each row as tall as its largest cell,
	/// with padding as the gap between cells.
	/// </summary>
	public void Reposition()
	{
		if (!mStarted)
		{
			repositionNow = true;
			return;
		}

		List<Transform> list = children;
		int cols = columns > 0 ? columns : list.Count;
		if (cols == 0) return;
		int rows = (list.Count + cols - 1) / cols;

		Bounds[] bounds = new Bounds[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < list.Count; ++i)
		{
			// The child's widgets in the table's space, relative to the child's own position.
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, list[i]);
			b = new Bounds(b.center - list[i].localPosition, b.size);
			bounds[i] = b;
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b.size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b.size.y);
		}

		float yOffset = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float xOffset = 0f;
			for (int c = 0; c < cols; ++c)
			{
				int i = r * cols + c;
				if (i >= list.Count) break;

				Transform t = list[i];
				Bounds b = bounds[i];
				Vector3 pos = t.localPosition;
				pos.x = xOffset - b.min.x;
				pos.y = (direction == Direction.Down) ? -yOffset - b.max.y : yOffset - b.min.y;
				t.localPosition = pos;

				xOffset += colWidth[c] + padding.x;
			}
			yOffset += rowHeight[r] + padding.y;
		}
	}
}

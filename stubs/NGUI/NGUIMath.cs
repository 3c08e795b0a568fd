// Stand-in for the NGUI UI toolkit: NGUIMath, here the bounds of the widgets under a transform.

using UnityEngine;

public static class NGUIMath
{
	/// <summary>
	/// Bounds of all widgets under the transform, in its own local space.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans);
	}

	public static Bounds CalculateRelativeWidgetBounds(Component relativeTo, Transform content)
	{
		return CalculateRelativeWidgetBounds(relativeTo.transform, content);
	}

	/// <summary>
	/// Bounds of all enabled widgets under content (active ones), in relativeTo's local space.
	/// Without any widget the bounds are empty at the origin.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
		bool isSet = false;
		Vector3 vMin = Vector3.zero;
		Vector3 vMax = Vector3.zero;

		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (!w.enabled) continue;

			Vector2 size = w.relativeSize;
			Vector2 offset = w.pivotOffset;
			float x0 = offset.x * size.x;
			float y0 = offset.y * size.y;
			float x1 = x0 + size.x;
			float y1 = y0 - size.y;

			Transform wt = w.cachedTransform;
			Vector3[] corners =
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0, y1, 0f),
				new Vector3(x1, y0, 0f),
				new Vector3(x1, y1, 0f),
			};

			for (int c = 0; c < corners.Length; ++c)
			{
				Vector3 v = relativeTo.InverseTransformPoint(wt.TransformPoint(corners[c]));
				if (!isSet)
				{
					isSet = true;
					vMin = v;
					vMax = v;
				}
				else
				{
					vMin = Vector3.Min(vMin, v);
					vMax = Vector3.Max(vMax, v);
				}
			}
		}

		if (!isSet) return new Bounds(Vector3.zero, Vector3.zero);

		Bounds b = new Bounds(vMin, Vector3.zero);
		b.Encapsulate(vMax);
		return b;
	}
}

// Stand-in for the NGUI UI toolkit: UIAnchor, which places its object at a side or corner of a
// container widget (or of the screen, in the UI root's pixel space centred on the origin), moved by
// a pixel offset and by an offset relative to the object's own widget size.

using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	/// <summary>
	/// Optional container to anchor to; without one the screen is used.
	/// </summary>
	public UIWidget widgetContainer;
	public Side AnchorSide = Side.Center;
	public Vector2 PixelOffset = Vector2.zero;
	public Vector2 SelfRelativeOffset = Vector2.zero;

	bool mNeedsReposition = true;

	void OnEnable()
	{
		mNeedsReposition = true;
	}

	void Update()
	{
		if (mNeedsReposition)
		{
			Reposition();
		}
	}

	public void Reposition()
	{
		mNeedsReposition = false;

		Transform myTrans = transform;
		Transform space = myTrans.parent;

		Rect rect;
		if (widgetContainer != null && space != null)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(space, widgetContainer.transform);
			rect = new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
		}
		else
		{
			rect = new Rect(-Screen.width * 0.5f, -Screen.height * 0.5f, Screen.width, Screen.height);
		}

		float cx = (rect.xMin + rect.xMax) * 0.5f;
		float cy = (rect.yMin + rect.yMax) * 0.5f;
		Vector2 v = new Vector2(cx, cy);

		if (AnchorSide == Side.Right || AnchorSide == Side.TopRight || AnchorSide == Side.BottomRight) v.x = rect.xMax;
		else if (AnchorSide == Side.Left || AnchorSide == Side.TopLeft || AnchorSide == Side.BottomLeft) v.x = rect.xMin;

		if (AnchorSide == Side.Top || AnchorSide == Side.TopRight || AnchorSide == Side.TopLeft) v.y = rect.yMax;
		else if (AnchorSide == Side.Bottom || AnchorSide == Side.BottomRight || AnchorSide == Side.BottomLeft) v.y = rect.yMin;

		Vector2 selfSize = Vector2.zero;
		if (SelfRelativeOffset != Vector2.zero)
		{
			Bounds self = NGUIMath.CalculateRelativeWidgetBounds(myTrans);
			selfSize = new Vector2(self.size.x * myTrans.localScale.x, self.size.y * myTrans.localScale.y);
		}

		Vector3 pos = myTrans.localPosition;
		pos.x = Mathf.Round(v.x + PixelOffset.x + SelfRelativeOffset.x * selfSize.x);
		pos.y = Mathf.Round(v.y + PixelOffset.y + SelfRelativeOffset.y * selfSize.y);
		myTrans.localPosition = pos;
	}
}

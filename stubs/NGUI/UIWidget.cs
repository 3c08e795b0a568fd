// Stand-in for the NGUI UI toolkit: UIWidget, the base of every drawn UI element. It keeps the
// widget's colour, alpha, pivot and depth; its size is its transform's local scale (one unit of
// relativeSize). Drawing is the renderer's and stays plain.

using UnityEngine;

public class UIWidget : MonoBehaviour, IUIWidget
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mDepth = 0;

	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public virtual Material material { get; set; }

	public virtual Texture mainTexture
	{
		get { Material mat = material; return (mat != null) ? mat.mainTexture : null; }
		set { }
	}

	/// <summary>
	/// Size of the widget's geometry before the transform's scale; the scale gives the size.
	/// </summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// <summary>
	/// Where the geometry starts relative to the pivot, in relativeSize units (x right, y up).
	/// </summary>
	public Vector2 pivotOffset
	{
		get
		{
			Vector2 v = Vector2.zero;
			if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) v.x = -0.5f;
			else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) v.x = -1f;
			if (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right) v.y = 0.5f;
			else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) v.y = 1f;
			return v;
		}
	}

	/// <summary>
	/// Snaps the position and size to whole pixels.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = cachedTransform;
		Vector3 scale = t.localScale;
		int width = Mathf.RoundToInt(scale.x);
		int height = Mathf.RoundToInt(scale.y);
		t.localScale = new Vector3(width, height, 1f);

		Vector3 pos = t.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		// An odd size on a centred axis sits on a half pixel.
		if ((width % 2 == 1) && (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom)) pos.x += 0.5f;
		if ((height % 2 == 1) && (mPivot == Pivot.Left || mPivot == Pivot.Center || mPivot == Pivot.Right)) pos.y += 0.5f;
		t.localPosition = pos;
	}
}

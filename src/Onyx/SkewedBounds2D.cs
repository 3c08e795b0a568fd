using UnityEngine;

namespace Onyx
{
	/// <summary>
	/// Bounds around an origin that reach a different width to its left and to its right (a tree
	/// node whose subtree leans to one side). X is in layout units; Top and Bottom are the first
	/// and last rows covered. Moving OriginPosition moves the left and right edges with it.
	/// </summary>
	[System.Serializable]
	public struct SkewedBounds2D
	{
		public Vector2 OriginPosition;
		public Vector2 Offset;
		public float LeftSideWidth;
		public float RightSideWidth;
		public float Top;
		public float Bottom;

		/// <summary>
		/// Bounds centered on the origin, width wide and height rows down from the origin's row.
		/// </summary>
		public SkewedBounds2D(Vector2 origin, float width, float height)
		{
			OriginPosition = origin;
			Offset = Vector2.zero;
			LeftSideWidth = width / 2f;
			RightSideWidth = width / 2f;
			Top = origin.y;
			Bottom = origin.y + height;
		}

		/// <summary>
		/// Bounds from the left edge to the right edge (positions relative to the origin's x), over
		/// the rows from top to bottom.
		/// </summary>
		public SkewedBounds2D(Vector2 origin, float left, float right, float top, float bottom)
		{
			OriginPosition = origin;
			Offset = Vector2.zero;
			LeftSideWidth = origin.x - left;
			RightSideWidth = right - origin.x;
			Top = top;
			Bottom = bottom;
		}

		public float Left
		{
			get { return OriginPosition.x - LeftSideWidth; }
		}

		public float Right
		{
			get { return OriginPosition.x + RightSideWidth; }
		}

		public float Width
		{
			get { return LeftSideWidth + RightSideWidth; }
		}

		public float Height
		{
			get { return Bottom - Top; }
		}

		/// <summary>
		/// True when the two overlap in x and share at least one row.
		/// </summary>
		public bool Intersects(SkewedBounds2D other)
		{
			return Left < other.Right && other.Left < Right && Top <= other.Bottom && other.Top <= Bottom;
		}
	}
}

using UnityEngine;

namespace Game
{
	/// <summary>
	/// Debug drawing in the world: lines, arrows and circles on the ground, drawn through
	/// Debug.DrawLine for one frame.
	/// </summary>
	public static class GUIHelper
	{
		private const int CircleSegments = 24;
		private const float ArrowHeadLength = 0.25f;
		private const float ArrowHeadAngle = 25f;

		public static void DrawLine( Vector3 start, Vector3 end, Color color )
		{
			Debug.DrawLine( start, end, color );
		}

		/// <summary>
		/// A line with a head at its end, the head lying flat on the ground.
		/// </summary>
		public static void DrawArrow( Vector3 start, Vector3 end, Color color )
		{
			Debug.DrawLine( start, end, color );
			Vector3 direction = end - start;
			direction.y = 0f;
			if ( direction.sqrMagnitude < 0.0001f )
				return;
			direction.Normalize();
			Vector3 left = Quaternion.Euler( 0f, 180f - ArrowHeadAngle, 0f ) * direction;
			Vector3 right = Quaternion.Euler( 0f, 180f + ArrowHeadAngle, 0f ) * direction;
			Debug.DrawLine( end, end + left * ArrowHeadLength, color );
			Debug.DrawLine( end, end + right * ArrowHeadLength, color );
		}

		/// <summary>
		/// A circle on the ground around the center.
		/// </summary>
		public static void DrawCircle( Vector3 center, float radius, Color color )
		{
			Vector3 previous = center + new Vector3( radius, 0f, 0f );
			for ( int i = 1; i <= CircleSegments; ++i )
			{
				float angle = i * Mathf.PI * 2f / CircleSegments;
				Vector3 next = center + new Vector3( Mathf.Cos( angle ) * radius, 0f, Mathf.Sin( angle ) * radius );
				Debug.DrawLine( previous, next, color );
				previous = next;
			}
		}
	}
}

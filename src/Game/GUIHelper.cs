using UnityEngine;

namespace Game
{
	/// <summary>
	/// Debug drawing in the world: lines, arrows and circles on the ground, drawn through
	/// Debug.DrawLine for one frame, and the same shapes as editor gizmos in the gizmo colour.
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
	
		/// <summary>
		/// How far above and below a point the nav mesh is looked for.
		/// </summary>
		private const float NavMeshProjectDistance = 5f;

		public static void GizmoDrawCircle( Vector3 center, float radius )
		{
			Vector3 previous = center + new Vector3( radius, 0f, 0f );
			for ( int i = 1; i <= CircleSegments; ++i )
			{
				float angle = i * Mathf.PI * 2f / CircleSegments;
				Vector3 next = center + new Vector3( Mathf.Cos( angle ) * radius, 0f, Mathf.Sin( angle ) * radius );
				Gizmos.DrawLine( previous, next );
				previous = next;
			}
		}

		/// <summary>
		/// A circle whose points lie on the nav mesh below them.
		/// </summary>
		public static void GizmoDrawCircleOnNavMesh( Vector3 center, float radius )
		{
			Vector3 previous = ProjectDownToNav( center + new Vector3( radius, 0f, 0f ) );
			for ( int i = 1; i <= CircleSegments; ++i )
			{
				float angle = i * Mathf.PI * 2f / CircleSegments;
				Vector3 next = ProjectDownToNav( center + new Vector3( Mathf.Cos( angle ) * radius, 0f, Mathf.Sin( angle ) * radius ) );
				Gizmos.DrawLine( previous, next );
				previous = next;
			}
		}

		/// <summary>
		/// The nearest nav mesh point to the position, or the position itself off the mesh.
		/// </summary>
		public static Vector3 ProjectDownToNav( Vector3 position )
		{
			UnityEngine.AI.NavMeshHit hit;
			if ( UnityEngine.AI.NavMesh.SamplePosition( position, out hit, NavMeshProjectDistance, UnityEngine.AI.NavMesh.AllAreas ) )
				return hit.position;
			return position;
		}

		/// <summary>
		/// Marks a labelled point: a small cross in the shadow colour under one in the gizmo
		/// colour. The stand-in engine has no text gizmos, so the label text is not drawn.
		/// </summary>
		public static void GizmoDrawTextShadowed( Vector3 position, string text, Color shadowColor )
		{
			const float size = 0.1f;
			Color color = Gizmos.color;
			Gizmos.color = shadowColor;
			Gizmos.DrawLine( position + new Vector3( -size, 0f, -size ), position + new Vector3( size, 0f, size ) );
			Gizmos.color = color;
			Gizmos.DrawLine( position + new Vector3( -size, 0f, size ), position + new Vector3( size, 0f, -size ) );
		}
	}
}

/*
 * Adds a settable radius to the position params, replacing the base radius of zero.
 */
using UnityEngine;

namespace Onyx
{
	public class AIPositionRadiusParams : AIPositionParams 
	{
		public float Radius;
	
		// ctor
		public AIPositionRadiusParams() : base()
		{
			Radius = 0.0f;
		}

		/// <summary>
		/// base() sets the position to zero, and the arguments then overwrite it.
		/// </summary>
		public AIPositionRadiusParams( Vector3 position, float radius ) : base()
		{
			Position = position;
			Radius = radius;
		}

		public override void Reset()
		{
			base.Reset ();
			Radius = 0.0f;
		}
		
		public override float GetRadius()
		{
			return Radius;
		}
		
		public override void SetRadius( float radius )
		{
			Radius = radius;
		}
		
		public override string GetDebugText()
		{
			// The debug text adds a radius line under the position line.
			return base.GetDebugText() +"\nRadius - "+ Radius;
		}
	}
}

/*
 * Adds a settable radius to the GameObject params, replacing the base radius of zero.
 */
namespace Onyx
{
	public class AIGameObjectRadiusParams : AIGameObjectParams 
	{
		public float Radius;
	
		// ctor
		public AIGameObjectRadiusParams() : base()
		{
			Radius = 0.0f;
		}

		/// <summary>
		/// base() sets GameObject to null, and the arguments then overwrite it.
		/// </summary>
		public AIGameObjectRadiusParams( UnityEngine.GameObject gameObject, float radius ) : base()
		{
			GameObject = gameObject;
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
			// The debug text adds a radius line under the target line.
			return base.GetDebugText() +"\nRadius - "+ Radius;
		}
	}
}

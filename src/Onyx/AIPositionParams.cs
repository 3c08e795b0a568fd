/*
 * Holds a fixed world position that GetPosition returns and SetPosition replaces.
 */
using UnityEngine;

namespace Onyx
{
	public class AIPositionParams : AIParams 
	{
		public Vector3 Position;
	
		public AIPositionParams() : base()
		{
			Position = Vector3.zero;
		}

		public AIPositionParams( Vector3 position ) : base()
		{
			Position = position;
		}

		/// <summary>
		/// Reset puts the position back to Vector3.zero.
		/// </summary>
		public override void Reset()
		{
			Position = Vector3.zero;
		}
		
		public override Vector3 GetPosition()
		{
			return Position;
		}
		
		public override void SetPosition( Vector3 position )
		{
			Position = position;
		}

		public override string GetDebugText()
		{
			// The debug text shows the position as converted by Math.ToVector2.
			return "Position - " + Math.ToVector2( Position ).ToString();
		}
	}
}

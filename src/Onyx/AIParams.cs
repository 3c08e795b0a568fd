using UnityEngine;

namespace Onyx
{
	// Class for holding specific parameters for the AI to use.
	// State groups may declare some interface that requires an AIParams class of a certain type.
	// As part of State Machines, the final state can construct the AIParam.
	// These parameters are passed along to all state groups during the lifetime of the behavior.
	// The contents of AIParams is open and has no pre-opinion on what the data it holds is.
	// AIParams may be subclassed to create special types (GameObject, Position, Bonus) 
	//	that can be shared between otherwise unrelated state machines.
	
	// AIParams class is pretty open, meaning it can hold data but doesn't know what it means.
	// The GetPosition(), GetTargetObject() are just convenience and can return false or None if 
	// not computable. However, if a subclass defines a value then it should be ok to override
	// those values.
	public class AIParams
	{
		public AIParams()
		{
		}
		
		public virtual void Reset()
		{
		}
		
		/// <summary>
		/// Base defaults mean "not computable": zero position, null target and zero radius. The
		/// setters ignore their input.
		/// </summary>
		public virtual Vector3 GetPosition()
		{
			return Vector3.zero;
		}

		public virtual void SetPosition( Vector3 position )
		{
		}

		public virtual GameObject GetTargetObject()
		{
			return null;
		}
		
		public virtual void SetTargetObject( GameObject targetObject )
		{
		}
		
		public virtual float GetRadius()
		{
			return 0f;
		}
		
		public virtual void SetRadius( float radius )
		{
		}
		
		/// <summary>
		/// Base params never report combat.
		/// </summary>
		public virtual bool InCombat
		{
			get { return false; }
		}
		
		public virtual string GetDebugText()
		{
			return string.Empty;
		}
	}
}

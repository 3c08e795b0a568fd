/*
 * Holds a target GameObject. GetPosition reads that object's transform on each call and falls back
 * to the base zero vector when no object is set.
 */
using UnityEngine;

namespace Onyx
{
	public class AIGameObjectParams : AIParams 
	{
		public GameObject GameObject;
	
		public AIGameObjectParams() : base()
		{
			GameObject = null;
		}

		public AIGameObjectParams( GameObject gameObject ) : base()
		{
			GameObject = gameObject;
		}

		public override void Reset()
		{
			GameObject = null;
		}
		
		public override Vector3 GetPosition()
		{
			// Unity's overloaded null check also treats a destroyed object as null here.
			if ( GameObject != null )
				return GameObject.transform.position;
			return base.GetPosition();
		}

		public override GameObject GetTargetObject()
		{
			return GameObject;
		}
		
		public override void SetTargetObject( GameObject targetObject )
		{
			GameObject = targetObject;
		}
		
		public override string GetDebugText()
		{
			// The debug text shows the object's name, or "None".
			return "Target - " + ( (GameObject == null) ? "None" : GameObject.name );
		}
	}
}

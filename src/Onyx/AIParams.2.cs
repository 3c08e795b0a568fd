/*
 * Base for the parameter objects that AIManager pools by type. Every member is a virtual default
 * (zero vector, null, 0, false, empty string or a no-op) that subclasses may override for the data
 * they carry.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Onyx
{
	public abstract class AIParams
	{
		public virtual Vector3 GetPosition(){
			return Vector3.zero;
		}

		public virtual void SetPosition(Vector3 position){
		}

		public virtual GameObject GetTargetObject(){
			return null;
		}

		public virtual void SetTargetObject(GameObject targetObject){
		}

		public virtual float GetRadius(){
			return 0;
		}

		public virtual void SetRadius(float radius){
		}

		public virtual bool InCombat{ get{ return false; }}
		public virtual bool IsWaitingToMove{ get{ return false; }}

		public virtual void Reset(){
		}

		public virtual string GetDebugText(){
			return string.Empty;
		}
		
	}
}

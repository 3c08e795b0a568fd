using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.AI
{
	/// <summary>
	/// A pet goes after its owner, at a walk, until it is close again.
	/// </summary>
	public class PetFollowState : MoveState
	{
		/// <summary>
		/// How close the pet comes to its owner, in metres.
		/// </summary>
		private const float FollowRadius = 2f;

		protected override MovementType GetMovementType()
		{
			return MovementType.Walk;
		}

		protected override GameObject GetTargetObject()
		{
			AIController ai = Owner.GetComponent<AIController>();
			return ( ai != null && ai.Summoner != null ) ? ai.Summoner : base.GetTargetObject();
		}

		protected override float GetArrivalDistance()
		{
			return FollowRadius;
		}
	}
}

using System;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.AI
{
	/// <summary>
	/// Walks to the object the character's schedule wants it at in the current time slice; a
	/// patrol broken off part way resumes from its waypoint.
	/// </summary>
	public class FollowScheduleState : MoveState
	{
		protected override MovementType GetMovementType()
		{
			return MovementType.Walk;
		}

		protected override GameObject GetTargetObject()
		{
			FollowScheduleParams scheduleParams = ParentBehavior.AIParams as FollowScheduleParams;
			if ( scheduleParams != null && scheduleParams.MidPatrolWaypoint != null )
				return scheduleParams.MidPatrolWaypoint.gameObject;
			AIController ai = Owner.GetComponent<AIController>();
			if ( ai != null && ai.AISchedule.DesiredDestinationObjectGuid != Guid.Empty )
				return InstanceID.GetObjectByID( ai.AISchedule.DesiredDestinationObjectGuid );
			return null;
		}

		protected override Vector3 GetDestination()
		{
			return Owner.transform.position;
		}

		protected override float GetArrivalDistance()
		{
			return Mathf.Max( 0.5f, base.GetArrivalDistance() );
		}
	}
}

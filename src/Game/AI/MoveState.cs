using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.AI
{
	/// <summary>
	/// Moves the owner to the position or object that the behaviour's params name, within the
	/// params' radius, through a PathingController. The state finishes on arrival. Subclasses
	/// choose the gait, the line-of-sight rule and the destination circle.
	/// </summary>
	public class MoveState : AIState
	{
		protected Mover m_mover;
		protected PathingController m_pathingController = new PathingController();
		protected PathingParams m_pathingParams = new PathingParams();
		protected IMoveParams m_moveParams;

		/// <summary>
		/// The params of the running behaviour, under the name the derived states use.
		/// </summary>
		protected AIParams m_params { get { return AIParams; } }

		protected virtual MovementType GetMovementType()
		{
			return ( m_moveParams != null ) ? m_moveParams.GetMovementType() : MovementType.Run;
		}

		protected virtual bool GetRequiresLOS()
		{
			return m_moveParams != null && m_moveParams.GetRequiresLOS();
		}

		protected virtual bool GetShowDestinationCircle()
		{
			return m_moveParams != null && m_moveParams.GetShowDestinationCircle();
		}

		/// <summary>
		/// The object to go to; by default the one the params name.
		/// </summary>
		protected virtual GameObject GetTargetObject()
		{
			return ParentBehavior.AIParams.GetTargetObject();
		}

		/// <summary>
		/// The position to go to when there is no target object.
		/// </summary>
		protected virtual Vector3 GetDestination()
		{
			return ParentBehavior.AIParams.GetPosition();
		}

		protected virtual float GetArrivalDistance()
		{
			return ParentBehavior.AIParams.GetRadius();
		}

		public PathingController PathingController { get { return m_pathingController; } }

		public override void Reset()
		{
			base.Reset();
			m_mover = null;
			m_moveParams = null;
			m_pathingController.Reset();
			m_pathingParams.Reset();
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_mover = Owner.GetComponent<Mover>();
			AIParams aiParams = ParentBehavior.AIParams;
			m_moveParams = aiParams as IMoveParams;

			if ( m_mover == null || aiParams == null )
			{
				m_isStateFinished = true;
				return;
			}

			// A behaviour that stopped movement on enter switched the mover off; moving needs it on.
			m_mover.enabled = true;
			m_pathingParams.Reset();
			m_pathingParams.Target = GetTargetObject();
			m_pathingParams.Destination = GetDestination();
			m_pathingParams.IsTargetWaypoint = m_pathingParams.Target != null && m_pathingParams.Target.GetComponent<Waypoint>() != null;
			m_pathingParams.ArrivalDistance = GetArrivalDistance();
			m_pathingParams.MovementType = GetMovementType();
			m_pathingParams.RequiresLOS = GetRequiresLOS();
			m_pathingController.Init( Owner, m_pathingParams, true );

			if ( m_pathingController.ReachedDestination() )
			{
				m_isStateFinished = true;
			}
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished || m_mover == null )
				return;

			m_pathingController.Update();
			if ( m_pathingController.ReachedDestination() )
			{
				m_mover.Stop();
				m_isStateFinished = true;
			}
		}

		public override void OnExit()
		{
			if ( m_mover != null )
			{
				if ( !m_isStateFinished )
					m_mover.Stop();
				m_mover.ClearOverrideRunSpeed();
				m_mover.ClearOverrideWalkSpeed();
			}
			base.OnExit();
		}
	}
}

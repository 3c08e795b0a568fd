using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// A door that characters open by using it. A closed or locked door blocks paths (its
	/// NavMeshObstacle carves the nav mesh while it is not open); movers
	/// route through it by way of the safe points in front of and behind it. A door opened in
	/// passing can close again by itself once nobody stands in its way. Every enabled door is
	/// listed in DoorList.
	/// </summary>
	public class Door : UsableWithExposedRadius
	{
		private static List<Door> s_doorList = new List<Door>();
		private static List<Mover> s_moverQuery = new List<Mover>();

		public static List<Door> DoorList { get { return s_doorList; } }

		[Tooltip("The state the door starts in.")]
		public OCLState StartingState = OCLState.Closed;

		[Tooltip("How far in front of and behind the door the safe points lie.")]
		public float SafePointDistance = 1.5f;

		[Tooltip("Half the width of the door's opening; movers closer than this stand in its way.")]
		public float ObstacleRadius = 1.0f;

		private OCLState m_currentState;
		private bool m_stateSet;
		private bool m_autoCloseScheduled;
		private float m_autoCloseTimer;
		private OCLState m_autoCloseState;
		private GameObject m_autoCloseUser;

		public OCLState CurrentState
		{
			get
			{
				if ( !m_stateSet )
				{
					m_currentState = StartingState;
					m_stateSet = true;
				}
				return m_currentState;
			}
			set
			{
				m_currentState = value;
				m_stateSet = true;
				UpdateNavMeshObstacle();
			}
		}

		public override float UsableRadius { get { return UseRadius; } }

		public override float ArrivalRadius { get { return ArrivalDistance; } }

		/// <summary>
		/// Opens a closed door and closes an open one; a locked door stays shut.
		/// </summary>
		public override bool Use( GameObject user )
		{
			if ( CurrentState == OCLState.Locked )
				return false;
			base.Use( user );
			if ( CurrentState == OCLState.Closed )
			{
				CurrentState = OCLState.Open;
			}
			else if ( !IsAnyMoverIntersectingNavMeshObstacle() )
			{
				CurrentState = OCLState.Closed;
			}
			m_autoCloseScheduled = false;
			return true;
		}

		/// <summary>
		/// After the delay the door goes back to the state it had before it was opened, as soon as
		/// nobody stands in its way.
		/// </summary>
		public void ScheduleAutomaticClose( OCLState previousState, float delay, GameObject user )
		{
			m_autoCloseScheduled = true;
			m_autoCloseTimer = delay;
			m_autoCloseState = previousState;
			m_autoCloseUser = user;
		}

		public bool IsAnyMoverIntersectingNavMeshObstacle()
		{
			s_moverQuery.Clear();
			Mover.GetMoversInRange( s_moverQuery, transform.position, ObstacleRadius, 0f, null );
			return s_moverQuery.Count > 0;
		}

		public Vector3 GetSafePointFront()
		{
			return transform.position + transform.forward * SafePointDistance;
		}

		public Vector3 GetSafePointBack()
		{
			return transform.position - transform.forward * SafePointDistance;
		}

		/// <summary>
		/// A door that is not open cuts its opening out of the nav mesh, so paths through it come
		/// out partial.
		/// </summary>
		private void UpdateNavMeshObstacle()
		{
			NavMeshObstacle obstacle = GetComponent<NavMeshObstacle>();
			if ( obstacle != null )
				obstacle.enabled = CurrentState != OCLState.Open;
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			if ( !s_doorList.Contains( this ) )
				s_doorList.Add( this );
			UpdateNavMeshObstacle();
		}

		protected override void OnyxDisable()
		{
			s_doorList.Remove( this );
			base.OnyxDisable();
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if ( !m_autoCloseScheduled )
				return;
			m_autoCloseTimer -= Time.deltaTime;
			if ( m_autoCloseTimer <= 0f && CurrentState == OCLState.Open && !IsAnyMoverIntersectingNavMeshObstacle() )
			{
				m_autoCloseScheduled = false;
				CurrentState = m_autoCloseState;
				m_autoCloseUser = null;
			}
		}
	}
}

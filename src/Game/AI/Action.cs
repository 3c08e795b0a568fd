using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.AI
{
	/// <summary>
	/// One thing a character decided to do to a target: an attack or a cast. Actions are pooled by
	/// AIBehaviorManager; Init fills one in and Reset clears it for reuse. The target is either an
	/// object or a position; the arrival distance is how close the owner must come to act.
	/// </summary>
	public abstract class Action
	{
		public enum ActionType
		{
			None,
			Attack,
			Cast,
		}

		protected GameObject m_owner;
		protected GameObject m_target;
		protected Vector3 m_targetPosition;
		protected bool m_hasTargetPosition;
		protected bool m_isMidAction;
		protected bool m_isActionFinished;
		protected bool m_shouldShoutToAlliesIntermittently;
		protected AllowedMovementToTargetType m_allowedMovementType = AllowedMovementToTargetType.BreakEngagement;

		public GameObject Owner { get { return m_owner; } }

		/// <summary>
		/// The decision tree targeting node that chose the target, when a tree chose it.
		/// </summary>
		public AITargetingData TargetingData { get; set; }

		/// <summary>
		/// The decision tree and action node that chose the action (node -1 when none did), and
		/// the cooldown that node starts once the action is carried out.
		/// </summary>
		public System.Guid DecisionTreeID { get; set; }
		public int NodeID { get; set; } = -1;
		public float Cooldown { get; set; }

		/// <summary>
		/// True from the moment the attack or cast starts until it ends.
		/// </summary>
		public bool IsMidAction
		{
			get { return m_isMidAction; }
			set { m_isMidAction = value; }
		}

		public bool IsActionFinished
		{
			get { return m_isActionFinished; }
			set
			{
				m_isActionFinished = value;
				if ( value )
					m_isMidAction = false;
			}
		}

		public AllowedMovementToTargetType AllowedMovementType
		{
			get { return m_allowedMovementType; }
			set { m_allowedMovementType = value; }
		}

		public virtual void Reset()
		{
			m_owner = null;
			m_target = null;
			m_targetPosition = Vector3.zero;
			m_hasTargetPosition = false;
			m_isMidAction = false;
			m_isActionFinished = false;
			m_shouldShoutToAlliesIntermittently = false;
			m_allowedMovementType = AllowedMovementToTargetType.BreakEngagement;
			TargetingData = null;
			DecisionTreeID = System.Guid.Empty;
			NodeID = -1;
			Cooldown = 0f;
		}

		public void Init( GameObject owner, GameObject target )
		{
			m_owner = owner;
			m_target = target;
			m_hasTargetPosition = false;
		}

		public abstract ActionType GetActionType();

		/// <summary>
		/// The attack that carries the action out.
		/// </summary>
		public abstract AttackBase GetAttack();

		public GameObject GetTarget()
		{
			return m_target;
		}

		/// <summary>
		/// The target object's position while there is one, else the position given.
		/// </summary>
		public Vector3 GetTargetPosition()
		{
			if ( m_target != null )
				return m_target.transform.position;
			return m_targetPosition;
		}

		public void SetTargetPosition( Vector3 position )
		{
			SetTargetPosition( position, true );
		}

		/// <summary>
		/// With clearTarget the action aims at the position only; otherwise the target object,
		/// when there is one, still wins.
		/// </summary>
		public void SetTargetPosition( Vector3 position, bool clearTarget )
		{
			m_targetPosition = position;
			m_hasTargetPosition = true;
			if ( clearTarget )
				m_target = null;
		}

		/// <summary>
		/// How close the owner has to be: the attack's reach plus both radii.
		/// </summary>
		public virtual float GetArrivalDistance()
		{
			float distance = 0f;
			AttackBase attack = GetAttack();
			if ( attack != null )
				distance += attack.TotalAttackDistance;
			Mover ownerMover = ComponentUtils.GetComponent<Mover>( m_owner );
			if ( ownerMover != null )
				distance += ownerMover.Radius;
			Mover targetMover = ComponentUtils.GetComponent<Mover>( m_target );
			if ( targetMover != null )
				distance += targetMover.Radius;
			return distance;
		}

		/// <summary>
		/// Valid while the owner is there and the target object (if the action has one) is alive.
		/// </summary>
		public virtual bool IsValid()
		{
			if ( m_owner == null )
				return false;
			if ( m_target == null )
				return m_hasTargetPosition;
			Health health = m_target.GetComponent<Health>();
			return health == null || !health.IsDeadOrUnconscious;
		}

		/// <summary>
		/// Ready when valid and the attack can be used now.
		/// </summary>
		public virtual bool IsReady()
		{
			return IsValid() && GetAttack() != null;
		}

		public bool GetShouldShoutToAlliesIntermittently()
		{
			return m_shouldShoutToAlliesIntermittently;
		}

		public virtual string GetDebugText()
		{
			string target = ( m_target != null ) ? m_target.name : GetTargetPosition().ToString();
			return GetActionType().ToString() + " - " + target;
		}
	}
}

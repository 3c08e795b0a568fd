using UnityEngine;

namespace Onyx
{
	/// <summary>
	/// The running instance of one state of an AI behavior flowchart. AIManager hands states out
	/// from its pool (Reset is called each time) and the behavior calls Init, then OnEnter,
	/// OnFirstUpdate, Update (or UpdateWhenPaused) each frame, and OnExit. A state reports that it
	/// is done through IsStateFinished, which lets the behavior follow links without conditions.
	/// </summary>
	public class AIState
	{
		protected AIStateData m_aiStateData;
		protected GameObject m_owner;
		protected AIBehavior m_parentBehavior;
		protected AIParams m_aiParams;
		protected bool m_isStateFinished;
		private bool m_isInitialized;

		public AIState()
		{
		}

		public AIStateData AIStateData { get { return m_aiStateData; } }
		public GameObject Owner { get { return m_owner; } }
		public AIBehavior ParentBehavior { get { return m_parentBehavior; } }
		public AIParams AIParams { get { return m_aiParams; } }
		public bool IsInitialized { get { return m_isInitialized; } }
		public bool IsStateFinished { get { return m_isStateFinished; } }
		public bool IsFirstUpdate { get; set; }

		/// <summary>
		/// A behavior this state runs inside itself; its priority and cancel rule then stand for
		/// the parent behavior's.
		/// </summary>
		public AIBehavior SubBehavior { get; protected set; }

		/// <summary>
		/// Clears the state for reuse from the pool. Subclasses clear their own fields too.
		/// </summary>
		public virtual void Reset()
		{
			m_aiStateData = null;
			m_owner = null;
			m_parentBehavior = null;
			m_aiParams = null;
			m_isStateFinished = false;
			m_isInitialized = false;
			IsFirstUpdate = false;
			SubBehavior = null;
		}

		public virtual void Init(AIStateData aiStateData, GameObject owner, AIBehavior parentBehavior, AIParams aiParams)
		{
			m_aiStateData = aiStateData;
			m_owner = owner;
			m_parentBehavior = parentBehavior;
			m_aiParams = aiParams;
			m_isStateFinished = false;
			m_isInitialized = true;
		}

		/// <summary>
		/// The node ID of the state's data, or -1 for a state not set up. The root state has ID 0.
		/// </summary>
		public int GetID()
		{
			return (m_aiStateData != null) ? m_aiStateData.NodeID : -1;
		}

		/// <summary>
		/// A state entered again (the root, which is kept) starts unfinished.
		/// </summary>
		public virtual void OnEnter()
		{
			m_isStateFinished = false;
		}

		public virtual void OnFirstUpdate()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void UpdateWhenPaused()
		{
		}

		public virtual void OnExit()
		{
		}

		/// <summary>
		/// Asked before the behavior is left; a state may ask for time to wind down first.
		/// </summary>
		public virtual void PrepareForExit()
		{
		}

		public virtual bool IsReadyForExit()
		{
			return true;
		}

		/// <summary>
		/// A state that must play out (an attack's follow-through) answers false.
		/// </summary>
		public virtual bool CanBehaviorBeCancelledByUser()
		{
			return true;
		}

		public override string ToString()
		{
			return (m_aiStateData != null) ? m_aiStateData.ToString() : base.ToString();
		}
	}
}

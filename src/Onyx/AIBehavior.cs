/*
 * Runs one behavior's state machine, built from AIBehaviorData flowchart nodes. Call
 * AssignAIBehaviorData, Init and set AIParams before OnEnter or Update, because both read that
 * data and state setup reads AIParams. Each Update enters the root state the first time, tests the
 * global links, then follows the current state's links and updates the state only when no state
 * link fired. SetCurrentState is the single place where a state exits and enters, with its scripts
 * and events. Reset clears the instance for reuse without running any exit hooks.
 */
using System;
using System.Collections.Generic;
using OEIFormats.FlowCharts;
using OEIFormats.FlowCharts.AI;
using Game.GameData;

namespace Onyx
{
	public class AIBehavior
	{
		#region Events
		
		/// <summary>
		/// OnBehaviorEnter, OnBehaviorExit, OnEnterState and OnExitState are static. Each fires for
		/// every behavior instance, and the handler receives the instance or the state.
		/// </summary>
		public delegate void AIBehaviorEvent( AIBehavior aiBehavior );
		static public event AIBehaviorEvent OnBehaviorEnter;
		static public event AIBehaviorEvent OnBehaviorExit;
		
		public delegate void AIUpdateBehaviorEvent( AIBehavior aiBehavior, AIState currentState );
		public event AIUpdateBehaviorEvent OnUpdate;
		
		public delegate void AIStateEvent( AIState aistate );
		static public event AIStateEvent OnEnterState;
		static public event AIStateEvent OnExitState;
		
		#endregion
		
		/// <summary>
		/// The loop checks the count before it increments it, so one Update can make up to 22
		/// state-link transitions. Global-link transitions are not counted.
		/// </summary>
		const int MaxTransitionsPerUpdate = 20;
		
		public AIParams AIParams { get; set; }
		
		protected AIBehaviorData		m_aiBehaviorData;
		protected AIState				m_rootState = new AIState();
		protected AIState				m_currentState;
		protected GlobalAIStateNode		m_globalState;
		protected UnityEngine.GameObject 	m_owner;
		private bool					m_hasBeenExecuted;
		
		public AIState CurrentState { get { return m_currentState; } }
		public AIState CurrentOrRootState { get { return ( CurrentState != null ) ? CurrentState : m_rootState; } }
		public UnityEngine.GameObject Owner { get { return m_owner; } }
		public bool HasBeenExecuted { get { return m_hasBeenExecuted; } }
		public AIBehaviorData AIBehaviorData { get { return m_aiBehaviorData; } }
		
		/// <summary>
		/// When the current state runs a sub-behavior, that sub-behavior's priority is returned in
		/// place of this behavior's own.
		/// </summary>
		public int Priority
		{
			get
			{
				if ( CurrentState != null && CurrentState.SubBehavior != null )
				{
					return CurrentState.SubBehavior.Priority;
				}
				return m_aiBehaviorData.Priority;
			}
		}
		
		public bool CanBeCancelledByUser
		{
			get
			{
				if ( CurrentState != null && CurrentState.SubBehavior != null )
					return CurrentState.SubBehavior.CanBeCancelledByUser;
				return m_aiBehaviorData.CanBeCancelledByUser;
			}
		}
		
		/// <summary>
		/// This does not call OnExit on the current state. The root state object is kept and reset,
		/// not replaced.
		/// </summary>
		public virtual void Reset()
		{
			AIParams = null;
			OnUpdate = null;
			m_aiBehaviorData = null;
			m_currentState = null;
			m_globalState = null;
			m_owner = null;
			m_hasBeenExecuted = false;
			m_rootState.Reset();
		}
		
		public void AssignAIBehaviorData( AIBehaviorData aiBehaviorData )
		{
			m_aiBehaviorData = aiBehaviorData;
			if ( m_aiBehaviorData != null )
				m_globalState = m_aiBehaviorData.GetNodeByID( (int)SpecialNodeIDs.GlobalState ) as GlobalAIStateNode;
		}
		
		public void Init( UnityEngine.GameObject owner )
		{
			m_owner = owner;
		}
		
		public string GetDebugText()
		{
			return AIParams.GetDebugText();
		}
		
		public void OnEnter()
		{
			m_hasBeenExecuted = true;
			
			// The static enter event fires before the behavior's enter scripts run.
			if ( OnBehaviorEnter != null )
				OnBehaviorEnter( this );
			
			if ( m_aiBehaviorData.BehaviorScriptNode.OnEnterScripts.Count > 0 )
			{
				AIManager.ExecuteScripts( m_aiBehaviorData.BehaviorScriptNode.OnEnterScripts, Owner );
			}
		}
			
		public void OnExit()
		{
			// The current state exits first, with its exit scripts and OnExitState. The behavior's
			// exit scripts and OnBehaviorExit follow.
			SetCurrentState( null );
			
			if ( m_aiBehaviorData.BehaviorScriptNode.OnExitScripts.Count > 0 )
			{
				AIManager.ExecuteScripts( m_aiBehaviorData.BehaviorScriptNode.OnExitScripts, Owner );
			}
	
			if ( OnBehaviorExit != null )
				OnBehaviorExit( this );
		}
		
		public void Update( bool isGamePaused )
		{
			if ( m_aiBehaviorData == null )
			{
				UnityEngine.Debug.LogError( "AI Behavior game data has not been assigned to behavior." );
				return;
			}
				
			// A null starting state marks the first run. The state then gets updated this frame
			// even if transitions happened.
			AIState lastState = m_currentState;
			
			// If this is the first we've been executed, set the root as our current state
			if ( m_currentState == null && !SetRootStateAsCurrentState() )
				return;
			
			// Evaluate our global links
			if ( m_globalState != null )
				EvaluateLinks( m_globalState.Links );
			
			// Evaluate our transitions
			int curTransitions = 0;
			// Each true result means one transition was made, and the new state's links are then
			// tested in the same frame.
			while ( m_currentState != null && EvaluateLinks( m_currentState.AIStateData.Links ) )
			{
				if ( curTransitions > MaxTransitionsPerUpdate )
				{
					break;
				}
				++curTransitions;
			}
			
			// If the state could have been freed, check in case.
			if ( m_currentState != null )
			{
				// If we didn't transition this frame, or we started with no state, update our state.
				if ( curTransitions == 0 || lastState == null )
				{
					// IsFirstUpdate is set by SetCurrentState. State code can clear or replace
					// m_currentState, so each step checks for null again.
					if ( m_currentState.IsFirstUpdate )
					{
						m_currentState.OnFirstUpdate();
						if ( m_currentState != null ) m_currentState.IsFirstUpdate = false;
					}
					
					if ( m_currentState != null )
					{
						if ( OnUpdate != null )
							OnUpdate( this, m_currentState );
						
						// While paused, the update scripts and Update are skipped and only
						// UpdateWhenPaused runs. OnUpdate fires in both cases.
						if ( !isGamePaused )
						{
							ExecuteScripts( m_currentState.AIStateData.OnUpdateScripts );
							m_currentState.Update();
						}
						else
						{
							m_currentState.UpdateWhenPaused();
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Passing null just exits the current state. The null checks after OnEnter allow the
		/// entered state to clear m_currentState during entry.
		/// </summary>
		protected void SetCurrentState( AIState newState )
		{
			if ( m_currentState != null )
			{
				m_currentState.OnExit();
				ExecuteScripts( m_currentState.AIStateData.OnExitScripts );
				if ( OnExitState != null ) OnExitState( m_currentState );
			}
			
			m_currentState = newState;

			if ( m_currentState != null )
			{
				m_currentState.IsFirstUpdate = true;
				m_currentState.OnEnter();
				
				if ( m_currentState != null )
				{
					ExecuteScripts( m_currentState.AIStateData.OnEnterScripts );
				}
				
				if ( m_currentState != null && OnEnterState != null ) OnEnterState( m_currentState );
			}
		}
					
		/// <summary>
		/// The root state is allocated and initialized once, with the AIParams held at that moment.
		/// Later returns to the root reuse that same object. If the allocator gives null, the
		/// default AIState is initialized in its place.
		/// </summary>
		public bool SetRootStateAsCurrentState()
		{
			// Lazy init the state
			if ( !m_rootState.IsInitialized )
			{
				AIStateData rootState = m_aiBehaviorData.GetNodeByID( (int)SpecialNodeIDs.RootState ) as AIStateData;
				if ( rootState == null )
				{
					UnityEngine.Debug.LogError( "Root state could not be found in AI behavior "+m_aiBehaviorData.DebugName+"." );
					return false;
				}
				
				// The root runs as the state type registered for its data, like every other state.
				AIState state = AIManager.Instance.AllocateAIState( rootState );
				if ( state != null ) m_rootState = state;
				m_rootState.Init( rootState, m_owner, this, AIParams );
			}
			
			SetCurrentState( m_rootState );
			return true;
		}
		
		protected void TransitionToState( AIStateData stateData )
		{
			// Unlike the root, a new state is allocated for every transition. Its result is used
			// without a null check.
			AIState state = AIManager.Instance.AllocateAIState( stateData );
			state.Init( stateData, m_owner, this, AIParams );
			SetCurrentState( state );
		}
		
		public bool IsReadyToExit()
		{
			return m_currentState == null || m_currentState.IsReadyForExit();
		}
		
		public void PrepareStateForExit()
		{
			if ( m_currentState != null ) 
				m_currentState.PrepareForExit();
		}
		
		/// <summary>
		/// The first qualifying link wins, in list order, and only one transition is made per call.
		/// For example, take the links [A with no conditionals, B whose conditionals are true]
		/// while the state is unfinished: A is passed over and B is taken.
		/// </summary>
		protected bool EvaluateLinks( List<FlowChartLink> links )
		{
			for ( int i=0; i<links.Count; ++i )
			{
				FlowChartLink link = links[i];
				// Self links and targets that are not AI states are skipped.
				if ( link.ToNodeID == m_currentState.AIStateData.NodeID ) continue; // Cannot link to self
				
				AIStateData toNode = m_aiBehaviorData.GetNodeByID( link.ToNodeID ) as AIStateData;
				if ( toNode == null ) continue; // Link must go to an AI State
				
				// If there are no conditionals and the state is done, transition
				if ( toNode.Conditionals.Components.Count == 0 )
				{
					if ( m_currentState.IsStateFinished )
					{
						// Links to the root go back to the existing m_rootState instead of
						// allocating a new state.
						if ( link.ToNodeID != (int)SpecialNodeIDs.RootState )
							TransitionToState( toNode );
						else
							SetCurrentState( m_rootState );
						return true;
					}
				}
				// Else we have conditionals, so test them
				else 
				{
					if ( EvaluateExpression( toNode.Conditionals ) )
					{
						if ( link.ToNodeID != (int)SpecialNodeIDs.RootState )
							TransitionToState( toNode );
						else 
							SetCurrentState( m_rootState );
						return true;
					}
				}
				
			}
			return false;
		}
		
		protected bool EvaluateExpression( ConditionalExpression expression )
		{
			return AIManager.EvaluateExpression( expression, m_owner );
		}
		
		protected void ExecuteScripts( List<ScriptCall> scriptCalls )
		{
			if ( scriptCalls != null && scriptCalls.Count > 0 )
				AIManager.ExecuteScripts( scriptCalls, m_owner );
		}
		
		public override string ToString()
		{
			if ( m_aiBehaviorData != null )
			{
				if ( Owner != null )
					return m_aiBehaviorData.DebugName + " - " + Owner.ToString();
				return m_aiBehaviorData.DebugName;
			}
			return base.ToString();
		}
	}
}

using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.AI
{
	/// <summary>
	/// Combat params: the chosen action, help requests, forced targets and several countdown
	/// timers.
	/// </summary>
	public class PreparingToActParams : AIParams
	{
		public AIController Owner;				// The AIController we're servicing.
		public Action ForcedAction;				// An AI Behavior may set an action for favoring towards something specific.
		public Action CurrentAction;			// The current run-time action being executed.
		public GameObject RequestHelpOrigin;	// Object that needs help.
		public Faction PreviousAttackTarget;	// The last attacker target (so that an attacker can continue to attack if the hit has already stopped)	
		public bool IsAttackingParty;			// True if the party is currently under attack.
		public bool WaitingToSelectAnAction;	// If true, the AI is waiting to select an action from the Action Selector
		public Faction ForcedHostileTarget;		// The character who will call the shots, over the action selector, until this object is removed.
		public bool ShouldContinueAttackOnForcedHostileTarget;

		/// <summary>
		/// Each timer counts down by Time.deltaTime and is due at or below zero. A reset loads its
		/// interval from global settings.
		/// </summary>
		private float m_actionReevaluationTimer;
		
		// Keep track of if the AI is currently seeking an action.  We want to wait until we hit a 
		// time out that's long than SearchTimeForTether.  Then the party will go back to their tether.
		private bool m_isSearchTetherActive = false;
		private float m_searchTetherTimer;
		
		private bool m_isRetreating;
		private float m_retreatTimer;		
		
		private float m_shoutToAlliesTimer;
	
		public PreparingToActParams() : base()
		{
		}
		
		public override void Reset()
		{
			base.Reset();
			Owner = null;
			ForcedAction = null;
			CurrentAction = null;
			RequestHelpOrigin = null;
			PreviousAttackTarget = null;
			IsAttackingParty = false;
			WaitingToSelectAnAction = false;
			ForcedHostileTarget = null;
			ShouldContinueAttackOnForcedHostileTarget = false;
			m_actionReevaluationTimer = 0.0f;
			m_isSearchTetherActive = false;
			m_searchTetherTimer = 0.0f;
			m_isRetreating = false;
			m_retreatTimer = 0.0f;
			m_shoutToAlliesTimer = 0.0f;
		}
		
		/// <summary>
		/// Frees each distinct action once, even if both fields hold the same one. Both are nulled,
		/// so a second call does nothing.
		/// </summary>
		public void FreeActions()
		{
			if ( ForcedAction != null )
				AIBehaviorManager.FreeAction( ForcedAction );
			
			if ( CurrentAction != null )
			{
				// Always check in case they're the same thing
				if ( CurrentAction != ForcedAction )
					AIBehaviorManager.FreeAction( CurrentAction );
			}
			
			ForcedAction = null;
			CurrentAction = null;
		}
		
		// Overrides
		public override Vector3 GetPosition()
		{
			// Order: the current action's target, then the retreat position for owners outside the
			// active party, else the origin.
			if ( CurrentAction != null )
			{
				return CurrentAction.GetTargetPosition();
			}
			if ( Owner != null && !PartyManager.Instance.IsActivePartyMember( Owner ) )
			{
				return Owner.RetreatPosition;
			}
			return Vector3.zero;
		}
		
		public override void SetPosition( Vector3 position )
		{
			// Without a current action the position is dropped.
			if ( CurrentAction != null )
			{
				CurrentAction.SetTargetPosition( position, false );
			}
		}

		public override GameObject GetTargetObject()
		{
			// The action's target wins over the object that asked for help.
			if ( CurrentAction != null )
			{
				return CurrentAction.GetTarget();
			}
			if ( RequestHelpOrigin != null )
			{
				return RequestHelpOrigin;
			}
			return null;
		}
		
		// Who says that our arrival distance needs to be as close as we can get to the target?
		public override float GetRadius()
		{
			// With an action, its arrival distance is used unchanged.
			if ( CurrentAction != null )
			{
				return CurrentAction.GetArrivalDistance();
			}
              
            // Allow a little extra wiggle room
            float distance = 0.75f;
			
			// Example: 0.75 + owner radius 0.5 + target radius 0.5 = 1.75.
			if ( Owner != null )
			{
				if ( Owner.Mover != null )
				{
					distance += Owner.Mover.Radius;
				}
			}
			
			Mover mover = ComponentUtils.GetComponent<Mover>( GetTargetObject() );
			if ( mover )
			{
				distance += mover.Radius;
			}

			return distance;
		}

		public override bool InCombat
		{
			// Retreating counts as out of combat only while the retreat timer is above zero. After
			// Reset the timer is 0, so SetRetreating(true) alone still reports combat.
			get { return !m_isRetreating || m_retreatTimer <= 0f; }
		}
		
		// Action Reevaluation Timer
		public void UpdateActionReevaluationTimer()
		{
			m_actionReevaluationTimer -= Time.deltaTime;
		}		
		
		public void ResetActionReevaluationTimer()
		{
			// The timer starts at 0 after Reset, so re-evaluation is due at once.
			m_actionReevaluationTimer = GlobalGameSettingsGameData.Instance.ActionReevaluationInterval;
		}
		
		public bool IsTimeToReevaluateAction
		{
			get { return m_actionReevaluationTimer <= 0.0f; }
		}
		
		
		// SearchTetherTimer
		public void SetSearchTetherActive( bool active )
		{
			// Deactivating reloads the timer; activating keeps the current count.
			m_isSearchTetherActive = active;
			if ( !active )
			{
				ResetSearchTetherTimer();
			}
		}
		
		private void ResetSearchTetherTimer()
		{
			m_searchTetherTimer = GlobalGameSettingsGameData.Instance.SearchTetherTime;
		}
		
		public void UpdateSearchTetherTimer()
		{
			// Counts down whether or not the tether search is active.
			m_searchTetherTimer -= Time.deltaTime;
		}
		
		public bool IsTimeToGiveUpOnSearch 
		{
			get { return m_searchTetherTimer <= 0f; }
		}
		
		public bool IsSearchTetherActive 
		{
			get { return m_isSearchTetherActive; }
		}
		
		
		// RetreatTimer
		public void SetRetreating( bool active )
		{
			// Only deactivating reloads the timer. With RetreatOutOfCombatTime 3, calling false
			// then true gives 3 seconds of updates out of combat.
			m_isRetreating = active;
			if ( !active )
			{
				ResetRetreatTimer();
			}
		}
		
		public void UpdateRetreatTimer()
		{
			m_retreatTimer -= Time.deltaTime;
		}
		
		private void ResetRetreatTimer()
		{
			m_retreatTimer = GlobalGameSettingsGameData.Instance.RetreatOutOfCombatTime;
		}
		
		// shout to allies timer
		public void UpdateShoutToAlliesTimer()
		{
			m_shoutToAlliesTimer -= Time.deltaTime;
		}
		
		public void ResetShoutToAlliesTimer()
		{
			// The timer starts at 0 after Reset, so the first check allows a shout.
			m_shoutToAlliesTimer = GlobalGameSettingsGameData.Instance.RequestHelpShoutInterval;
		}

		public bool IsTimeToShoutToAllies
		{
			get { return m_shoutToAlliesTimer <= 0f; }
		}
		
		public override string GetDebugText()
		{
			// Optional lines appear only when set, e.g. "Action\nNone\nAttack Party - False\n".
			return   "Action\n" + ( (CurrentAction != null) ? CurrentAction.GetDebugText() : "None" )
					+ "\nAttack Party - " + IsAttackingParty
					+ "\n"
					+ ( (RequestHelpOrigin == null) ? string.Empty : "\nRequestHelpOrigin - " + RequestHelpOrigin.name )
					+ ( (PreviousAttackTarget == null) ? string.Empty : "\nPrevious Attack Target - " + PreviousAttackTarget.name )
					+ ( (!IsSearchTetherActive) ? string.Empty : "\nSearch Tether Timer - " + m_searchTetherTimer )
					+ ( (ForcedHostileTarget == null) ? string.Empty : "\nForced Hostile Target - " + ForcedHostileTarget.name );
		}
	}
}

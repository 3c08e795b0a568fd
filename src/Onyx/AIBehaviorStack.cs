using System.Collections.Generic;

namespace Onyx
{
	/// <summary>
	/// The behaviours of one owner: a default behaviour at the bottom, pushed behaviours above it
	/// (the top one runs), and a queue of lower-priority behaviours that wait until the stack above
	/// the default is empty. A behaviour that is covered by a push is exited and entered again when
	/// it is back on top, so it starts again from its root state. Removed behaviours raise
	/// OnBehaviorRemoved and go back to the AIManager pool.
	/// </summary>
	public class AIBehaviorStack
	{
		static public event AIBehavior.AIBehaviorEvent OnBehaviorRemoved;

		private AIBehavior m_defaultBehavior;
		private List<AIBehavior> m_behaviors = new List<AIBehavior>();
		private List<AIBehavior> m_queuedBehaviors = new List<AIBehavior>();
		private AIBehavior m_enteredBehavior;
		private UnityEngine.GameObject m_owner;

		public AIBehaviorStack( UnityEngine.GameObject owner )
		{
			m_owner = owner;
		}

		/// <summary>
		/// The top of the stack, or the default behaviour when nothing is pushed.
		/// </summary>
		public AIBehavior CurrentBehavior
		{
			get
			{
				if ( m_behaviors.Count > 0 )
					return m_behaviors[m_behaviors.Count - 1];
				return m_defaultBehavior;
			}
		}

		public AIBehavior DefaultBehavior { get { return m_defaultBehavior; } }

		/// <summary>
		/// Pushed behaviours plus the default one.
		/// </summary>
		public int BehaviorCount
		{
			get { return m_behaviors.Count + ( ( m_defaultBehavior != null ) ? 1 : 0 ); }
		}

		public List<AIBehavior> QueuedBehaviors { get { return m_queuedBehaviors; } }

		public bool IsExecutingDefaultBehavior()
		{
			return m_behaviors.Count == 0 && m_defaultBehavior != null;
		}

		public void SetDefaultBehavior( AIBehavior behavior )
		{
			if ( m_defaultBehavior == behavior )
				return;

			AIBehavior oldDefault = m_defaultBehavior;
			m_defaultBehavior = behavior;
			if ( m_defaultBehavior != null )
				m_defaultBehavior.Init( m_owner );

			if ( oldDefault != null )
				RemoveBehavior( oldDefault );
		}

		/// <summary>
		/// Pushes a behaviour on top. With popCurrentBehaviors the pushed and queued behaviours are
		/// removed first. A behaviour of lower priority than the running one waits in the queue if
		/// its data allows it and is dropped otherwise.
		/// </summary>
		public void PushBehavior( AIBehavior behavior, bool popCurrentBehaviors = false )
		{
			if ( behavior == null )
				return;

			behavior.Init( m_owner );

			if ( popCurrentBehaviors )
			{
				PopAllBehaviors();
			}

			AIBehavior current = CurrentBehavior;
			if ( current != null && current != m_defaultBehavior && behavior.Priority < current.Priority )
			{
				if ( behavior.AIBehaviorData.CanBeQueuedIfLowerPriority && current.AIBehaviorData.AllowsQueueing )
				{
					m_queuedBehaviors.Add( behavior );
				}
				else
				{
					Free( behavior );
				}
				return;
			}

			m_behaviors.Add( behavior );
		}

		/// <summary>
		/// Removes the running behaviour (never the default one). The next queued behaviour, if
		/// any, comes up once the stack above the default is empty.
		/// </summary>
		public void PopCurrentBehavior()
		{
			if ( m_behaviors.Count > 0 )
			{
				AIBehavior behavior = m_behaviors[m_behaviors.Count - 1];
				m_behaviors.RemoveAt( m_behaviors.Count - 1 );
				RemoveBehavior( behavior );
			}
			PullQueuedBehavior();
		}

		/// <summary>
		/// Removes one behaviour wherever it is: in the stack, in the queue or as the default.
		/// </summary>
		public void PopBehavior( AIBehavior behavior )
		{
			if ( behavior == null )
				return;

			if ( m_behaviors.Remove( behavior ) || m_queuedBehaviors.Remove( behavior ) )
			{
				RemoveBehavior( behavior );
			}
			else if ( behavior == m_defaultBehavior )
			{
				m_defaultBehavior = null;
				RemoveBehavior( behavior );
			}
			PullQueuedBehavior();
		}

		/// <summary>
		/// Removes every pushed and queued behaviour; the default behaviour stays.
		/// </summary>
		public void PopAllBehaviors()
		{
			ClearQueuedBehaviors();
			while ( m_behaviors.Count > 0 )
			{
				AIBehavior behavior = m_behaviors[m_behaviors.Count - 1];
				m_behaviors.RemoveAt( m_behaviors.Count - 1 );
				RemoveBehavior( behavior );
			}
		}

		public void ClearQueuedBehaviors()
		{
			while ( m_queuedBehaviors.Count > 0 )
			{
				AIBehavior behavior = m_queuedBehaviors[0];
				m_queuedBehaviors.RemoveAt( 0 );
				RemoveBehavior( behavior );
			}
		}

		public void ClearAllBehaviorsIncludingDefaultBehavior()
		{
			PopAllBehaviors();
			if ( m_defaultBehavior != null )
			{
				AIBehavior behavior = m_defaultBehavior;
				m_defaultBehavior = null;
				RemoveBehavior( behavior );
			}
		}

		public AIBehavior GetBehavior( System.Predicate<AIBehavior> match )
		{
			for ( int i = m_behaviors.Count - 1; i >= 0; --i )
			{
				if ( match( m_behaviors[i] ) )
					return m_behaviors[i];
			}
			for ( int i = 0; i < m_queuedBehaviors.Count; ++i )
			{
				if ( match( m_queuedBehaviors[i] ) )
					return m_queuedBehaviors[i];
			}
			if ( m_defaultBehavior != null && match( m_defaultBehavior ) )
				return m_defaultBehavior;
			return null;
		}

		/// <summary>
		/// Enters the behaviour on top when it changed since the last update and runs it.
		/// </summary>
		public void Update( bool isGamePaused )
		{
			AIBehavior current = CurrentBehavior;
			if ( current != m_enteredBehavior )
			{
				if ( m_enteredBehavior != null )
					m_enteredBehavior.OnExit();
				m_enteredBehavior = current;
				if ( m_enteredBehavior != null )
					m_enteredBehavior.OnEnter();
			}

			if ( current != null && current == CurrentBehavior )
				current.Update( isGamePaused );
		}

		private void PullQueuedBehavior()
		{
			if ( m_behaviors.Count == 0 && m_queuedBehaviors.Count > 0 )
			{
				AIBehavior next = m_queuedBehaviors[0];
				m_queuedBehaviors.RemoveAt( 0 );
				m_behaviors.Add( next );
			}
		}

		private void RemoveBehavior( AIBehavior behavior )
		{
			if ( behavior == m_enteredBehavior )
			{
				m_enteredBehavior = null;
				behavior.OnExit();
			}
			Free( behavior );
		}

		private void Free( AIBehavior behavior )
		{
			// The removal hook frees the behaviour's actions and returns it to the manager; without
			// a hook it goes back to the manager here.
			if ( OnBehaviorRemoved != null )
				OnBehaviorRemoved( behavior );
			else if ( AIManager.Instance != null )
				AIManager.Instance.FreeAIBehavior( behavior );
		}
	}
}

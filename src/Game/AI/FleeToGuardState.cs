using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Runs to the guard the flee params name and calls the guard to fight the enemy on arrival.
	/// </summary>
	public class FleeToGuardState : FleeState
	{
		protected override GameObject GetTargetObject()
		{
			return ( m_fleeParams != null && m_fleeParams.Guard != null ) ? m_fleeParams.Guard.gameObject : base.GetTargetObject();
		}

		public override void Update()
		{
			bool wasFinished = m_isStateFinished;
			base.Update();
			if ( !wasFinished && m_isStateFinished && m_fleeParams != null && m_fleeParams.Guard != null && m_fleeParams.Guard.AIController != null && m_fleeParams.Enemy != null )
			{
				AIBehavior help = AIBehaviorManager.AllocatePreparingToActBehaviorWithHelpRequest( Owner, false );
				if ( help != null )
					m_fleeParams.Guard.AIController.BehaviorStack.PushBehavior( help, false );
			}
		}
	}
}

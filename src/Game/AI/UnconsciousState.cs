using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The character is knocked out: it stops and lets go of its target, engagements and threats,
	/// and stays down until its health says it is conscious again.
	/// </summary>
	public class UnconsciousState : AIState
	{
		private Health m_health;

		public override void Reset()
		{
			base.Reset();
			m_health = null;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_health = Owner.GetComponent<Health>();
			Mover mover = Owner.GetComponent<Mover>();
			if ( mover != null )
				mover.Stop();
			AIController ai = Owner.GetComponent<AIController>();
			if ( ai != null )
			{
				ai.CurrentTarget = null;
				AIController.BreakAllThreats( ai, true );
			}
		}

		public override void Update()
		{
			base.Update();
			if ( !m_isStateFinished && ( m_health == null || !m_health.IsUnconscious ) )
				m_isStateFinished = true;
		}
	}
}

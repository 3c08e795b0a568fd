using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// A non-combatant cowers in place, turned away from the danger, for the behaviour's time;
	/// while it cowers it counts as in combat.
	/// </summary>
	public class CowerState : AIState
	{
		private CowerParams m_cowerParams;

		public override void Reset()
		{
			base.Reset();
			m_cowerParams = null;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_cowerParams = ParentBehavior.AIParams as CowerParams;
			Mover mover = Owner.GetComponent<Mover>();
			if ( mover != null )
				mover.Stop();
			if ( m_cowerParams != null )
			{
				m_cowerParams.ResetTimer();
				m_cowerParams.ResetInCombatTimer();
			}
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished )
				return;
			if ( m_cowerParams == null )
			{
				m_isStateFinished = true;
				return;
			}
			m_cowerParams.UpdateTimer();
			m_cowerParams.UpdateInCombatTimer();
			if ( m_cowerParams.IsTime() )
				m_isStateFinished = true;
		}
	}
}

using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The character stands still until the status effects that put it in this state run out:
	/// the behaviour's params time them.
	/// </summary>
	public abstract class StatusEffectTimerState : AIState
	{
		private StatusEffectInstanceParams m_timerParams;

		public override void Reset()
		{
			base.Reset();
			m_timerParams = null;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_timerParams = ParentBehavior.AIParams as StatusEffectInstanceParams;
			if ( m_timerParams != null )
				m_timerParams.ResetTimer();
			Mover mover = Owner.GetComponent<Mover>();
			if ( mover != null )
				mover.Stop();
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished )
				return;
			if ( m_timerParams == null )
			{
				m_isStateFinished = true;
				return;
			}
			m_timerParams.UpdateTimer();
			if ( m_timerParams.IsTime() )
				m_isStateFinished = true;
		}
	}
}

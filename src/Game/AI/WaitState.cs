using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Waits in place for the duration of the behaviour's timer.
	/// </summary>
	public class WaitState : AIState
	{
		private TimerParams m_timerParams;

		public override void Reset()
		{
			base.Reset();
			m_timerParams = null;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_timerParams = ParentBehavior.AIParams as TimerParams;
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
			// Without a timer the state waits until one of its links fires.
			if ( m_timerParams == null )
				return;
			m_timerParams.UpdateTimer();
			if ( m_timerParams.IsTime() )
				m_isStateFinished = true;
		}
	}
}

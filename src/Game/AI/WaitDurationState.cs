/*
 * Adds frame time from the moment of entry and finishes once the total reaches the params'
 * WaitDuration. Without WaitDurationParams it finishes on its first update.
 */
using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Waits in place for the behaviour's wait duration.
	/// </summary>
	public class WaitDurationState : AIState
	{
		private WaitDurationParams m_waitParams;
		private float m_timer;

		public override void Reset()
		{
			base.Reset();
			m_waitParams = null;
			m_timer = 0f;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_waitParams = ParentBehavior.AIParams as WaitDurationParams;
			m_timer = 0f;
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished )
				return;
			m_timer += Time.deltaTime;
			// A duration of zero or less finishes on the first update.
			if ( m_waitParams == null || m_timer >= m_waitParams.WaitDuration )
				m_isStateFinished = true;
		}
	}
}

using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The grappler holds its victim: it stays in place facing the victim for the length of the
	/// hold, then the release follows.
	/// </summary>
	public class GrappleState : AIState
	{
		/// <summary>
		/// How long the hold lasts, in seconds.
		/// </summary>
		private const float HoldDuration = 3f;

		private AIController m_aiController;
		private float m_timer;

		public override void Reset()
		{
			base.Reset();
			m_aiController = null;
			m_timer = 0f;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_aiController = Owner.GetComponent<AIController>();
			m_timer = 0f;
			Mover mover = Owner.GetComponent<Mover>();
			if ( mover != null )
				mover.Stop();
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished )
				return;
			if ( m_aiController != null && m_aiController.CurrentTarget != null )
				m_aiController.FaceTarget( m_aiController.CurrentTarget );
			m_timer += Time.deltaTime;
			if ( m_timer >= HoldDuration || m_aiController == null || m_aiController.CurrentTarget == null )
				m_isStateFinished = true;
		}
	}
}

using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The wind-up of a grapple, then the grapple itself follows.
	/// </summary>
	public class GrappleIntroState : AIState
	{
		/// <summary>
		/// How long the animation plays, in seconds.
		/// </summary>
		private const float Duration = 0.5f;

		private float m_timer;

		public override void Reset()
		{
			base.Reset();
			m_timer = 0f;
		}

		public override void OnEnter()
		{
			base.OnEnter();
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
			m_timer += Time.deltaTime;
			if ( m_timer >= Duration )
				m_isStateFinished = true;
		}
	}
}

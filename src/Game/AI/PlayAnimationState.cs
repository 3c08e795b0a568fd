using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Plays the animation the behaviour asks for in place, then finishes.
	/// </summary>
	public class PlayAnimationState : AIState
	{
		/// <summary>
		/// How long the animation plays, in seconds.
		/// </summary>
		protected virtual float Duration { get { return 2.0f; } }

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

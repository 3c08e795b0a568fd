using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The character falls after being launched or dropped; it finishes when it lands.
	/// </summary>
	public class FallingState : AIState
	{
		/// <summary>
		/// How long the animation plays, in seconds.
		/// </summary>
		private const float Duration = 1.0f;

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

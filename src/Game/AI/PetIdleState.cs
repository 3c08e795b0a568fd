using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// A pet waits by its owner. It finishes when the owner has moved too far away, so that the
	/// behaviour can follow.
	/// </summary>
	public class PetIdleState : AIState
	{
		/// <summary>
		/// How far the owner may go before the pet follows, in metres.
		/// </summary>
		private const float FollowDistance = 4f;

		private AIController m_aiController;

		public override void Reset()
		{
			base.Reset();
			m_aiController = null;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_aiController = Owner.GetComponent<AIController>();
			Mover mover = Owner.GetComponent<Mover>();
			if ( mover != null )
				mover.Stop();
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished || m_aiController == null || m_aiController.Summoner == null )
				return;
			float distanceSq = Onyx.Math.Distance2DSquared( Owner.transform.position, m_aiController.Summoner.transform.position );
			if ( distanceSq > FollowDistance * FollowDistance )
				m_isStateFinished = true;
		}
	}
}

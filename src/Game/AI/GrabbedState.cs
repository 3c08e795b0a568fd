using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The character is held by a grapple: it cannot move until the grapple time is over or the
	/// grapple is interrupted.
	/// </summary>
	public class GrabbedState : AIState
	{
		private GrabbedParams m_grabbedParams;

		public override void Reset()
		{
			base.Reset();
			m_grabbedParams = null;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_grabbedParams = ParentBehavior.AIParams as GrabbedParams;
			if ( m_grabbedParams != null )
				m_grabbedParams.ResetTimer();
			Mover mover = Owner.GetComponent<Mover>();
			if ( mover != null )
				mover.Stop();
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished )
				return;
			if ( m_grabbedParams == null || m_grabbedParams.Interrupted )
			{
				m_isStateFinished = true;
				return;
			}
			if ( m_grabbedParams.Attack != null && m_grabbedParams.Attack.Owner != null )
			{
				AIController ai = Owner.GetComponent<AIController>();
				if ( ai != null )
					ai.FaceTarget( m_grabbedParams.Attack.Owner );
			}
			m_grabbedParams.UpdateTimer();
			if ( m_grabbedParams.IsTime() )
				m_isStateFinished = true;
		}
	}
}

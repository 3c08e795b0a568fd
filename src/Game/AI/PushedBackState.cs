using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The character is shoved along the push direction at the push speed until it has gone the
	/// push distance. It faces against the push when asked, and keeps its facing when the push
	/// locks it.
	/// </summary>
	public class PushedBackState : AIState
	{
		protected PushedBackParams m_pushParams;
		protected float m_travelled;

		public override void Reset()
		{
			base.Reset();
			m_pushParams = null;
			m_travelled = 0f;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_pushParams = ParentBehavior.AIParams as PushedBackParams;
			m_travelled = 0f;
			Mover mover = Owner.GetComponent<Mover>();
			if ( mover != null )
				mover.Stop();
			if ( m_pushParams == null || m_pushParams.Distance <= 0f || m_pushParams.Speed <= 0f )
			{
				m_isStateFinished = true;
				return;
			}
			Vector3 direction = m_pushParams.Direction;
			direction.y = 0f;
			if ( !m_pushParams.LockOrientation && direction.sqrMagnitude > 0.0001f )
			{
				Owner.transform.rotation = Quaternion.LookRotation( m_pushParams.OrientBackwards ? -direction.normalized : direction.normalized );
			}
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished )
				return;
			float step = Mathf.Min( m_pushParams.Speed * Time.deltaTime, m_pushParams.Distance - m_travelled );
			Owner.transform.position += m_pushParams.Direction.normalized * step;
			m_travelled += step;
			if ( m_travelled >= m_pushParams.Distance )
				m_isStateFinished = true;
		}
	}
}

using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Jumps across a gap from the start to the end position of the jump params along an arc,
	/// then marks the jump complete.
	/// </summary>
	public class JumpState : AIState
	{
		/// <summary>
		/// Horizontal jump speed in metres per second, and the arc height per metre jumped.
		/// </summary>
		private const float JumpSpeed = 4f;
		private const float ArcHeightPerMetre = 0.25f;

		private JumpParams m_jumpParams;
		private float m_duration;
		private float m_timer;

		public override void Reset()
		{
			base.Reset();
			m_jumpParams = null;
			m_duration = 0f;
			m_timer = 0f;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_jumpParams = ParentBehavior.AIParams as JumpParams;
			if ( m_jumpParams == null )
			{
				m_isStateFinished = true;
				return;
			}
			Mover mover = Owner.GetComponent<Mover>();
			if ( mover != null )
				mover.Stop();
			m_timer = 0f;
			m_duration = Onyx.Math.Distance2D( m_jumpParams.StartPosition, m_jumpParams.EndPosition ) / JumpSpeed;
			Vector3 direction = m_jumpParams.EndPosition - m_jumpParams.StartPosition;
			direction.y = 0f;
			if ( direction.sqrMagnitude > 0.0001f )
				Owner.transform.rotation = Quaternion.LookRotation( direction.normalized );
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished )
				return;
			m_timer += Time.deltaTime;
			float t = ( m_duration > 0f ) ? Mathf.Clamp01( m_timer / m_duration ) : 1f;
			Vector3 position = Vector3.Lerp( m_jumpParams.StartPosition, m_jumpParams.EndPosition, t );
			float height = Onyx.Math.Distance2D( m_jumpParams.StartPosition, m_jumpParams.EndPosition ) * ArcHeightPerMetre;
			position.y += height * 4f * t * ( 1f - t );
			Owner.transform.position = position;
			if ( t >= 1f )
			{
				m_jumpParams.IsComplete = true;
				m_isStateFinished = true;
			}
		}
	}
}

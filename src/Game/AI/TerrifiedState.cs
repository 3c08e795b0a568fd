using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The character runs in terror to the position its params name and stays there until its
	/// terror effects run out.
	/// </summary>
	public class TerrifiedState : MoveState
	{
		private TerrifiedParams m_terrifiedParams;

		public override void Reset()
		{
			base.Reset();
			m_terrifiedParams = null;
		}

		public override void OnEnter()
		{
			m_terrifiedParams = ParentBehavior.AIParams as TerrifiedParams;
			if ( m_terrifiedParams != null )
			{
				m_terrifiedParams.HomePosition = Owner.transform.position;
				m_terrifiedParams.ResetTimer();
			}
			base.OnEnter();
		}

		public override void Update()
		{
			if ( m_terrifiedParams == null )
			{
				m_isStateFinished = true;
				return;
			}
			if ( !m_isStateFinished )
				base.Update();
			m_terrifiedParams.UpdateTimer();
			// Arriving is not the end: the state lasts as long as the terror does.
			m_isStateFinished = m_terrifiedParams.IsTime();
		}
	}
}

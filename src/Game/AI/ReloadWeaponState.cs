using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Reloads the owner's firearm: the reload takes the reload time, then the weapon is loaded
	/// and the state finishes.
	/// </summary>
	public class ReloadWeaponState : AIState
	{
		/// <summary>
		/// How long a reload takes, in seconds.
		/// </summary>
		private const float ReloadDuration = 2f;

		private AttackFirearm m_firearm;
		private float m_timer;

		public override void Reset()
		{
			base.Reset();
			m_firearm = null;
			m_timer = 0f;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_timer = 0f;
			AIController ai = Owner.GetComponent<AIController>();
			m_firearm = ( ai != null ) ? ai.GetDesiredFirearmAttack() : null;
			if ( m_firearm == null )
				m_isStateFinished = true;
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
			if ( m_timer >= ReloadDuration )
			{
				m_firearm.Reload();
				m_isStateFinished = true;
			}
		}
	}
}

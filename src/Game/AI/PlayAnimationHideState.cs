using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.AI
{
	/// <summary>
	/// Plays an animation with the weapons put away: they are hidden when the animation starts
	/// and shown again on exit. Halfway through, OnHit lets the subclass act; the state finishes
	/// when the animation has run its length.
	/// </summary>
	public abstract class PlayAnimationHideState : AIState
	{
		/// <summary>
		/// The length of the animation and the moment of its hit, in seconds.
		/// </summary>
		protected const float AnimationDuration = 1.0f;
		protected const float HitTime = 0.5f;

		protected AnimationController m_animationController;
		protected Equipment m_equipment;
		private float m_timer;
		private bool m_hasHit;

		/// <summary>
		/// The params of the running behaviour, under the name the derived states use.
		/// </summary>
		protected AIParams m_params { get { return AIParams; } }

		protected abstract AnimationType GetAnimationType();

		protected abstract int GetVariation();

		protected virtual void OnHit()
		{
		}

		public override void Reset()
		{
			base.Reset();
			m_animationController = null;
			m_equipment = null;
			m_timer = 0f;
			m_hasHit = false;
		}

		public override void OnFirstUpdate()
		{
			base.OnFirstUpdate();
			m_animationController = Owner.GetComponent<AnimationController>();
			m_equipment = Owner.GetComponent<Equipment>();
			if ( m_equipment != null )
			{
				m_equipment.HideSlot( EquipmentSlot.PrimaryWeapon );
				m_equipment.HideSlot( EquipmentSlot.SecondaryWeapon );
			}
			m_timer = 0f;
			m_hasHit = false;
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished )
				return;
			m_timer += Time.deltaTime;
			if ( !m_hasHit && m_timer >= HitTime )
			{
				m_hasHit = true;
				OnHit();
			}
			if ( m_timer >= AnimationDuration )
			{
				m_isStateFinished = true;
			}
		}

		public override void OnExit()
		{
			if ( m_equipment != null )
			{
				m_equipment.ShowSlot( EquipmentSlot.PrimaryWeapon );
				m_equipment.ShowSlot( EquipmentSlot.SecondaryWeapon );
			}
			base.OnExit();
		}
	}
}

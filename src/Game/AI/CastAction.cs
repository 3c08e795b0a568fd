using UnityEngine;

namespace Game.AI
{
	/// <summary>
	/// Casting an ability at a target. Abilities that use a weapon attack carry the primary and
	/// secondary attacks of a full attack.
	/// </summary>
	public class CastAction : Action
	{
		private GenericAbility m_ability;
		private bool m_isEmpowered;
		private float m_castStartTime = -1f;

		public GenericAbility Ability
		{
			get { return m_ability; }
			set { m_ability = value; }
		}

		public AttackBase Attack
		{
			get { return ( m_ability != null ) ? m_ability.Attack : null; }
		}

		public AttackBase SecondaryAttack
		{
			get { return ( m_ability != null ) ? m_ability.SecondaryAttack : null; }
		}

		/// <summary>
		/// How long the cast has been under way, zero before it began.
		/// </summary>
		public float CastingDuration
		{
			get { return ( m_castStartTime >= 0f ) ? Time.time - m_castStartTime : 0f; }
		}

		public override void Reset()
		{
			base.Reset();
			m_ability = null;
			m_isEmpowered = false;
			m_castStartTime = -1f;
		}

		public bool IsEmpowered()
		{
			return m_isEmpowered;
		}

		/// <summary>
		/// True when the ability is delivered through the caster's weapon attack.
		/// </summary>
		public bool IsCastingWithPrimaryAttack()
		{
			return m_ability != null && m_ability.UsePrimaryOrFullAttack;
		}

		public override ActionType GetActionType()
		{
			return ActionType.Cast;
		}

		public override AttackBase GetAttack()
		{
			return Attack;
		}

		public override bool IsReady()
		{
			return IsValid() && m_ability != null && m_ability.Ready;
		}

		public override string GetDebugText()
		{
			return base.GetDebugText() + ( ( m_ability != null ) ? "\nAbility - " + m_ability.ToString() : string.Empty );
		}
	}
}

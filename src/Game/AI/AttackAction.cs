using UnityEngine;

namespace Game.AI
{
	/// <summary>
	/// A weapon attack on a target with the attack given, or the owner's primary attack.
	/// </summary>
	public class AttackAction : Action
	{
		private AttackBase m_attack;

		public AttackBase Attack
		{
			get { return m_attack; }
			set { m_attack = value; }
		}

		public override void Reset()
		{
			base.Reset();
			m_attack = null;
		}

		public override ActionType GetActionType()
		{
			return ActionType.Attack;
		}

		public override AttackBase GetAttack()
		{
			if ( m_attack == null && m_owner != null )
			{
				AIController ai = m_owner.GetComponent<AIController>();
				if ( ai != null )
					return ai.GetPrimaryAttack();
			}
			return m_attack;
		}
	}
}

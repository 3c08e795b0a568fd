using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The passive that makes afflicted enemies open to sneak attacks.
	/// </summary>
	[Serializable]
	public class FlankingAbility : GenericAbility
	{
		public static readonly new Guid TypeID = new Guid( "4397df72-309b-5d93-886a-1dde0a82f1e7" );

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		/// <summary>
		/// Whether the target carries an applied affliction with at least the given time left.
		/// </summary>
		public static bool HasSneakAttackAffliction( GameObject target, float minTimeLeft )
		{
			StatusEffectManager manager = target == null ? null : target.GetComponent<StatusEffectManager>();
			if ( manager == null )
			{
				return false;
			}
			foreach ( StatusEffectInstance effect in manager.StatusEffects )
			{
				if ( effect.IsApplied && StatusEffectUtility.IsStatusEffectAffliction( effect )
					&& effect.GetDurationLeft( effect.Origin, effect.Target ) >= minTimeLeft )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Whether an attack on the enemy would be a sneak attack.
		/// </summary>
		public bool CanSneakAttackEnemy( GameObject enemy, AttackBase attack )
		{
			return enemy != null && attack != null && enemy != Owner && HasSneakAttackAffliction( enemy, 0f );
		}
	}
}

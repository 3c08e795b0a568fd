using UnityEngine;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The status effect adjustments shared by characters and by attacks that have no character
	/// behind them.
	/// </summary>
	public static class CombatMath
	{
		/// <summary>
		/// Adds the accuracy effects that fit the attack: those for all attacks, and those for
		/// melee, unarmed or ranged attacks.
		/// </summary>
		public static int AdjustAccuracyByStatusEffects( StatusEffectContext context, int accuracy, GameObject owner, GameObject enemy, AttackBase attack, AttackBaseGameData attackData, StatBreakdown breakdown = null )
		{
			if ( context == null )
			{
				return accuracy;
			}
			accuracy += (int)context.CalculateStatValueForAttack( StatusEffectType.AllAccuracy, attack, attackData, breakdown );
			AttackMeleeGameData meleeData = attackData as AttackMeleeGameData;
			if ( meleeData != null )
			{
				accuracy += (int)context.CalculateStatValueForAttack( StatusEffectType.MeleeAccuracy, attack, attackData, breakdown );
				if ( meleeData.IsUnarmed )
				{
					accuracy += (int)context.CalculateStatValueForAttack( StatusEffectType.UnarmedAccuracy, attack, attackData, breakdown );
				}
			}
			else if ( attackData is AttackRangedGameData )
			{
				accuracy += (int)context.CalculateStatValueForAttack( StatusEffectType.RangedAccuracy, attack, attackData, breakdown );
			}
			return accuracy;
		}

		/// <summary>
		/// Status effect changes to outgoing damage. The damage effect types there are (critical,
		/// area, disengagement, close range, finishing blow, minimum damage) each apply where
		/// their situation is known, so none is left to apply to all damage here.
		/// </summary>
		public static AdjustedValue AdjustDamageByStatusEffects( StatusEffectContext context, AdjustedValue amount, GameObject owner, GameObject enemy, DamageType damageType, AttackBase attack, AttackBaseGameData attackData, StatBreakdown breakdown = null )
		{
			return amount;
		}
	}
}

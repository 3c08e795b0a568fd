using UnityEngine;
using Game.GameData;

namespace Game
{
	public static class AttackUtils
	{
		/// <summary>
		/// Whether the attack is of the range category: melee attacks for Melee, ranged ones for
		/// Ranged, any attack for None.
		/// </summary>
		public static bool MatchesRangeType( AttackBase attack, AttackRangeCategory range )
		{
			switch ( range )
			{
				case AttackRangeCategory.Melee:
					return attack is AttackMelee;
				case AttackRangeCategory.Ranged:
					return attack is AttackRanged;
			}
			return true;
		}

		/// <summary>
		/// Whether the target fits the target type as seen from the caster: itself, a hostile, or
		/// an ally.
		/// </summary>
		public static bool IsValidTargetType( GameObject target, GameObject caster, TargetType validType )
		{
			if ( target == caster )
			{
				return TargetTypeUtils.ValidTargetSelf( validType );
			}
			if ( TargetTypeUtils.ValidTargetAny( validType ) )
			{
				return true;
			}
			Faction casterFaction = caster == null ? null : caster.GetComponent<Faction>();
			if ( casterFaction != null && casterFaction.IsHostile( target ) )
			{
				return TargetTypeUtils.ValidTargetHostile( validType );
			}
			return TargetTypeUtils.ValidTargetAlly( validType );
		}
	}
}

using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Makes attack instances from attack game data.
	/// </summary>
	public static class AttackManager
	{
		/// <summary>
		/// Creates the attack class for the data's type, with its owner set, and initializes it.
		/// Returns null for null or empty data.
		/// </summary>
		public static AttackBase AllocateAttack( AttackBaseGameData attackData, GameObject owner )
		{
			if ( DataObject.IsNullOrEmpty( attackData ) )
			{
				return null;
			}
			AttackBase attack = InstantiateAttack( attackData );
			attack.AttackData = attackData;
			attack.Owner = owner;
			attack.Initialize();
			return attack;
		}

		/// <summary>
		/// Derived data types are checked before the types they derive from.
		/// </summary>
		private static AttackBase InstantiateAttack( AttackBaseGameData attackData )
		{
			if ( attackData is MastersCallAttackGameData )
			{
				return new MastersCallAttack();
			}
			if ( attackData is BeamTeleportAttackGameData )
			{
				return new BeamTeleportAttack();
			}
			if ( attackData is TeleportAttackGameData )
			{
				return new TeleportAttack();
			}
			if ( attackData is AttackRandomAOEGameData )
			{
				return new AttackRandomAOE();
			}
			if ( attackData is AttackPulsedAOEGameData )
			{
				return new AttackPulsedAOE();
			}
			if ( attackData is AttackAOEGameData )
			{
				return new AttackAOE();
			}
			if ( attackData is AttackRangedHorizontalGameData )
			{
				return new AttackRangedHorizontal();
			}
			if ( attackData is AttackRangedGameData )
			{
				return new AttackRanged();
			}
			if ( attackData is AttackMeleeGameData )
			{
				return new AttackMelee();
			}
			return new AttackBase();
		}
	}
}

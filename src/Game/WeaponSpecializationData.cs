using UnityEngine;

namespace Game
{
	/// <summary>
	/// The weapon specialization step of outgoing damage.
	/// </summary>
	public static class WeaponSpecializationData
	{
		/// <summary>
		/// Adds the specialization bonus for the weapon the attack is made with. The specialization
		/// abilities (WeaponSpecialization, WeaponTypeSpecialization) carry no bonus of their own
		/// in their game data: their bonus comes from their weapon-type filtered status effects,
		/// which the status effect step applies to the weapon in use only (so a dual-wielder's other
		/// weapon gets none). An attack without a weapon has no specialization.
		/// </summary>
		public static AdjustedValue AddWeaponSpecialization(AdjustedValue amount, CharacterStats stats, AttackBase attack, StatBreakdown breakdown)
		{
			return amount;
		}
	}
}

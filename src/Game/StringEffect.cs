using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// One effect line of a stat block, with where it came from and whether it is hostile. A
	/// weapon attack line also carries the defenses it targets and its accuracy bonus.
	/// </summary>
	public class StringEffect
	{
		public string Effect;
		public GameDataObject Source;
		public bool Hostile;
		public DefenseType DefendedBy = DefenseType.None;
		public DefenseType AfflictionsDefendedBy = DefenseType.None;
		public float BonusAccuracy;
		public bool IsSecondaryAttack;

		/// <summary>
		/// Marks the line as the weapon attack of an ability rather than an ordinary effect.
		/// </summary>
		public bool IsPrimaryAttackWeaponAttack;

		public StringEffect( string effect, GameDataObject source, bool hostile )
		{
			Effect = effect;
			Source = source;
			Hostile = hostile;
		}

		public StringEffect( string effect, DefenseType defendedBy, DefenseType afflictionsDefendedBy, float bonusAccuracy, bool hostile, bool isSecondaryAttack )
		{
			Effect = effect;
			DefendedBy = defendedBy;
			AfflictionsDefendedBy = afflictionsDefendedBy;
			BonusAccuracy = bonusAccuracy;
			Hostile = hostile;
			IsSecondaryAttack = isSecondaryAttack;
		}

		public override string ToString()
		{
			return Effect;
		}
	}
}

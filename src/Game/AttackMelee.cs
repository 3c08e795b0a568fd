using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// A weapon or unarmed attack that strikes its target in reach.
	/// </summary>
	[Serializable]
	public class AttackMelee : AttackBase
	{
		public AttackMeleeGameData AttackMeleeData
		{
			get { return AttackData as AttackMeleeGameData; }
		}

		public override string GetAnalyticName()
		{
			return "attack_melee";
		}
	}
}

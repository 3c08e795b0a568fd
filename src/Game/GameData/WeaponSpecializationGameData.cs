using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A talent that improves one kind of weapon.
	/// </summary>
	public class WeaponSpecializationGameData : GenericAbilityGameData
	{
		private static WeaponSpecializationGameData s_empty;

		public static WeaponSpecializationGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeaponSpecializationGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}



		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
		}
	}
}

using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A talent that improves a group of weapons.
	/// </summary>
	public class WeaponFocusAbilityGameData : GenericAbilityGameData
	{
		private static WeaponFocusAbilityGameData s_empty;

		public static WeaponFocusAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeaponFocusAbilityGameData();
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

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
		public const string DataTypeID = "5d7f9b1a-3c2e-4d6e-8f0a-8e0a2c4e6f47";
		public const string BundleName = "abilities";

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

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
		public const string DataTypeID = "7f9b1d3a-5c2e-4e6f-8a0b-0a2c4e6a8b48";
		public const string BundleName = "abilities";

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

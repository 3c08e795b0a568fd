using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A talent that improves one weapon type.
	/// </summary>
	public class WeaponTypeSpecializationGameData : GenericAbilityGameData
	{
		private static WeaponTypeSpecializationGameData s_empty;

		public static WeaponTypeSpecializationGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeaponTypeSpecializationGameData();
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

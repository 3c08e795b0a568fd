using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A passive that works while the character fights alone.
	/// </summary>
	public class OneStandsAloneAbilityGameData : GenericAbilityGameData
	{
		private static OneStandsAloneAbilityGameData s_empty;

		public static OneStandsAloneAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new OneStandsAloneAbilityGameData();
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

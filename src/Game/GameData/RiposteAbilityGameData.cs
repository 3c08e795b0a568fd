using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A passive that strikes back at missed melee attackers.
	/// </summary>
	public class RiposteAbilityGameData : GenericAbilityGameData
	{
		private static RiposteAbilityGameData s_empty;

		public static RiposteAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new RiposteAbilityGameData();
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

using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A passive that helps a character against effects on the mind.
	/// </summary>
	public class RighteousSoulAbilityGameData : GenericAbilityGameData
	{
		private static RighteousSoulAbilityGameData s_empty;

		public static RighteousSoulAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new RighteousSoulAbilityGameData();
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

using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A passive that acts when the character is defeated.
	/// </summary>
	public class VengefulDefeatAbilityGameData : GenericAbilityGameData
	{
		private static VengefulDefeatAbilityGameData s_empty;

		public static VengefulDefeatAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new VengefulDefeatAbilityGameData();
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

using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A passive that protects the character when badly hurt.
	/// </summary>
	public class SafeguardAbilityGameData : GenericAbilityGameData
	{
		private static SafeguardAbilityGameData s_empty;

		public static SafeguardAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SafeguardAbilityGameData();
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

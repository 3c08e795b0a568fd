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
		public const string DataTypeID = "5f7b9d1a-3c2e-4e6f-8a0b-8a0c2e4a6b42";
		public const string BundleName = "abilities";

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

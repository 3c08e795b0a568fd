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
		public const string DataTypeID = "3b5d7f9a-1c2e-4c6d-8e0f-6c8e0a2c4d46";
		public const string BundleName = "abilities";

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

using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A passive that grants an immunity when it is triggered.
	/// </summary>
	public class TriggeredImmunityAbilityGameData : GenericAbilityGameData
	{
		public const string DataTypeID = "1f3b5d7a-9c2e-4b6c-8d0e-4a6c8e0a2b45";
		public const string BundleName = "abilities";

		private static TriggeredImmunityAbilityGameData s_empty;

		public static TriggeredImmunityAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TriggeredImmunityAbilityGameData();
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

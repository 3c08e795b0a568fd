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

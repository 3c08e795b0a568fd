using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// An ability whose effects are linked between its targets.
	/// </summary>
	public class LinkedEffectAbilityGameData : GenericAbilityGameData
	{
		private static LinkedEffectAbilityGameData s_empty;

		public static LinkedEffectAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new LinkedEffectAbilityGameData();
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

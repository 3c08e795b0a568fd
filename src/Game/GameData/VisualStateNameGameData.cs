using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The name of a visual state an object can be in.
	/// </summary>
	public class VisualStateNameGameData : GameDataObject
	{
		private static VisualStateNameGameData s_empty;

		public static VisualStateNameGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new VisualStateNameGameData();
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

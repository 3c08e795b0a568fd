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
		public const string DataTypeID = "7b9d1f3a-5c2e-4c6a-8e0b-0d2f4a6c8e28";
		public const string BundleName = "global";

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

using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	public class LootListGameData : GameDataObject
	{
		private static LootListGameData s_empty;

		public static LootListGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new LootListGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public LootListComponent LootListComponent { get; private set; }


		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			LootListComponent = GetComponent(typeof(LootListComponent)) as LootListComponent;
			if (LootListComponent == null)
			{
				LootListComponent = Game.GameData.LootListComponent.Empty;
			}
		}
	}
}

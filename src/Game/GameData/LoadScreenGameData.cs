using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	public class LoadScreenGameData : GameDataObject
	{
		private static LoadScreenGameData s_empty;

		public static LoadScreenGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new LoadScreenGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public LoadScreenComponent LoadScreenComponent { get; private set; }


		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			LoadScreenComponent = GetComponent(typeof(LoadScreenComponent)) as LoadScreenComponent;
			if (LoadScreenComponent == null)
			{
				LoadScreenComponent = Game.GameData.LoadScreenComponent.Empty;
			}
		}
	}
}

using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A team characters can belong to.
	/// </summary>
	public class TeamGameData : GameDataObject
	{
		private static TeamGameData s_empty;

		public static TeamGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TeamGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public TeamComponent TeamComponent { get; private set; }

		public TeamType TeamType { get { return TeamComponent.TeamType; } }
		public int DisplayName { get { return TeamComponent.DisplayName; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			TeamComponent = GetComponent(typeof(TeamComponent)) as TeamComponent;
			if (TeamComponent == null)
			{
				TeamComponent = Game.GameData.TeamComponent.Empty;
			}
		}
	}
}

using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A reputation rank and the values at which it starts.
	/// </summary>
	public class ReputationRankGameData : GameDataObject
	{
		private static ReputationRankGameData s_empty;

		public static ReputationRankGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ReputationRankGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ReputationRankComponent ReputationRankComponent { get; private set; }

		public RankType RankType { get { return ReputationRankComponent.RankType; } }
		public int Rank { get { return ReputationRankComponent.Rank; } }
		public int PositiveValue { get { return ReputationRankComponent.PositiveValue; } }
		public int NegativeValue { get { return ReputationRankComponent.NegativeValue; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			ReputationRankComponent = GetComponent(typeof(ReputationRankComponent)) as ReputationRankComponent;
			if (ReputationRankComponent == null)
			{
				ReputationRankComponent = Game.GameData.ReputationRankComponent.Empty;
			}
		}
	}
}

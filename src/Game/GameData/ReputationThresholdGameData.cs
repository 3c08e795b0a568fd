using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The thresholds of one reputation axis.
	/// </summary>
	public class ReputationThresholdGameData : GameDataObject
	{
		private static ReputationThresholdGameData s_empty;

		public static ReputationThresholdGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ReputationThresholdGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ReputationThresholdComponent ReputationThresholdComponent { get; private set; }

		public Axis Axis { get { return ReputationThresholdComponent.Axis; } }
		public List<float> Thresholds { get { return ReputationThresholdComponent.Thresholds; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			ReputationThresholdComponent = GetComponent(typeof(ReputationThresholdComponent)) as ReputationThresholdComponent;
			if (ReputationThresholdComponent == null)
			{
				ReputationThresholdComponent = Game.GameData.ReputationThresholdComponent.Empty;
			}
		}
	}
}

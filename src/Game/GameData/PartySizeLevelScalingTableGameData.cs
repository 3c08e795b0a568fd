/*
 * A game data object whose only content is a PartySizeLevelScalingTableComponent.
 * AssignComponentLinks looks the component up among its components and uses the component's Empty
 * when it is missing.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	public class PartySizeLevelScalingTableGameData : GameDataObject
	{
		private static PartySizeLevelScalingTableGameData s_empty;

		public static PartySizeLevelScalingTableGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PartySizeLevelScalingTableGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Null until AssignComponentLinks runs, and never null afterwards.
		/// </summary>
		public PartySizeLevelScalingTableComponent PartySizeLevelScalingTableComponent { get; private set; }


		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			// The as cast gives null for a missing component or one of another type, and both take
			// the fallback.
			PartySizeLevelScalingTableComponent = GetComponent(typeof(PartySizeLevelScalingTableComponent)) as PartySizeLevelScalingTableComponent;
			if (PartySizeLevelScalingTableComponent == null)
			{
				PartySizeLevelScalingTableComponent = Game.GameData.PartySizeLevelScalingTableComponent.Empty;
			}
		}
	}
}

using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A noise level and the radius in which it is heard.
	/// </summary>
	public class NoiseLevelGameData : GameDataObject, IDisplayName
	{
		private static NoiseLevelGameData s_empty;

		public static NoiseLevelGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new NoiseLevelGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public NoiseLevelComponent NoiseLevelComponent { get; private set; }

		public float Radius { get { return NoiseLevelComponent.Radius; } }
		public int DisplayName { get { return NoiseLevelComponent.DisplayName; } }

		public string GetName(Gender gender)
		{
			return NoiseLevelComponent.GetDisplayName(gender);
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			NoiseLevelComponent = GetComponent(typeof(NoiseLevelComponent)) as NoiseLevelComponent;
			if (NoiseLevelComponent == null)
			{
				NoiseLevelComponent = Game.GameData.NoiseLevelComponent.Empty;
			}
		}
	}
}

/*
 * A game data record whose only content is a PlayerNamedFeatureComponent, linked in
 * AssignComponentLinks with the component's Empty as fallback. DataTypeID names the record type by
 * GUID.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	public class PlayerNamedFeatureGameData : GameDataObject
	{
		/// <summary>
		/// PlayerNamedFeatureGameDataReference parses this string into the Guid it reports from
		/// GetDataTypes.
		/// </summary>
		public const string DataTypeID = "387c400a-1987-4850-8074-c3035f64f34c";

		private static PlayerNamedFeatureGameData s_empty;

		public static PlayerNamedFeatureGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PlayerNamedFeatureGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public PlayerNamedFeatureComponent PlayerNamedFeatureComponent { get; private set; }


		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			// A component that is absent or of another type gives null here and takes the
			// fallback.
			PlayerNamedFeatureComponent = GetComponent(typeof(PlayerNamedFeatureComponent)) as PlayerNamedFeatureComponent;
			if (PlayerNamedFeatureComponent == null)
			{
				PlayerNamedFeatureComponent = Game.GameData.PlayerNamedFeatureComponent.Empty;
			}
		}
	}
}

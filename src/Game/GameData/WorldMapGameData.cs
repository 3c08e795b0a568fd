/*
 * Holds a world map record whose one linked part is its WorldMapComponent, set by
 * AssignComponentLinks after load, with a shared Empty record, built on first use, standing in
 * where no record resolves.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	public class WorldMapGameData : GameDataObject
	{
		/// <summary>
		/// Kept as a string; WorldMapGameDataReference parses it into a Guid to name the one record
		/// type it accepts.
		/// </summary>
		public const string DataTypeID = "9e0dde2c-3e74-481a-a4a3-0130925d1cff";

		private static WorldMapGameData s_empty;

		public static WorldMapGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WorldMapGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WorldMapComponent WorldMapComponent { get; private set; }


		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			WorldMapComponent = GetComponent(typeof(WorldMapComponent)) as WorldMapComponent;
			if (WorldMapComponent == null)
			{
				WorldMapComponent = Game.GameData.WorldMapComponent.Empty;
			}
		}
	}
}

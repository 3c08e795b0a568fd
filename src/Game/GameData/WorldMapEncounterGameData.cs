using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A random encounter on the world map: its biome and the creatures it spawns.
	/// </summary>
	public class WorldMapEncounterGameData : GameDataObject
	{
		public const string DataTypeID = "23cef4f9-02d0-468c-ada2-89fbc9d87f2e";
		public const string BundleName = "worldmap";

		private static WorldMapEncounterGameData s_empty;

		public static WorldMapEncounterGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WorldMapEncounterGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WorldMapEncounterComponent WorldMapEncounterComponent { get; private set; }

		public string EncounterType { get { return WorldMapEncounterComponent.EncounterType; } }
		public EncounterBiomeGameData Biome { get { return WorldMapEncounterComponent.Biome; } }
		public Guid BiomeID { get { return WorldMapEncounterComponent.BiomeID; } }
		public WorldMapEncounterSpawn[] CreatureSpawns { get { return WorldMapEncounterComponent.CreatureSpawns; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			WorldMapEncounterComponent = GetComponent(typeof(WorldMapEncounterComponent)) as WorldMapEncounterComponent;
			if (WorldMapEncounterComponent == null)
			{
				WorldMapEncounterComponent = Game.GameData.WorldMapEncounterComponent.Empty;
			}
		}
	}
}

/*
 * Holds one world map encounter's data: its type string, biome, creature spawns, dead count,
 * hostility, level, and the string-table IDs of its name and description. Parse reads these from
 * JSON. UpdateReferences then resolves BiomeID into Biome, falling back to
 * EncounterBiomeGameData.Empty, and asks each spawn to resolve its own references. The empty
 * instance gets -1 for both text IDs, an Empty biome and no spawns, so code reading it needs no
 * null checks on Biome or CreatureSpawns.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Kind, biome, creatures and how many must die in a world map encounter.
	/// </summary>
	public class WorldMapEncounterComponent : GameDataComponent
	{
		private static WorldMapEncounterComponent s_empty;

		public static WorldMapEncounterComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WorldMapEncounterComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public string EncounterType { get; private set; }
		public EncounterBiomeGameData Biome { get; private set; }
		public Guid BiomeID { get; private set; }
		public WorldMapEncounterSpawn[] CreatureSpawns { get; private set; }
		public int DeadCount { get; private set; }
		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public int Description { get; private set; }
		/// <summary>
		/// The description is looked up in the same Gui table as the name, through
		/// DisplayNameStringTable.
		/// </summary>
		public string GetDescription(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, Description, gender); }
		public bool IsHostile { get; private set; }

		/// <summary>
		/// The level of the encounter's creatures; 0 when it has none to compare with the party's.
		/// </summary>
		public int Level { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			Biome = gameDataManager.GetGameDataObject(BiomeID) as EncounterBiomeGameData;
			if (Biome == null)
			{
				Biome = EncounterBiomeGameData.Empty;
			}

			// A parsed encounter whose JSON had no CreatureSpawns has a null array until this
			// point, where it becomes empty. An encounter with no spawns therefore loops zero
			// times below.
			if (CreatureSpawns == null)
			{
				CreatureSpawns = new WorldMapEncounterSpawn[0];
			}
			for (int i = 0; i < CreatureSpawns.Length; i++)
			{
				CreatureSpawns[i].UpdateReferences(gameDataManager);
			}
		}

		protected override void InitEmptyComponent()
		{
			DisplayName = -1;
			// A value of -1 fails the Description >= 0 check in
			// WorldMapEncounterGameData.GetTooltipContent, so the empty encounter shows an empty
			// tooltip.
			Description = -1;
			Biome = EncounterBiomeGameData.Empty;
			CreatureSpawns = new WorldMapEncounterSpawn[0];
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("EncounterType"))
					{
						EncounterType = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("BiomeID"))
					{
						BiomeID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("CreatureSpawns"))
					{
						CreatureSpawns = GameDataObject.ParseArray<WorldMapEncounterSpawn>(jsonReader);
					}
					else if (propertyName.Equals("DeadCount"))
					{
						DeadCount = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("DisplayName"))
					{
						DisplayName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Description"))
					{
						Description = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("IsHostile"))
					{
						IsHostile = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("Level"))
					{
						// Level is the value that WorldMapEncounterGameData compares with the
						// party's average level. A Level missing from the JSON stays 0, and
						// GetDifficultyInfo then returns null rather than a tier.
						Level = jsonReader.ReadAsInt32().Value;
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}
	}
}

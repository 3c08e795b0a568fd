using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One creature of a random encounter: its prefab, the kind of spawn point it takes, the
	/// difficulties it appears in, its emerge animation, and the prefab used instead (or none) once
	/// the ship duel before the encounter has cost the enemy CrewKilled crew.
	/// </summary>
	public class WorldMapEncounterSpawn : GameDataStructure
	{
		public WorldMapEncounterSpawn()
		{
			AppearsInDifficulty = SpawnDifficultySettings.All;
		}

		public string SpawnPrefab { get; private set; }
		public EncounterSpawnType SpawnType { get; private set; }
		public SpawnDifficultySettings AppearsInDifficulty { get; private set; }
		public int EmergeIndex { get; private set; }
		public int CrewKilled { get; private set; }
		public string AlternateSpawnPrefab { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("SpawnPrefab"))
					{
						SpawnPrefab = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("SpawnType"))
					{
						SpawnType = (EncounterSpawnType)Enum.Parse(typeof(EncounterSpawnType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("AppearsInDifficulty"))
					{
						AppearsInDifficulty = (SpawnDifficultySettings)Enum.Parse(typeof(SpawnDifficultySettings), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("EmergeIndex"))
					{
						EmergeIndex = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("CrewKilled"))
					{
						CrewKilled = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("AlternateSpawnPrefab"))
					{
						AlternateSpawnPrefab = jsonReader.ReadAsString();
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

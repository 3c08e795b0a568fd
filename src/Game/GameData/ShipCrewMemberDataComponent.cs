/*
 * Holds one crew member's definition: prefab and portrait names, hire cost and upkeep, a
 * sailor-tale override, default job traits, and links to character stats and personalities. Parse
 * stores those links only as Guids. UpdateReferences then resolves them through the data provider:
 * a stats link that fails becomes CharacterStatsGameData.Empty, absent traits become an empty
 * array, and Personality is rebuilt from PersonalityIDs. On a parsed instance, CharacterStats and
 * Personality stay null until UpdateReferences runs. Empty fills every link and collection with
 * empty values.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Prefab, stats, pay, food, traits, personalities and portrait of a crew member.
	/// </summary>
	public class ShipCrewMemberDataComponent : GameDataComponent
	{
		private static ShipCrewMemberDataComponent s_empty;

		public static ShipCrewMemberDataComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipCrewMemberDataComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public string CrewPrefab { get; private set; }
		public CharacterStatsGameData CharacterStats { get; private set; }
		public Guid CharacterStatsID { get; private set; }
		public int HireCost { get; private set; }
		public int BaseWage { get; private set; }
		public int BaseFood { get; private set; }
		public int BaseDrink { get; private set; }
		public int OverrideSailorTales { get; private set; }
		public ShipCrewJobTraitStructure[] DefaultTraits { get; private set; }
		public List<ShipCrewPersonalityGameData> Personality { get; private set; }
		public List<Guid> PersonalityIDs { get; private set; }
		public string Portrait { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// A stats object that is missing or of another type falls back to Empty, so
			// CharacterStats is never null after this.
			CharacterStats = gameDataManager.GetGameDataObject(CharacterStatsID) as CharacterStatsGameData;
			if (CharacterStats == null)
			{
				CharacterStats = CharacterStatsGameData.Empty;
			}

			if (DefaultTraits == null)
			{
				DefaultTraits = new ShipCrewJobTraitStructure[0];
			}
			for (int i = 0; i < DefaultTraits.Length; i++)
			{
				// Each trait entry resolves its own trait ID with the same provider.
				DefaultTraits[i].UpdateReferences(gameDataManager);
			}

			// The list is built anew on each call, so a second call replaces the earlier results
			// instead of adding duplicates. For example, IDs [a, b, c] where b does not resolve
			// give two entries, so positions in Personality need not match positions in
			// PersonalityIDs.
			Personality = new List<ShipCrewPersonalityGameData>();
			if (PersonalityIDs != null)
			{
				// An ID that does not resolve to this type is left out of the list.
				for (int i = 0; i < PersonalityIDs.Count; i++)
				{
					ShipCrewPersonalityGameData data = gameDataManager.GetGameDataObject(PersonalityIDs[i]) as ShipCrewPersonalityGameData;
					if (data != null)
					{
						Personality.Add(data);
					}
				}
			}
		}

		protected override void InitEmptyComponent()
		{
			CharacterStats = CharacterStatsGameData.Empty;
			DefaultTraits = new ShipCrewJobTraitStructure[0];
			Personality = new List<ShipCrewPersonalityGameData>();
			// The empty instance gets empty collections and linked Empty objects, so readers never
			// meet null on it.
			PersonalityIDs = new List<Guid>();
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("CrewPrefab"))
					{
						CrewPrefab = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("CharacterStatsID"))
					{
						// The Guid constructor throws on a null or malformed ID string, which ends
						// the parse.
						CharacterStatsID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("HireCost"))
					{
						HireCost = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("BaseWage"))
					{
						BaseWage = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("BaseFood"))
					{
						BaseFood = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("BaseDrink"))
					{
						BaseDrink = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("OverrideSailorTales"))
					{
						OverrideSailorTales = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("DefaultTraits"))
					{
						DefaultTraits = GameDataObject.ParseArray<ShipCrewJobTraitStructure>(jsonReader);
					}
					else if (propertyName.Equals("PersonalityIDs"))
					{
						PersonalityIDs = GameDataObject.ParseGuidArray(jsonReader);
					}
					else if (propertyName.Equals("Portrait"))
					{
						Portrait = jsonReader.ReadAsString();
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

/*
 * Holds one ship captain's setup: linked ship, crew trait, faction, personalities, sunk-ship loot
 * list and mover records, plus the prefab name, AI weights, three distances, a condition and a map
 * icon name. Parse stores the GUIDs. UpdateReferences, which must run after it, resolves each GUID
 * through the provider, falling back to the type's Empty for a single link and dropping unresolved
 * entries from the personality list. InitEmptyComponent gives Empty the same non-null links.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;
using OEIFormats.FlowCharts;

namespace Game.GameData
{
	/// <summary>
	/// Ship, crew trait, faction, personalities, duel weights, loot and distances of one captain.
	/// </summary>
	public class ShipCaptainComponent : GameDataComponent
	{
		private static ShipCaptainComponent s_empty;

		public static ShipCaptainComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipCaptainComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public ShipGameData Ship { get; private set; }
		/// <summary>
		/// Each property ending in ID holds the parsed GUID, while its partner without the suffix
		/// holds the resolved record; only UpdateReferences writes the partner.
		/// </summary>
		public Guid ShipID { get; private set; }
		public ShipCrewTraitGameData Trait { get; private set; }
		public Guid TraitID { get; private set; }
		public string CaptainPrefab { get; private set; }
		public FactionGameData Faction { get; private set; }
		public Guid FactionID { get; private set; }
		public List<ShipCrewPersonalityGameData> Personalities { get; private set; }
		/// <summary>
		/// PersonalitiesIDs keeps the parsed order; Personalities is rebuilt from it on every
		/// UpdateReferences call.
		/// </summary>
		public List<Guid> PersonalitiesIDs { get; private set; }
		public Game.AI.ShipDuelAIWeights AIWeights { get; private set; }
		public LootListGameData ShipSunkLootList { get; private set; }
		public Guid ShipSunkLootListID { get; private set; }
		public float TetherDistance { get; private set; }
		public float TriggerDistance { get; private set; }
		public float PerceptionDistance { get; private set; }
		public MoverGameData MoverReference { get; private set; }
		public Guid MoverReferenceID { get; private set; }
		/// <summary>
		/// Conditionals is neither resolved nor defaulted in this class, so it stays null when the
		/// JSON has no "Conditionals" key.
		/// </summary>
		public ConditionalExpression Conditionals { get; private set; }
		public string PointOfInterestIcon { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// A GUID that matches nothing, or that names a record of another type, makes the
			// as-cast null, and the Empty of the expected type takes its place.
			Ship = gameDataManager.GetGameDataObject(ShipID) as ShipGameData;
			if (Ship == null)
			{
				Ship = ShipGameData.Empty;
			}

			Trait = gameDataManager.GetGameDataObject(TraitID) as ShipCrewTraitGameData;
			if (Trait == null)
			{
				Trait = ShipCrewTraitGameData.Empty;
			}

			Faction = gameDataManager.GetGameDataObject(FactionID) as FactionGameData;
			if (Faction == null)
			{
				Faction = FactionGameData.Empty;
			}

			// A new list on each call keeps repeated updates from adding the same personalities
			// twice.
			Personalities = new List<ShipCrewPersonalityGameData>();
			if (PersonalitiesIDs != null)
			{
				// An ID that does not resolve to this type is left out of the list.
				for (int i = 0; i < PersonalitiesIDs.Count; i++)
				{
					ShipCrewPersonalityGameData data = gameDataManager.GetGameDataObject(PersonalitiesIDs[i]) as ShipCrewPersonalityGameData;
					// For example, three IDs where the second names no personality record give a
					// list of the first and the third, in that order.
					if (data != null)
					{
						Personalities.Add(data);
					}
				}
			}

			// AIWeights stays null when the JSON lacks the key, so a default instance is made here
			// and its own references can still be linked.
			if (AIWeights == null)
			{
				AIWeights = new Game.AI.ShipDuelAIWeights();
			}
			AIWeights.UpdateReferences(gameDataManager);

			ShipSunkLootList = gameDataManager.GetGameDataObject(ShipSunkLootListID) as LootListGameData;
			if (ShipSunkLootList == null)
			{
				ShipSunkLootList = LootListGameData.Empty;
			}

			MoverReference = gameDataManager.GetGameDataObject(MoverReferenceID) as MoverGameData;
			if (MoverReference == null)
			{
				MoverReference = MoverGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			Ship = ShipGameData.Empty;
			Trait = ShipCrewTraitGameData.Empty;
			Faction = FactionGameData.Empty;
			Personalities = new List<ShipCrewPersonalityGameData>();
			PersonalitiesIDs = new List<Guid>();
			AIWeights = new Game.AI.ShipDuelAIWeights();
			ShipSunkLootList = LootListGameData.Empty;
			MoverReference = MoverGameData.Empty;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("ShipID"))
					{
						ShipID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("TraitID"))
					{
						TraitID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("CaptainPrefab"))
					{
						CaptainPrefab = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("FactionID"))
					{
						FactionID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("PersonalitiesIDs"))
					{
						// ParseGuidArray yields the List<Guid> that UpdateReferences walks;
						// without this key the list stays null and no personalities are linked.
						PersonalitiesIDs = GameDataObject.ParseGuidArray(jsonReader);
					}
					else if (propertyName.Equals("AIWeights"))
					{
						AIWeights = new Game.AI.ShipDuelAIWeights();
						GameDataStructure.Parse(jsonReader, AIWeights);
					}
					else if (propertyName.Equals("ShipSunkLootListID"))
					{
						ShipSunkLootListID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("TetherDistance"))
					{
						// Distances are read as decimal and narrowed to float, so 12.5 in the JSON
						// becomes 12.5f; a JSON null makes .Value throw.
						TetherDistance = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("TriggerDistance"))
					{
						TriggerDistance = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("PerceptionDistance"))
					{
						PerceptionDistance = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("MoverReferenceID"))
					{
						MoverReferenceID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Conditionals"))
					{
						Conditionals = GameDataObject.ParseConditional(jsonReader);
					}
					else if (propertyName.Equals("PointOfInterestIcon"))
					{
						PointOfInterestIcon = jsonReader.ReadAsString();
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

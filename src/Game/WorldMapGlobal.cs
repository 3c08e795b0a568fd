/*
 * Keeps world map state for the whole game in one singleton and writes it to both the binary and
 * the JSON save. Trigger hit counts and player-given feature names are dictionaries keyed by game
 * data ID. A missing trigger reads as zero hits, so callers can count a trigger without
 * registering it first. Encounters are handed on only when a RandomEncounterManager exists. Binary
 * Save and Load share one fixed field order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Game.GameData;
using Newtonsoft.Json;
using Onyx;

namespace Game
{
	/// <summary>
	/// World map state that lasts the whole game: how often each encounter trigger has fired (it
	/// seeds the trigger's next pick), the uncharted locations found, the names the player gave to
	/// features, and whether travel is allowed. Fired encounters are handed to the
	/// RandomEncounterManager.
	/// </summary>
	public class WorldMapGlobal : SingletonBehavior<WorldMapGlobal>, IPersistentData, IPersistentDataJson
	{
		public static readonly Guid TypeID = new Guid("3e7c91a2-58d4-4f06-b1e3-9a2d6c4f8b57");
		public const int SaveVersion = 1;

		public bool AllowTravel = true;

		public int UnchartedLocationsDiscovered { get; set; }

		private Dictionary<Guid, int> m_triggerHitCounts = new Dictionary<Guid, int>();
		private Dictionary<Guid, string> m_featureNames = new Dictionary<Guid, string>();

		/// <summary>
		/// Raised when the player names a feature, with the feature and its new name.
		/// </summary>
		public OnyxEvent<PlayerNamedFeatureGameData, string> OnFeatureNameChanged = new OnyxEvent<PlayerNamedFeatureGameData, string>();

		/// <summary>
		/// Whether the map being played is the world map.
		/// </summary>
		public bool IsWorldMapActive
		{
			// Each link of the chain is checked so the property reads false, instead of throwing,
			// while no game state or current map exists.
			get { return GameState.Instance != null && GameState.Instance.CurrentMap != null && GameState.Instance.CurrentMap.IsWorldMap(); }
		}

		public int GetTriggerHitCount(Guid triggerID)
		{
			int count;
			// TryGetValue leaves count at 0 when the ID is absent, so a trigger that never fired
			// reports zero hits.
			m_triggerHitCounts.TryGetValue(triggerID, out count);
			return count;
		}

		public void IncrementTriggerHitCount(Guid triggerID)
		{
			// Reading through GetTriggerHitCount lets the first increment of an unseen trigger
			// store 1 (absent, so 0 + 1).
			m_triggerHitCounts[triggerID] = GetTriggerHitCount(triggerID) + 1;
		}

		/// <summary>
		/// Starts the encounter.
		/// </summary>
		public void FireEncounter(WorldMapEncounterGameData encounterData)
		{
			// With no RandomEncounterManager the encounter is dropped without error.
			if (RandomEncounterManager.Instance != null)
			{
				RandomEncounterManager.Instance.StartEncounter(encounterData);
			}
		}

		public bool TryGetFeatureName(PlayerNamedFeatureGameData feature, out string name)
		{
			// Setting name first keeps the out parameter assigned when feature is null and the
			// short-circuit skips TryGetValue.
			name = null;
			return feature != null && m_featureNames.TryGetValue(feature.ID, out name);
		}

		#region IPersistentData
		public Guid GetTypeID()
		{
			return TypeID;
		}

		public int GetSaveVersion()
		{
			return SaveVersion;
		}

		public void PreSave()
		{
		}

		public void PostLoad()
		{
		}

		public bool ShouldSave()
		{
			return true;
		}

		public void Save(BinaryWriter writer)
		{
			// Layout: travel flag, uncharted count, then count-prefixed (Guid, int) hit pairs,
			// then count-prefixed (Guid, string) name pairs; Load reads the same order, so both
			// must change together.
			PersistentUtils.WriteBool(writer, AllowTravel);
			PersistentUtils.WriteInt(writer, UnchartedLocationsDiscovered);
			PersistentUtils.WriteInt(writer, m_triggerHitCounts.Count);
			foreach (KeyValuePair<Guid, int> pair in m_triggerHitCounts)
			{
				PersistentUtils.WriteGuid(writer, pair.Key);
				PersistentUtils.WriteInt(writer, pair.Value);
			}
			PersistentUtils.WriteInt(writer, m_featureNames.Count);
			foreach (KeyValuePair<Guid, string> pair in m_featureNames)
			{
				PersistentUtils.WriteGuid(writer, pair.Key);
				PersistentUtils.WriteString(writer, pair.Value);
			}
		}

		public void Load(BinaryReader reader, int version)
		{
			AllowTravel = PersistentUtils.ReadBool(reader);
			UnchartedLocationsDiscovered = PersistentUtils.ReadInt(reader);
			// Cleared before reading so entries from the running session do not survive a load; a
			// stored count of 0 leaves the dictionary empty.
			m_triggerHitCounts.Clear();
			int count = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < count; i++)
			{
				Guid id = PersistentUtils.ReadGuid(reader);
				m_triggerHitCounts[id] = PersistentUtils.ReadInt(reader);
			}
			m_featureNames.Clear();
			count = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < count; i++)
			{
				Guid id = PersistentUtils.ReadGuid(reader);
				m_featureNames[id] = PersistentUtils.ReadString(reader);
			}
		}

		public void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonBool(writer, "AllowTravel", AllowTravel);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "UnchartedLocationsDiscovered", UnchartedLocationsDiscovered);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonArrayBegin(writer, "TriggerHitCounts");
			// The flag suppresses the comma before the first object, so entries are
			// comma-separated with none trailing.
			bool first = true;
			foreach (KeyValuePair<Guid, int> pair in m_triggerHitCounts)
			{
				if (!first)
				{
					PersistentUtils.WriteJsonComma(writer);
				}
				first = false;
				PersistentUtils.WriteJsonObjectBegin(writer);
				PersistentUtils.WriteJsonGuid(writer, "Trigger", pair.Key);
				PersistentUtils.WriteJsonComma(writer);
				PersistentUtils.WriteJsonInt(writer, "Hits", pair.Value);
				PersistentUtils.WriteJsonObjectEnd(writer);
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
		}

		public void LoadJson(JsonTextReader jsonReader)
		{
			m_triggerHitCounts.Clear();
			// The entry depth lets the loop stop at the EndObject closing the object being loaded;
			// the EndObjects of the inner Trigger/Hits objects sit deeper and do not end it.
			int depth = jsonReader.Depth;
			Guid trigger = Guid.Empty;
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName == "AllowTravel")
					{
						AllowTravel = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName == "UnchartedLocationsDiscovered")
					{
						UnchartedLocationsDiscovered = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName == "Trigger")
					{
						// The key is held until the Hits property of the same object arrives,
						// which relies on Trigger being written before Hits, as SaveJson does.
						trigger = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName == "Hits")
					{
						m_triggerHitCounts[trigger] = jsonReader.ReadAsInt32().Value;
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject && jsonReader.Depth <= depth)
				{
					break;
				}
			}
		}
		#endregion
	}
}

/*
 * Loads a target filter from JSON: Parse stores the keyword GUIDs with the race, health, distance
 * and state conditions, and UpdateReferences later resolves the GUIDs into KeywordGameData
 * objects. Keywords is null until UpdateReferences or InitEmptyComponent runs.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Which targets a status effect reacts to: by keyword, race, health and distance.
	/// </summary>
	public class StatusEffectAttackTargetFilter : GameDataStructure
	{
		/// <summary>
		/// Nothing is preset, so any property missing from the data stays at zero, false or the
		/// enum's zero value, and KeywordsIDs stays null.
		/// </summary>
		public StatusEffectAttackTargetFilter()
		{
		}

		public List<KeywordGameData> Keywords { get; private set; }
		public List<Guid> KeywordsIDs { get; private set; }
		public LogicalOperator KeywordLogic { get; private set; }
		public Race Race { get; private set; }
		public float HealthPercentage { get; private set; }
		public Operator HealthOperator { get; private set; }
		public float Distance { get; private set; }
		public Operator DistanceOperator { get; private set; }
		public bool HasDOT { get; private set; }
		public bool IsMarked { get; private set; }
		public HostilityType TargetHostility { get; private set; }

		/// <summary>
		/// Each call builds a new list in KeywordsIDs order and drops IDs that the provider does
		/// not map to a KeywordGameData, so three IDs of which two resolve give a two-item list.
		/// </summary>
		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			Keywords = new List<KeywordGameData>();
			if (KeywordsIDs != null)
			{
				// An ID that does not resolve to this type is left out of the list.
				for (int i = 0; i < KeywordsIDs.Count; i++)
				{
					KeywordGameData data = gameDataManager.GetGameDataObject(KeywordsIDs[i]) as KeywordGameData;
					if (data != null)
					{
						Keywords.Add(data);
					}
				}
			}
		}

		/// <summary>
		/// Both lists start empty here, which lets UpdateReferences run when the data had no
		/// KeywordsIDs.
		/// </summary>
		protected override void InitEmptyComponent()
		{
			Keywords = new List<KeywordGameData>();
			KeywordsIDs = new List<Guid>();
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("KeywordsIDs"))
					{
						// A later KeywordsIDs property in the same object replaces the earlier
						// list.
						KeywordsIDs = GameDataObject.ParseGuidArray(jsonReader);
					}
					else if (propertyName.Equals("KeywordLogic"))
					{
						KeywordLogic = (LogicalOperator)Enum.Parse(typeof(LogicalOperator), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Race"))
					{
						Race = (Race)Enum.Parse(typeof(Race), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("HealthPercentage"))
					{
						// The number is read as decimal and narrowed to float; a null value throws
						// through Value.
						HealthPercentage = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("HealthOperator"))
					{
						HealthOperator = (Operator)Enum.Parse(typeof(Operator), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Distance"))
					{
						Distance = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("DistanceOperator"))
					{
						DistanceOperator = (Operator)Enum.Parse(typeof(Operator), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("HasDOT"))
					{
						HasDOT = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("IsMarked"))
					{
						IsMarked = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("TargetHostility"))
					{
						TargetHostility = (HostilityType)Enum.Parse(typeof(HostilityType), jsonReader.ReadAsString());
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

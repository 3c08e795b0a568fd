/*
 * Loads an attack filter from JSON in two passes: Parse stores the scalar settings and the keyword
 * GUIDs, then UpdateReferences turns those GUIDs into KeywordGameData objects through a game data
 * provider. Keywords is null until UpdateReferences or InitEmptyComponent runs. Unread properties
 * go to JsonUtilities.DiscardNextBlock, and Parse returns at the object's closing brace.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Which attacks a status effect reacts to: by keyword, range and source, with a chance to apply.
	/// </summary>
	public class StatusEffectAttackFilter : GameDataStructure
	{
		/// <summary>
		/// Without a chance in the data the filter applies every time.
		/// </summary>
		public StatusEffectAttackFilter()
		{
			ChanceToApply = 1f;
			DefendedBy = DefenseType.None;
		}

		public List<KeywordGameData> Keywords { get; private set; }
		public List<Guid> KeywordsIDs { get; private set; }
		public LogicalOperator KeywordLogic { get; private set; }
		public AttackRangeCategory Range { get; private set; }
		public AttackOriginCategory Source { get; private set; }
		public float ChanceToApply { get; private set; }
		public CharacterClass ClassType { get; private set; }
		public bool Empowered { get; private set; }
		public bool Disengagement { get; private set; }
		public bool Stealthed { get; private set; }
		public bool UseStealthLinger { get; private set; }
		public int PowerLevel { get; private set; }
		public Operator PowerLevelOperator { get; private set; }
		public DefenseType DefendedBy { get; private set; }
		public HostilityType AttackHostility { get; private set; }

		/// <summary>
		/// Rebuilds Keywords from scratch on each call, keeping the order of KeywordsIDs; for
		/// example, IDs A, B, C where B resolves to another type or to nothing give a list of A and
		/// C.
		/// </summary>
		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			Keywords = new List<KeywordGameData>();
			// KeywordsIDs is null when the data had no KeywordsIDs property and InitEmptyComponent
			// was not called; Keywords is then left empty.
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
		/// Gives both keyword lists empty values so an empty instance can be iterated without null
		/// checks.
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
						// Replaces any earlier list, so a repeated KeywordsIDs property keeps only
						// the last one.
						KeywordsIDs = GameDataObject.ParseGuidArray(jsonReader);
					}
					else if (propertyName.Equals("KeywordLogic"))
					{
						KeywordLogic = (LogicalOperator)Enum.Parse(typeof(LogicalOperator), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Range"))
					{
						Range = (AttackRangeCategory)Enum.Parse(typeof(AttackRangeCategory), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Source"))
					{
						Source = (AttackOriginCategory)Enum.Parse(typeof(AttackOriginCategory), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("ChanceToApply"))
					{
						// Value throws InvalidOperationException when the JSON value is null; the
						// decimal is narrowed to float.
						ChanceToApply = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("ClassType"))
					{
						ClassType = (CharacterClass)Enum.Parse(typeof(CharacterClass), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Empowered"))
					{
						// A null in place of a boolean throws here through Value; the same holds
						// for the other boolean and integer properties.
						Empowered = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("Disengagement"))
					{
						Disengagement = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("Stealthed"))
					{
						Stealthed = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("UseStealthLinger"))
					{
						UseStealthLinger = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("PowerLevel"))
					{
						PowerLevel = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("PowerLevelOperator"))
					{
						PowerLevelOperator = (Operator)Enum.Parse(typeof(Operator), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("DefendedBy"))
					{
						DefendedBy = (DefenseType)Enum.Parse(typeof(DefenseType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("AttackHostility"))
					{
						AttackHostility = (HostilityType)Enum.Parse(typeof(HostilityType), jsonReader.ReadAsString());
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

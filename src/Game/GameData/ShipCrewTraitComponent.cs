/*
 * Holds the values for one rank of crew trait, each tied to a ship job such as captain, surgeon,
 * cook or navigator. It also holds a Gui-table name ID and two icon paths, all read from one JSON
 * object. ShipCrewTraitGameData forwards each value here to its own callers. Empty sets the name
 * ID to -1 and leaves every number at 0, so a multiplier read from it is 0 rather than 1.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Rank, name, icons and per-job bonuses of a crew trait.
	/// </summary>
	public class ShipCrewTraitComponent : GameDataComponent
	{
		private static ShipCrewTraitComponent s_empty;

		public static ShipCrewTraitComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipCrewTraitComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int TraitName { get; private set; }
		public StringTableType TraitNameStringTable { get { return StringTableType.Gui; } }
		public string GetTraitName() { return StringTableManager.GetText(TraitNameStringTable, TraitName); }
		public string GetTraitName(Gender gender) { return StringTableManager.GetText(TraitNameStringTable, TraitName, gender); }
		public int Rank { get; private set; }
		public float CrewAttributeMultiplier { get; private set; }
		public int CaptainAdvantageBonus { get; private set; }
		public int CaptainActions { get; private set; }
		public float SurgeonHealAmount { get; private set; }
		public float SurgeonRecoveryRateMultiplier { get; private set; }
		public float CannoneerEventChance { get; private set; }
		public float BoatswainEventRateMultiplier { get; private set; }
		public float CookFoodConsumedMultiplier { get; private set; }
		public float NavigatorTravelSpeedMult { get; private set; }
		public string Icon { get; private set; }
		public string CaptainIcon { get; private set; }

		protected override void InitEmptyComponent()
		{
			// Only the name ID is set. Every multiplier and chance stays 0, so any value
			// multiplied by an empty trait's factor comes out 0.
			TraitName = -1;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("TraitName"))
					{
						TraitName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Rank"))
					{
						// This is the value that ShipCrewTraitGameData.GetRankByIndex compares
						// against when it looks for a trait.
						Rank = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("CrewAttributeMultiplier"))
					{
						// The JSON number is read as a decimal and narrowed to float. For example,
						// 0.1 is stored as the nearest float, about 0.100000001, so exact equality
						// tests against literals can fail. A JSON null throws through .Value.
						CrewAttributeMultiplier = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("CaptainAdvantageBonus"))
					{
						CaptainAdvantageBonus = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("CaptainActions"))
					{
						CaptainActions = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("SurgeonHealAmount"))
					{
						SurgeonHealAmount = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("SurgeonRecoveryRateMultiplier"))
					{
						SurgeonRecoveryRateMultiplier = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("CannoneerEventChance"))
					{
						CannoneerEventChance = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("BoatswainEventRateMultiplier"))
					{
						BoatswainEventRateMultiplier = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("CookFoodConsumedMultiplier"))
					{
						CookFoodConsumedMultiplier = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("NavigatorTravelSpeedMult"))
					{
						NavigatorTravelSpeedMult = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("Icon"))
					{
						// Both icon fields keep the full path string as written.
						// ShipCrewTraitGameData.GetSpriteIcon later reduces Icon to its bare file
						// name.
						Icon = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("CaptainIcon"))
					{
						CaptainIcon = jsonReader.ReadAsString();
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

/*
 * Describes one ammunition type for ship duels: ShipDuel-table text IDs for its name and
 * description, an icon, a standard flag, a UI order value and weighted damage types, all read from
 * one JSON object. UpdateReferences replaces an absent DamageTypes array with an empty one, then
 * lets each weight entry resolve its own links through the data provider. Empty is a shared
 * instance built on first access.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Name, description, icon, order and damage split of an ammunition type.
	/// </summary>
	public class ShipDuelAmmoTypeComponent : GameDataComponent
	{
		private static ShipDuelAmmoTypeComponent s_empty;

		public static ShipDuelAmmoTypeComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipDuelAmmoTypeComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.ShipDuel; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public int Description { get; private set; }
		public StringTableType DescriptionStringTable { get { return StringTableType.ShipDuel; } }
		public string GetDescription() { return StringTableManager.GetText(DescriptionStringTable, Description); }
		public string GetDescription(Gender gender) { return StringTableManager.GetText(DescriptionStringTable, Description, gender); }
		public string Icon { get; private set; }
		public bool IsStandard { get; private set; }
		public int UIOrder { get; private set; }
		public ShipDuelDamageTypeWeight[] DamageTypes { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// An ammo type whose JSON has no "DamageTypes" would otherwise keep a null array;
			// after this call the array always exists, though it may be empty.
			if (DamageTypes == null)
			{
				DamageTypes = new ShipDuelDamageTypeWeight[0];
			}
			for (int i = 0; i < DamageTypes.Length; i++)
			{
				DamageTypes[i].UpdateReferences(gameDataManager);
			}
		}

		protected override void InitEmptyComponent()
		{
			// Both text IDs are -1 in the empty instance instead of the default 0, and it has no
			// damage types.
			DisplayName = -1;
			Description = -1;
			DamageTypes = new ShipDuelDamageTypeWeight[0];
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("DisplayName"))
					{
						DisplayName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Description"))
					{
						Description = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Icon"))
					{
						Icon = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("IsStandard"))
					{
						// A JSON null here throws through .Value; if the property is absent, the
						// flag stays false.
						IsStandard = jsonReader.ReadAsBoolean().Value;
					}
					else if (propertyName.Equals("UIOrder"))
					{
						UIOrder = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("DamageTypes"))
					{
						DamageTypes = GameDataObject.ParseArray<ShipDuelDamageTypeWeight>(jsonReader);
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					// Returning at the first EndObject ends this component, leaving the reader on
					// its closing token.
					return;
				}
			}
		}
	}
}

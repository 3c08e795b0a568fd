/*
 * Describes one ship attribute: its ShipAttributeType, a numeric string ID for its name, and an
 * icon name. The name text is not stored; it is looked up on demand in the ShipDuel string table.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Type, name and icon of a ship attribute.
	/// </summary>
	public class ShipAttributeComponent : GameDataComponent
	{
		private static ShipAttributeComponent s_empty;

		public static ShipAttributeComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipAttributeComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public ShipAttributeType Type { get; private set; }
		public int DisplayName { get; private set; }
		/// <summary>
		/// The table is fixed, so DisplayName is an ID into the ShipDuel table only.
		/// </summary>
		public StringTableType DisplayNameStringTable { get { return StringTableType.ShipDuel; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
		/// <summary>
		/// Passes the gender on to StringTableManager.GetText together with the same table and ID.
		/// </summary>
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public string Icon { get; private set; }

		protected override void InitEmptyComponent()
		{
			// Empty gets -1 as its name ID, which GetDisplayName then passes to the string table
			// as is.
			DisplayName = -1;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Type"))
					{
						Type = (ShipAttributeType)Enum.Parse(typeof(ShipAttributeType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("DisplayName"))
					{
						DisplayName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Icon"))
					{
						Icon = jsonReader.ReadAsString();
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

/*
 * Holds a ship supply's type, name key, icon path and glossary link as read from JSON, with an
 * Empty instance for records that lack it. Parse stores the glossary entry only as an ID.
 * UpdateReferences, which must run after Parse, turns that ID into the record and falls back to
 * GlossaryEntryGameData.Empty. Names are looked up in the ShipDuel string table.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Type, name, icon and glossary entry of a ship supply.
	/// </summary>
	public class ShipSupplyComponent : GameDataComponent
	{
		private static ShipSupplyComponent s_empty;

		/// <summary>
		/// Created on the first read and reused afterwards; InitEmptyComponent gives it no name key
		/// and the empty glossary entry.
		/// </summary>
		public static ShipSupplyComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipSupplyComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public ShipSupplyType Type { get; private set; }
		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.ShipDuel; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public string Icon { get; private set; }
		public GlossaryEntryGameData GlossaryEntry { get; private set; }
		public Guid GlossaryEntryID { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// The as cast treats an ID of a record of another type as missing too.
			GlossaryEntry = gameDataManager.GetGameDataObject(GlossaryEntryID) as GlossaryEntryGameData;
			if (GlossaryEntry == null)
			{
				GlossaryEntry = GlossaryEntryGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			// -1 marks the Empty component as having no name key.
			DisplayName = -1;
			GlossaryEntry = GlossaryEntryGameData.Empty;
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
						Type = (ShipSupplyType)Enum.Parse(typeof(ShipSupplyType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("DisplayName"))
					{
						DisplayName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Icon"))
					{
						// ReadAsString leaves Icon null when the JSON value is null.
						Icon = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("GlossaryEntryID"))
					{
						// new Guid throws on a string that is not a GUID.
						GlossaryEntryID = new Guid(jsonReader.ReadAsString());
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

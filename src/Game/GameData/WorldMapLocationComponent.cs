/*
 * Parses a component that holds one string table ID naming a map; GetDisplayName turns that ID
 * into text from the Maps table, and the shared Empty instance, built on first use, carries -1 as
 * its ID.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Names a map where the world map shows it.
	/// </summary>
	public class WorldMapLocationComponent : GameDataComponent
	{
		private static WorldMapLocationComponent s_empty;

		public static WorldMapLocationComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WorldMapLocationComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// An index into the Maps string table, not the text; GetDisplayName looks the text up on
		/// every call.
		/// </summary>
		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Maps; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }

		protected override void InitEmptyComponent()
		{
			// The Empty instance gets -1 rather than the int default of 0, which a parsed
			// component keeps when its JSON has no DisplayName.
			DisplayName = -1;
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
					else
					{
						// Skips the value of any other property, so the loop next stops on a
						// property name or the closing EndObject.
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

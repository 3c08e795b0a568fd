/*
 * Holds a crew personality's name ID, icon path and a DisqualifyAsSpeaker flag, read from one JSON
 * object. GetDisplayName looks the ID up in the Gui table on each call, optionally for a gender.
 * Empty is a shared instance built on first access.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Name and icon of a crew personality, and whether it keeps the crew member from speaking.
	/// </summary>
	public class ShipCrewPersonalityComponent : GameDataComponent
	{
		private static ShipCrewPersonalityComponent s_empty;

		public static ShipCrewPersonalityComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipCrewPersonalityComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public string Icon { get; private set; }
		public bool DisqualifyAsSpeaker { get; private set; }

		protected override void InitEmptyComponent()
		{
			// Only the name ID is set, to -1. The flag stays false and the icon stays null.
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
					else if (propertyName.Equals("Icon"))
					{
						Icon = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("DisqualifyAsSpeaker"))
					{
						// ReadAsBoolean gives null for a JSON null, and .Value then throws; if the
						// property is absent, the flag stays false.
						DisqualifyAsSpeaker = jsonReader.ReadAsBoolean().Value;
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					// Returning on the first EndObject leaves the reader on this object's closing
					// token, for the caller to move on from.
					return;
				}
			}
		}
	}
}

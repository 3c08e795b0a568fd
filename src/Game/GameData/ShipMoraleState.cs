/*
 * Parses one crew morale state: the state itself, the lowest morale at which it applies and the
 * string-table key of its name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One mood of the crew: the morale from which the crew is in it, and its name.
	/// </summary>
	public class ShipMoraleState : GameDataStructure
	{
		public ShipMoraleState()
		{
			// -1 marks "no name key" and stays in place when the JSON has no DisplayName.
			DisplayName = -1;
		}

		public MoraleStateType State { get; private set; }
		public int MinimumMorale { get; private set; }
		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		/// <summary>
		/// Names are always looked up in the Gui string table, whatever the state.
		/// </summary>
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("State"))
					{
						// Enum.Parse is case-sensitive and throws on a state name the enum does
						// not have.
						State = (MoraleStateType)Enum.Parse(typeof(MoraleStateType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("MinimumMorale"))
					{
						// A null value throws, because Value is read from an empty nullable.
						MinimumMorale = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("DisplayName"))
					{
						DisplayName = jsonReader.ReadAsInt32().Value;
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

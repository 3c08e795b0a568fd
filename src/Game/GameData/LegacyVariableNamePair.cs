/*
 * Parses two strings from a JSON object, an old variable name and the current one; unknown keys
 * are discarded, and either string stays null when its key is absent or its value is a JSON null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The name a value had in the earlier game's saves and the global variable it goes to.
	/// </summary>
	public class LegacyVariableNamePair : GameDataStructure
	{
		public LegacyVariableNamePair()
		{
		}

		public string LegacyVariableName { get; private set; }
		public string CurrentGameVariableName { get; private set; }

		/// <summary>
		/// Keys are compared case-sensitively with string.Equals, so a key with different casing
		/// falls to the discard branch.
		/// </summary>
		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("LegacyVariableName"))
					{
						LegacyVariableName = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("CurrentGameVariableName"))
					{
						CurrentGameVariableName = jsonReader.ReadAsString();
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

/*
 * Moves the reader past the skills object of a scripting profile: every property's value is handed
 * to JsonUtilities.DiscardNextBlock, nothing is stored, and EndObject ends the loop.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Skills of a scripting profile.
	/// </summary>
	public class ScriptingProfileSkillsStructure : GameDataStructure
	{
		public ScriptingProfileSkillsStructure()
		{
		}


		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					JsonUtilities.DiscardNextBlock(jsonReader);
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}
	}
}

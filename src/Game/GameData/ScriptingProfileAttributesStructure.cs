/*
 * Reads one attribute entry of a scripting profile by passing each property's value to
 * JsonUtilities.DiscardNextBlock, so the reader moves past the object while no field is stored;
 * the loop returns on EndObject.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Attributes of one character in a scripting profile.
	/// </summary>
	public class ScriptingProfileAttributesStructure : GameDataStructure
	{
		public ScriptingProfileAttributesStructure()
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

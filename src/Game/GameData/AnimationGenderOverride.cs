/*
 * Reads a gender and a controller name from a JSON object, skipping any other property and
 * stopping at the object's closing brace.
 */
using System;
using Onyx;
using Newtonsoft.Json;
using UnityEngine;

namespace Game.GameData
{
	public class AnimationGenderOverride : GameDataStructure
	{
		public AnimationGenderOverride() { }

		public Gender Gender { get; private set; }
		public string Controller { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					var propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Gender"))
					{
						// Enum.Parse is case-sensitive here and throws ArgumentException for a
						// name Gender does not define.
						Gender = (Gender)Enum.Parse(typeof(Gender), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Controller"))
					{
						// Stays null when the property is absent or its value is JSON null.
						Controller = jsonReader.ReadAsString();
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}

				else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
				{
					break;
				}
			}
		}
	}
}

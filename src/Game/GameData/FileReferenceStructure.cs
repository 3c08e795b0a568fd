/*
 * Reads a single file name string from a JSON object, skipping any other property and stopping at
 * the object's closing brace.
 */
using System;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	public class FileReferenceStructure : GameDataStructure
	{
		public FileReferenceStructure() { }

		public string FilenameReference { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					var propertyName = jsonReader.Value as string;
					if (propertyName.Equals("FilenameReference"))
					{
						// Stays null when the value is JSON null or the property is absent.
						FilenameReference = jsonReader.ReadAsString();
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

/*
 * Reads a single Filename string from a JSON object; any other property is handed to
 * JsonUtilities.DiscardNextBlock, and the loop returns at the object's end.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The file of a creature an attack summons.
	/// </summary>
	public class SummonPath : GameDataStructure
	{
		public SummonPath()
		{
		}

		/// <summary>
		/// Stays null when the JSON has no Filename property.
		/// </summary>
		public string Filename { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Filename"))
					{
						Filename = jsonReader.ReadAsString();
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

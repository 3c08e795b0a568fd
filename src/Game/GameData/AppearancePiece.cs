using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The model an item puts on its wearer: the path of its character model visual data.
	/// </summary>
	public class AppearancePiece : GameDataStructure
	{
		public AppearancePiece()
		{
		}

		public string ModelVisualDataPath { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("ModelVisualDataPath"))
					{
						ModelVisualDataPath = jsonReader.ReadAsString();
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

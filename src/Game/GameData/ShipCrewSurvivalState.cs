using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One step of a hunger or thirst table: after this many days without food (or drink), the
	/// crew's morale changes by this much each day.
	/// </summary>
	public class ShipCrewSurvivalState : GameDataStructure
	{
		public ShipCrewSurvivalState()
		{
		}

		public int Days { get; private set; }
		public int MoraleChange { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Days"))
					{
						Days = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("MoraleChange"))
					{
						MoraleChange = jsonReader.ReadAsInt32().Value;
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

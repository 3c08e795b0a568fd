/*
 * Reads one strength level's lightning timing from a JSON object: the strength type and the
 * MinTimeBetween and MaxTimeBetween floats. Unknown properties are skipped, and the loop ends at
 * the object's closing brace.
 */
using System;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	public class IndividualLightningSettingsStruct : GameDataStructure
	{
		public IndividualLightningSettingsStruct() { }

		public WeatherSettingsStrengthType StrengthType { get; private set; }
		public float MinTimeBetween { get; private set; }
		public float MaxTimeBetween { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					var propertyName = jsonReader.Value as string;
					if (propertyName.Equals("StrengthType"))
					{
						StrengthType = (WeatherSettingsStrengthType)Enum.Parse(typeof(WeatherSettingsStrengthType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("MinTimeBetween"))
					{
						MinTimeBetween = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("MaxTimeBetween"))
					{
						// The two times are stored as read, with no ordering check. A minimum of 5
						// and a maximum of 2 stay 5 and 2.
						MaxTimeBetween = (float)jsonReader.ReadAsDecimal();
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

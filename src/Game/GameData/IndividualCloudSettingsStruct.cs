/*
 * Reads one strength level's cloud settings from a JSON object: the strength type and five floats
 * for density, intensity, water intensity, edge softness and speed. Unknown properties are
 * skipped, and the loop ends at the object's closing brace. Any float left out of the JSON stays
 * 0.
 */
using System;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	public class IndividualCloudSettingsStruct : GameDataStructure
	{
		public IndividualCloudSettingsStruct() { }

		public WeatherSettingsStrengthType StrengthType { get; private set; }
		public float Density { get; private set; }
		public float Intensity { get; private set; }
		public float WaterIntensity { get; private set; }
		public float EdgeSoftness { get; private set; }
		public float Speed { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					var propertyName = jsonReader.Value as string;
					if (propertyName.Equals("StrengthType"))
					{
						// Enum.Parse is case-sensitive and throws ArgumentException for an
						// undefined name.
						StrengthType = (WeatherSettingsStrengthType)Enum.Parse(typeof(WeatherSettingsStrengthType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Density"))
					{
						// The decimal is narrowed to float. A JSON null makes the cast throw
						// InvalidOperationException.
						Density = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("Intensity"))
					{
						Intensity = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("WaterIntensity"))
					{
						WaterIntensity = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("EdgeSoftness"))
					{
						EdgeSoftness = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("Speed"))
					{
						Speed = (float)jsonReader.ReadAsDecimal();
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

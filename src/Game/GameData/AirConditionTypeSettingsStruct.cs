/*
 * Reads air-condition weather settings from JSON: a transition time plus one entry per strength
 * level. GameDataObject.ParseArray builds each entry as an
 * IndividualAirConditionTypeSettingsStruct. Both Parse methods walk tokens until their own
 * object's closing brace. They match property names exactly and skip unknown ones.
 */
using System;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	public class AirConditionTypeSettingsStruct : GameDataStructure
	{
		public AirConditionTypeSettingsStruct() { }

		public float TransitionTime { get; private set; }
		/// <summary>
		/// Stays null when the JSON has no StrengthSettings property. Unlike the other properties,
		/// it has a public setter.
		/// </summary>
		public IndividualAirConditionTypeSettingsStruct[] StrengthSettings { get; set; }
		
		public override void Parse(JsonTextReader jsonReader)
		{
			// The first EndObject seen stops the loop, so each branch must consume its whole
			// value. Otherwise a nested object's closing brace would end parsing early.
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					var propertyName = jsonReader.Value as string;
					if (propertyName.Equals("TransitionTime"))
					{
						// The decimal is narrowed to float. A JSON null makes the nullable cast
						// throw InvalidOperationException.
						TransitionTime = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("StrengthSettings"))
					{
						StrengthSettings = GameDataObject.ParseArray<IndividualAirConditionTypeSettingsStruct>(jsonReader);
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

	public class IndividualAirConditionTypeSettingsStruct : GameDataStructure
	{
		public IndividualAirConditionTypeSettingsStruct() { }

		public WeatherSettingsStrengthType StrengthType { get; private set; }
		public float Strength { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					var propertyName = jsonReader.Value as string;
					if (propertyName.Equals("StrengthType"))
					{
						// Enum.Parse matches case-sensitively and throws ArgumentException for a
						// name the enum does not define.
						StrengthType = (WeatherSettingsStrengthType)Enum.Parse(typeof(WeatherSettingsStrengthType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Strength"))
					{
						Strength = (float)jsonReader.ReadAsDecimal();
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

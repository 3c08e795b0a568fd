/*
 * Reads one strength level's thunder and lightning effect settings from a JSON object: a cluster
 * probability, minimum and maximum cluster counts, minimum and maximum cluster time-between
 * values, and a thunder-versus-lightning probability. Names are matched exactly, unknown
 * properties are skipped, and parsing stops at the object's closing brace.
 */
using System;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	public class IndividualLightningVFXSettingsStruct : GameDataStructure
	{
		public IndividualLightningVFXSettingsStruct() { }

		public WeatherSettingsStrengthType StrengthType { get; private set; }
		public float ThunderClusterProbability { get; private set; }
		public int ThunderClusterMinCount { get; private set; }
		public int ThunderClusterMaxCount { get; private set; }
		public float ThunderClusterMinTimeBetween { get; private set; }
		public float ThunderClusterMaxTimeBetween { get; private set; }
		public float ThunderVsLightningProbability { get; private set; }
		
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
					else if (propertyName.Equals("ThunderClusterProbability"))
					{
						// Probabilities are stored as read. Nothing here clamps them to a range
						// such as 0 to 1.
						ThunderClusterProbability = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("ThunderClusterMinCount"))
					{
						// A JSON null makes the int? to int cast throw InvalidOperationException.
						// The minimum and maximum counts are not compared with each other.
						ThunderClusterMinCount = (int)jsonReader.ReadAsInt32();
					}
					else if (propertyName.Equals("ThunderClusterMaxCount"))
					{
						ThunderClusterMaxCount = (int)jsonReader.ReadAsInt32();
					}
					else if (propertyName.Equals("ThunderClusterMinTimeBetween"))
					{
						ThunderClusterMinTimeBetween = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("ThunderClusterMaxTimeBetween"))
					{
						ThunderClusterMaxTimeBetween = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("ThunderVsLightningProbability"))
					{
						ThunderVsLightningProbability = (float)jsonReader.ReadAsDecimal();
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

/*
 * Reads dust weather visual settings from JSON: one fog color shared by all strengths, plus an
 * array of per-strength entries. Each entry holds fog densities and dust alpha and emission
 * values. The outer Parse hands the color to GameDataObject.ParseColor and the array to
 * GameDataObject.ParseArray, which builds IndividualDustVFXSettingsStruct entries. Each Parse
 * walks tokens until its own closing brace and skips unknown properties.
 */
using System;
using Onyx;
using Newtonsoft.Json;
using OEIFormats;

namespace Game.GameData
{
	public class DustVFXSettingsStruct : GameDataStructure
	{
		public DustVFXSettingsStruct() { }

		public OEIColor FogColor { get; private set; }
		/// <summary>
		/// Null when the JSON omits StrengthSettings. Entries are not checked here for duplicate or
		/// missing strength types.
		/// </summary>
		public IndividualDustVFXSettingsStruct[] StrengthSettings { get; set; }
		
		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					var propertyName = jsonReader.Value as string;
					if (propertyName.Equals("FogColor"))
					{
						FogColor = GameDataObject.ParseColor(jsonReader);
					}
					else if (propertyName.Equals("StrengthSettings"))
					{
						StrengthSettings = GameDataObject.ParseArray<IndividualDustVFXSettingsStruct>(jsonReader);
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}

				else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
				{
					// Breaking on the first EndObject works only because each branch consumes its
					// full value, including nested objects.
					break;
				}
			}
		}
	}

	public class IndividualDustVFXSettingsStruct : GameDataStructure
	{
		public IndividualDustVFXSettingsStruct() { }

		public WeatherSettingsStrengthType StrengthType { get; private set; }
		public float FogDensity { get; private set; }
		public float FogMinDepthDensity { get; private set; }
		public float FogDepthDensity { get; private set; }
		public float DustAlpha { get; private set; }
		public float DustMeshAlpha { get; private set; }
		public float DustMeshEmissionRate { get; private set; }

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
					else if (propertyName.Equals("FogDensity"))
					{
						// Each decimal is narrowed to float, so a value such as 0.1 is stored as
						// the nearest float. A JSON null makes the cast throw
						// InvalidOperationException.
						FogDensity = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("FogMinDepthDensity"))
					{
						FogMinDepthDensity = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("FogDepthDensity"))
					{
						FogDepthDensity = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("DustAlpha"))
					{
						DustAlpha = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("DustMeshAlpha"))
					{
						DustMeshAlpha = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("DustMeshEmissionRate"))
					{
						DustMeshEmissionRate = (float)jsonReader.ReadAsDecimal();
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

/*
 * Reads fog weather visual settings from JSON: one depth fog color, plus per-strength entries of
 * depth and volume fog densities and volume fog wind speed. The outer Parse reads the color
 * through GameDataObject.ParseColor and the entries through GameDataObject.ParseArray into
 * IndividualFogVFXSettingsStruct objects. Every Parse method matches property names exactly,
 * discards unknown ones with JsonUtilities.DiscardNextBlock, and stops at its own closing brace.
 */
using System;
using Onyx;
using Newtonsoft.Json;
using OEIFormats;

namespace Game.GameData
{
	public class FogVFXSettingsStruct : GameDataStructure
	{
		public FogVFXSettingsStruct() { }

		public OEIColor DepthFogColor { get; private set; }
		/// <summary>
		/// Null if the JSON has no StrengthSettings property. The public setter lets other code
		/// replace the array after parsing.
		/// </summary>
		public IndividualFogVFXSettingsStruct[] StrengthSettings { get; set; }
		
		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					var propertyName = jsonReader.Value as string;
					if (propertyName.Equals("DepthFogColor"))
					{
						DepthFogColor = GameDataObject.ParseColor(jsonReader);
					}
					else if (propertyName.Equals("StrengthSettings"))
					{
						StrengthSettings = GameDataObject.ParseArray<IndividualFogVFXSettingsStruct>(jsonReader);
					}
					else
					{
						// Skipping the whole value keeps a nested object from being misread as
						// this object's properties or ending the loop early.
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

	public class IndividualFogVFXSettingsStruct : GameDataStructure
	{
		public IndividualFogVFXSettingsStruct() { }

		public WeatherSettingsStrengthType StrengthType { get; private set; }
		public float MinDepthFogDensity { get; private set; }
		public float DepthFogDensity { get; private set; }
		public float VolumeFogDensity { get; private set; }
		public float VolumeFogWindSpeed { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					var propertyName = jsonReader.Value as string;
					if (propertyName.Equals("StrengthType"))
					{
						// Enum.Parse is case-sensitive and throws ArgumentException for a name the
						// enum lacks.
						StrengthType = (WeatherSettingsStrengthType)Enum.Parse(typeof(WeatherSettingsStrengthType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("MinDepthFogDensity"))
					{
						MinDepthFogDensity = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("DepthFogDensity"))
					{
						DepthFogDensity = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("VolumeFogDensity"))
					{
						VolumeFogDensity = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("VolumeFogWindSpeed"))
					{
						VolumeFogWindSpeed = (float)jsonReader.ReadAsDecimal();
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

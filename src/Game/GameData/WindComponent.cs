/*
 * Holds the wind settings of a weather condition, all read by Parse from JSON. These are a
 * WeatherStrengthType preset, a WindDirectionType, and float values for direction, strength and
 * turbulence. It resolves no references, so its values are ready as soon as Parse returns.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Wind strength and direction of a weather condition.
	/// </summary>
	public class WindComponent : GameDataComponent
	{
		private static WindComponent s_empty;

		public static WindComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WindComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public WeatherStrengthType WindStrengthType { get; private set; }
		public WindDirectionType WindDirectionType { get; private set; }
		public float WindDirection { get; private set; }
		public float WindStrength { get; private set; }
		public float WindTurbulence { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("WindStrengthType"))
					{
						// Both enum properties are read as names. Enum.Parse is case-sensitive and
						// throws on a name the enum does not have.
						WindStrengthType = (WeatherStrengthType)Enum.Parse(typeof(WeatherStrengthType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("WindDirectionType"))
					{
						WindDirectionType = (WindDirectionType)Enum.Parse(typeof(WindDirectionType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("WindDirection"))
					{
						// ReadAsDecimal reads the number as a decimal, and the cast narrows it to
						// a float, so 0.1 becomes the float nearest to 0.1. A JSON null makes
						// .Value throw.
						WindDirection = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("WindStrength"))
					{
						WindStrength = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("WindTurbulence"))
					{
						WindTurbulence = (float)jsonReader.ReadAsDecimal().Value;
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

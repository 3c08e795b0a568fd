/*
 * Parses three sensing values from JSON, a hearing radius and a vision angle and distance, each
 * read as decimal and narrowed to float; other properties are discarded and Parse returns at the
 * object's closing brace.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// How far and how wide a character sees and hears.
	/// </summary>
	public class StealthDetectionComponent : GameDataComponent
	{
		private static StealthDetectionComponent s_empty;

		public static StealthDetectionComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new StealthDetectionComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Each stays 0 when its property is absent, as in the shared Empty instance.
		/// </summary>
		public float HearingRadius { get; private set; }
		public float VisionAngle { get; private set; }
		public float VisionDistance { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("HearingRadius"))
					{
						// A null value throws InvalidOperationException through Value rather than
						// leaving the field at 0.
						HearingRadius = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("VisionAngle"))
					{
						VisionAngle = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("VisionDistance"))
					{
						VisionDistance = (float)jsonReader.ReadAsDecimal().Value;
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

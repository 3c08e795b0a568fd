/*
 * Holds a tick interval and a moving-only flag, both read by Parse from a JSON object; other
 * properties are discarded, and Parse returns at the first EndObject.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// How often something ticks, and whether only while moving.
	/// </summary>
	public class IntervalRateComponent : GameDataComponent
	{
		private static IntervalRateComponent s_empty;

		public static IntervalRateComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new IntervalRateComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public float Interval { get; private set; }
		public bool OnlyWhileMoving { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Interval"))
					{
						// The decimal is narrowed to float; for example 0.5 stays exactly 0.5.
						Interval = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("OnlyWhileMoving"))
					{
						// Unlike the bool.Parse text path in the other components, ReadAsBoolean
						// reads the JSON value directly; a JSON null makes .Value throw.
						OnlyWhileMoving = jsonReader.ReadAsBoolean().Value;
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

/*
 * Reads one schedule slice from JSON: a display name string, start and end times and a conditional
 * expression, returning at the end of the object.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;
using OEIFormats.FlowCharts;

namespace Game.GameData
{
	/// <summary>
	/// One named stretch of the day in a schedule; a slice may wrap past midnight.
	/// </summary>
	public class TimeSliceStructure : GameDataStructure
	{
		public TimeSliceStructure()
		{
		}

		public string DisplayName { get; private set; }
		public float StartTime { get; private set; }
		public float EndTime { get; private set; }
		/// <summary>
		/// Has no initializer, so it stays null when the JSON has no Conditional property.
		/// </summary>
		public ConditionalExpression Conditional { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("DisplayName"))
					{
						DisplayName = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("StartTime"))
					{
						// The number is read as a decimal and then cast to float, so digits beyond
						// a float's precision are lost; a JSON null makes .Value throw.
						StartTime = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("EndTime"))
					{
						EndTime = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("Conditional"))
					{
						Conditional = GameDataObject.ParseConditional(jsonReader);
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

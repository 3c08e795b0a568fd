/*
 * Holds one condition read from JSON: Parse hands the Conditional property to
 * GameDataObject.ParseConditional and keeps the ConditionalExpression it returns.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;
using OEIFormats.FlowCharts;

namespace Game.GameData
{
	/// <summary>
	/// The condition something must pass before it applies or activates.
	/// </summary>
	public class PrerequisiteData : GameDataStructure
	{
		public PrerequisiteData()
		{
		}

		/// <summary>
		/// Stays null when the JSON has no Conditional property.
		/// </summary>
		public ConditionalExpression Conditional { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Conditional"))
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
					// Returns at the first EndObject the loop reaches; any other token type is
					// ignored.
					return;
				}
			}
		}
	}
}

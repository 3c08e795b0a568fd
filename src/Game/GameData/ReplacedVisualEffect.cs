/*
 * A pair of visual effect strings read from JSON: the effect to replace and the one that replaces
 * it. There are no references to resolve.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A visual effect that an ability mod plays instead of another.
	/// </summary>
	public class ReplacedVisualEffect : GameDataStructure
	{
		public ReplacedVisualEffect()
		{
		}

		/// <summary>
		/// Both stay null when absent from the JSON, since nothing else sets them.
		/// </summary>
		public string ExistingVisualEffect { get; private set; }
		public string NewVisualEffect { get; private set; }

		/// <summary>
		/// Reads until this structure's closing EndObject and skips the values of properties it
		/// does not know.
		/// </summary>
		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("ExistingVisualEffect"))
					{
						ExistingVisualEffect = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("NewVisualEffect"))
					{
						NewVisualEffect = jsonReader.ReadAsString();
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

/*
 * Reads one level and the ProgressionCategoryFlag set unlocked at it from JSON. Categories arrives
 * as enum names and is parsed into flags.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The ability categories a character may pick from at one level.
	/// </summary>
	public class ProgressionPointUnlock : GameDataStructure
	{
		public ProgressionPointUnlock()
		{
		}

		public int Level { get; private set; }
		/// <summary>
		/// Test it with ProgressionCategoryFlagExtensions.Has when all of a set is required, or
		/// HasAny when at least one is.
		/// </summary>
		public ProgressionCategoryFlag Categories { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Level"))
					{
						Level = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Categories"))
					{
						// A comma-separated value yields the bitwise OR of the named flags; an
						// unknown name or null throws.
						Categories = (ProgressionCategoryFlag)Enum.Parse(typeof(ProgressionCategoryFlag), jsonReader.ReadAsString());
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

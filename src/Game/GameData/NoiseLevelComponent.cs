/*
 * Holds a noise radius and the string ID of its name. Parse fills both from JSON, and the shared
 * Empty instance stands in where no component is present.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Radius in which a noise is heard.
	/// </summary>
	public class NoiseLevelComponent : GameDataComponent
	{
		/// <summary>
		/// Created on the first read of Empty and returned to every later caller.
		/// </summary>
		private static NoiseLevelComponent s_empty;

		public static NoiseLevelComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new NoiseLevelComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public float Radius { get; private set; }
		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }

		protected override void InitEmptyComponent()
		{
			// Only the name ID differs from the defaults: Empty has DisplayName -1 and Radius 0.
			DisplayName = -1;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Radius"))
					{
						// The decimal is narrowed to float, e.g. 3.75 becomes 3.75m and then
						// 3.75f.
						Radius = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("DisplayName"))
					{
						DisplayName = jsonReader.ReadAsInt32().Value;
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

/*
 * Parses the two world map values an inventory item adds, a spyglass range and a sea fog range
 * bonus, from one JSON object; either property missing from the JSON leaves its value at zero.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// What an item in the party's inventory adds on the world map.
	/// </summary>
	public class WorldMapPassiveItemComponent : GameDataComponent
	{
		private static WorldMapPassiveItemComponent s_empty;

		public static WorldMapPassiveItemComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WorldMapPassiveItemComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public float SpyglassRange { get; private set; }
		public float SeaFogRangeBonus { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("SpyglassRange"))
					{
						// Json.NET reads the number as a nullable decimal, narrowed here to float;
						// a JSON null makes .Value throw InvalidOperationException.
						SpyglassRange = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("SeaFogRangeBonus"))
					{
						SeaFogRangeBonus = (float)jsonReader.ReadAsDecimal().Value;
					}
					else
					{
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					// The EndObject of this component's object ends the parse, leaving the reader
					// on that token for the caller.
					return;
				}
			}
		}
	}
}

/*
 * Holds one attack recovery duration read from JSON. There are no references to resolve, and Empty
 * keeps Duration at 0 because only this class can set it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Recovery time after an attack, in seconds.
	/// </summary>
	public class RecoveryTimeComponent : GameDataComponent
	{
		private static RecoveryTimeComponent s_empty;

		public static RecoveryTimeComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new RecoveryTimeComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public float Duration { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Duration"))
					{
						// Read as decimal and then narrowed to float: for example, 1.5 stays 1.5f,
						// while 0.1 becomes the nearest float. A JSON null throws on .Value.
						Duration = (float)jsonReader.ReadAsDecimal().Value;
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

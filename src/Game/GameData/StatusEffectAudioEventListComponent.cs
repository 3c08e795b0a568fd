/*
 * Parses a component that keeps no data: every property's value is handed to
 * JsonUtilities.DiscardNextBlock and Parse returns at the object's closing brace.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	public class StatusEffectAudioEventListComponent : GameDataComponent
	{
		private static StatusEffectAudioEventListComponent s_empty;

		/// <summary>
		/// Built on first access and returned as that same instance from then on.
		/// </summary>
		public static StatusEffectAudioEventListComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new StatusEffectAudioEventListComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}


		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					JsonUtilities.DiscardNextBlock(jsonReader);
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}
	}
}

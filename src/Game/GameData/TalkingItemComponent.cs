/*
 * Game data component with no data: Parse reads to the end of its JSON object without keeping
 * anything, and Empty is a lazily built shared instance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Marks an item that speaks; it has no settings of its own.
	/// </summary>
	public class TalkingItemComponent : GameDataComponent
	{
		private static TalkingItemComponent s_empty;

		public static TalkingItemComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TalkingItemComponent();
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
					// Every property is passed to DiscardNextBlock, since the component stores
					// none of them.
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

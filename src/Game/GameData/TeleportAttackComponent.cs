/*
 * Empty marker component for teleport attacks: Parse consumes its JSON object up to the closing
 * brace without storing any property, and Empty shares one lazily created instance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Marks an attack as a teleport; it has no settings of its own.
	/// </summary>
	public class TeleportAttackComponent : GameDataComponent
	{
		private static TeleportAttackComponent s_empty;

		public static TeleportAttackComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TeleportAttackComponent();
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
					// No property is kept, so each one goes to DiscardNextBlock.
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

using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Marks a teleport attack as a master's call; it has no settings of its own.
	/// </summary>
	public class MastersCallAttackComponent : GameDataComponent
	{
		private static MastersCallAttackComponent s_empty;

		public static MastersCallAttackComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new MastersCallAttackComponent();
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

/*
 * Holds one integer, the copy count of a mirror ability, which Parse reads from JSON; every other
 * property in the object is discarded.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// How many copies a mirror ability makes.
	/// </summary>
	public class MirrorAbilityComponent : GameDataComponent
	{
		private static MirrorAbilityComponent s_empty;

		public static MirrorAbilityComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new MirrorAbilityComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int NumberOfCopies { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("NumberOfCopies"))
					{
						// Stored exactly as read, with no range check, so zero or a negative
						// number passes through; a JSON null makes .Value throw.
						NumberOfCopies = jsonReader.ReadAsInt32().Value;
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

/*
 * Parses which special behaviour an ability uses from one JSON object, keeping only
 * SpecialGenericAbilityType; a record without this component can use the shared Empty, whose type
 * stays at the enum's zero value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Which of the special ability behaviours an ability uses.
	/// </summary>
	public class SpecialGenericAbilityComponent : GameDataComponent
	{
		private static SpecialGenericAbilityComponent s_empty;

		/// <summary>
		/// Lazily built once, then the same instance is returned to every caller.
		/// </summary>
		public static SpecialGenericAbilityComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SpecialGenericAbilityComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public SpecialGenericAbilityType SpecialGenericAbilityType { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("SpecialGenericAbilityType"))
					{
						// An unknown name makes Enum.Parse throw, which ends parsing with that
						// exception.
						SpecialGenericAbilityType = (SpecialGenericAbilityType)Enum.Parse(typeof(SpecialGenericAbilityType), jsonReader.ReadAsString());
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

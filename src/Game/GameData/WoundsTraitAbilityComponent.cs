/*
 * Parses the one value of a wounds trait, the percent of damage taken that becomes wounds;
 * WoundsTraitAbilityGameData reads it through its component link and falls back to the shared
 * Empty instance when the trait has none.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// How much of the damage taken a wounds trait turns into wounds.
	/// </summary>
	public class WoundsTraitAbilityComponent : GameDataComponent
	{
		private static WoundsTraitAbilityComponent s_empty;

		public static WoundsTraitAbilityComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WoundsTraitAbilityComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public float WoundDamageConversionPercent { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("WoundDamageConversionPercent"))
					{
						// Read as a nullable decimal and narrowed to float; a missing property
						// leaves zero, and a JSON null throws on .Value.
						WoundDamageConversionPercent = (float)jsonReader.ReadAsDecimal().Value;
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

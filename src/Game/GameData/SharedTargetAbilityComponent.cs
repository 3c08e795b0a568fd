/*
 * Holds one setting, which targets an ability shares, parsed from the "ShareTarget" string into a
 * ShareTargetTypes value; there are no references to link.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// What targets an ability shares.
	/// </summary>
	public class SharedTargetAbilityComponent : GameDataComponent
	{
		private static SharedTargetAbilityComponent s_empty;

		/// <summary>
		/// Built once on first read and returned to every later caller.
		/// </summary>
		public static SharedTargetAbilityComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SharedTargetAbilityComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public ShareTargetTypes ShareTarget { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("ShareTarget"))
					{
						// The string must name a ShareTargetTypes member or Enum.Parse throws; a
						// record without this key leaves ShareTarget unchanged.
						ShareTarget = (ShareTargetTypes)Enum.Parse(typeof(ShareTargetTypes), jsonReader.ReadAsString());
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

/*
 * Holds two arrays parsed from JSON, the per-type status effect data and the keyword-to-chatter
 * pairs; UpdateReferences then replaces a missing array with an empty one and lets each element
 * resolve its own references. Empty starts both arrays empty.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Display data per status effect type, and the chatter each keyword starts.
	/// </summary>
	public class StatusEffectManagerComponent : GameDataComponent
	{
		private static StatusEffectManagerComponent s_empty;

		public static StatusEffectManagerComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new StatusEffectManagerComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public StatusEffectTypeData[] StatusEffectTypeData { get; private set; }
		public KeywordChatterPair[] KeywordToChatter { get; private set; }

		/// <summary>
		/// Elements are updated in array order, all type data before any chatter pair.
		/// </summary>
		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// An object without this property still ends up with a zero-length array, so the loops
			// and later readers need no null check.
			if (StatusEffectTypeData == null)
			{
				StatusEffectTypeData = new StatusEffectTypeData[0];
			}
			for (int i = 0; i < StatusEffectTypeData.Length; i++)
			{
				StatusEffectTypeData[i].UpdateReferences(gameDataManager);
			}

			if (KeywordToChatter == null)
			{
				KeywordToChatter = new KeywordChatterPair[0];
			}
			for (int i = 0; i < KeywordToChatter.Length; i++)
			{
				KeywordToChatter[i].UpdateReferences(gameDataManager);
			}
		}

		protected override void InitEmptyComponent()
		{
			StatusEffectTypeData = new StatusEffectTypeData[0];
			KeywordToChatter = new KeywordChatterPair[0];
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("StatusEffectTypeData"))
					{
						// Each element is parsed by GameDataObject.ParseArray, and a repeated
						// property replaces the earlier array.
						StatusEffectTypeData = GameDataObject.ParseArray<StatusEffectTypeData>(jsonReader);
					}
					else if (propertyName.Equals("KeywordToChatter"))
					{
						KeywordToChatter = GameDataObject.ParseArray<KeywordChatterPair>(jsonReader);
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

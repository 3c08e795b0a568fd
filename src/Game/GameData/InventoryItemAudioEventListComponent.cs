/*
 * Holds an array of InventoryAudioItem entries parsed from the ItemAudioEventList property;
 * UpdateReferences then forwards the provider to each entry in array order.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The inventory sound entries of an item.
	/// </summary>
	public class InventoryItemAudioEventListComponent : GameDataComponent
	{
		private static InventoryItemAudioEventListComponent s_empty;

		public static InventoryItemAudioEventListComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new InventoryItemAudioEventListComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public InventoryAudioItem[] ItemAudioEventList { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// A record without the property leaves the array null after Parse; replacing it with
			// an empty array makes the loop run zero times and gives readers a non-null array.
			if (ItemAudioEventList == null)
			{
				ItemAudioEventList = new InventoryAudioItem[0];
			}
			for (int i = 0; i < ItemAudioEventList.Length; i++)
			{
				ItemAudioEventList[i].UpdateReferences(gameDataManager);
			}
		}

		protected override void InitEmptyComponent()
		{
			ItemAudioEventList = new InventoryAudioItem[0];
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("ItemAudioEventList"))
					{
						// ParseArray builds the entries from the JSON array, and the result
						// replaces any earlier array.
						ItemAudioEventList = GameDataObject.ParseArray<InventoryAudioItem>(jsonReader);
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

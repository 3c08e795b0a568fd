/*
 * One recipe product: an item ID and a quantity, read from JSON by Parse. UpdateReferences then
 * resolves the ID to an ItemGameData.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// An item a recipe makes and how many.
	/// </summary>
	public class RecipeProduct : GameDataStructure
	{
		public RecipeProduct()
		{
		}

		public ItemGameData Item { get; private set; }
		public Guid ItemID { get; private set; }
		public int Quantity { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// An unresolved ID falls back to ItemGameData.Empty, so Item is non-null after this
			// call.
			Item = gameDataManager.GetGameDataObject(ItemID) as ItemGameData;
			if (Item == null)
			{
				Item = ItemGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			Item = ItemGameData.Empty;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("ItemID"))
					{
						// new Guid throws FormatException if the string is not a GUID.
						ItemID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Quantity"))
					{
						Quantity = jsonReader.ReadAsInt32().Value;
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

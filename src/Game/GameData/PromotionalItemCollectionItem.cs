/*
 * Names one promotional item and its quantity. Parse stores only the item's Guid and the quantity.
 * UpdateReferences, run after Parse with a game-data provider, turns that Guid into the
 * ItemGameData object. When the lookup finds nothing, or finds an object of another type,
 * ItemReference becomes ItemGameData.Empty, so after that step it is never null.
 */
using System;

namespace Game.GameData
{
    public class PromotionalItemCollectionItem : Onyx.GameDataStructure
    {
        public PromotionalItemCollectionItem()
        {
        }

        /// <summary>
        /// Null until UpdateReferences or InitEmptyComponent assigns it.
        /// </summary>
        public ItemGameData ItemReference { get; private set; }

        public Guid ItemReferenceID { get; private set; }

        public int Quantity { get; private set; }

        public override void UpdateReferences( Onyx.IGameDataProvider gameDataManager )
        {
            ItemReference = gameDataManager.GetGameDataObject( ItemReferenceID ) as ItemGameData;
            if( ItemReference == null )
            {
                ItemReference = GameData.ItemGameData.Empty;
            }
        }

        protected override void InitEmptyComponent()
        {
            ItemReference = GameData.ItemGameData.Empty;
        }

        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            // Cheat-Sheet for how this data looks in the Json File:
            //"ItemReferenceID": "da4e7cb8-d0e7-4cd5-bad2-96b6a46cc16b",
            //"Quantity": 1
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string value = jsonReader.Value as string;
                    if (value.Equals("ItemReferenceID"))
                    {
                        // new Guid accepts the hyphenated form shown above. A malformed string
                        // throws FormatException, and a JSON null throws ArgumentNullException.
                        ItemReferenceID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (value.Equals("Quantity"))
                    {
                        // A null Quantity throws InvalidOperationException from the int cast.
                        Quantity = (int)jsonReader.ReadAsInt32();
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}

/*
 * Holds one structure that wraps an array of promotional item collection entries. Parse builds a
 * new structure and passes the reader on so that structure is filled from JSON, where it parses
 * the array of PromotionalItemCollectionItem. UpdateReferences later passes the provider down
 * through the structure to every item. The Empty instance starts with a structure whose array is
 * empty.
 */
#region

using Newtonsoft.Json;

#endregion

namespace Game.GameData
{
    public class PromotionalItemCollectionComponent : Onyx.GameDataComponent
    {
        private static PromotionalItemCollectionComponent s_empty;

        public static PromotionalItemCollectionComponent Empty
        {
            get
            {
                if(s_empty == null)
                {
                    s_empty = new PromotionalItemCollectionComponent();
                    s_empty.InitEmptyComponent();
                }

                return s_empty;
            }
        }

        public PromotionalItemCollectionStructure PromotionalItemCollections { get; set; }

        public override void UpdateReferences(Onyx.IGameDataProvider gameDataManager)
        {
            // Delegates all resolution to the structure, which in turn updates each item.
            PromotionalItemCollections.UpdateReferences(gameDataManager);
        }

        protected override void InitEmptyComponent()
        {
            // A new structure rather than a shared one, so each empty component owns its own.
            PromotionalItemCollections = new PromotionalItemCollectionStructure();
        }

        public override void Parse(JsonTextReader jsonReader)
        {

            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if(propertyName.Equals("PromotionalItemCollections"))
                    {

                        // A fresh structure is made for each occurrence, so a repeated property
                        // replaces the earlier one instead of merging into it.
                        PromotionalItemCollections = new PromotionalItemCollectionStructure();
                        // The reader is passed on with the new structure, so the structure is
                        // filled from the value that follows this property name.
                        Onyx.GameDataStructure.Parse(jsonReader,
                                                     PromotionalItemCollections);
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if(jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }

        }
    }

    public class PromotionalItemCollectionStructure : Onyx.GameDataStructure
    {
        public PromotionalItemCollectionItem[] PromotionalItemCollection { get; set; }

        public override void UpdateReferences(Onyx.IGameDataProvider gameDataManager)
        {
            // A missing array becomes empty, so the loop runs zero times rather than throwing.
            if (PromotionalItemCollection == null)
            {
                PromotionalItemCollection = new PromotionalItemCollectionItem[0];
            }
            for (int i = 0; i < PromotionalItemCollection.Length; i++)
            {
                PromotionalItemCollection[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            PromotionalItemCollection = new PromotionalItemCollectionItem[0];

        }

        public override void Parse(JsonTextReader jsonReader)
        {

            // Same pattern as the component's Parse: the array property is read whole, other
            // properties are skipped, and the first EndObject at this level ends the structure.
            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if(propertyName.Equals("PromotionalItemCollection"))
                    {

                        PromotionalItemCollection = Onyx.GameDataObject.ParseArray<
                            PromotionalItemCollectionItem>(jsonReader);
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if(jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }

        }

    }

}

/*
 * Ties a priest subclass to its deity. Parse stores only DeityID. UpdateReferences then looks that
 * Guid up in the provider and keeps the DeityGameData it finds, or DeityGameData.Empty when there
 * is none or the object is of another type, so Deity is not null after that call.
 */
#region

using System;
using Newtonsoft.Json;

#endregion

namespace Game.GameData
{
    public class PriestSubClassComponent : Onyx.GameDataComponent
    {
        private static PriestSubClassComponent s_empty;

        public static PriestSubClassComponent Empty
        {
            get
            {
                if(s_empty == null)
                {
                    s_empty = new PriestSubClassComponent();
                    s_empty.InitEmptyComponent();
                }

                return s_empty;
            }
        }


        public DeityGameData Deity { get; private set; }

        public System.Guid DeityID { get; private set; }



        public override void UpdateReferences(Onyx.IGameDataProvider gameDataManager)
        {
            Deity = gameDataManager.GetGameDataObject(DeityID) as DeityGameData;
            if(Deity == null)
            {
                Deity = DeityGameData.Empty;
            }

        }

        protected override void InitEmptyComponent()
        {
            // The Empty instance points at the shared empty deity rather than null.
            Deity = DeityGameData.Empty;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                   if(propertyName.Equals("DeityID"))
                    {
                        // new Guid throws on a null or malformed string, ending the parse here.
                        DeityID = new System.Guid(jsonReader.ReadAsString());
                    }
                    else
                    {
                        // Any other property is skipped along with its whole value.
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

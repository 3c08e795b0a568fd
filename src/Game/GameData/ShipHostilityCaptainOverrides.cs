/*
 * Holds a captain reference and a hostility conditional read from game-data JSON. Parse fills only
 * the raw CaptainReferenceID and the conditional, and CaptainReference stays unresolved until
 * UpdateReferences looks the ID up through the data provider, so UpdateReferences has to run after
 * Parse. When the lookup gives no ShipCaptainGameData, or when the component is initialised as
 * empty, the reference is set to ShipCaptainGameData.Empty rather than left null.
 */
using System;
using Onyx;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;

namespace Game.GameData
{
    public class ShipHostilityCaptainOverrides : GameDataStructure
    {
        public ShipCaptainGameData CaptainReference { get; private set; }
        public Guid CaptainReferenceID { get; private set; }
        public ConditionalExpression HostilityConditionals { get; private set; }

        public ShipHostilityCaptainOverrides()
            : base()
        {
        }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // The as cast yields null when the object found is not a ShipCaptainGameData, and the
            // check below handles that case as well.
            CaptainReference = gameDataManager.GetGameDataObject(CaptainReferenceID) as ShipCaptainGameData;

            if(CaptainReference == null) {
                CaptainReference = ShipCaptainGameData.Empty;
            }
        }

        protected override void InitEmptyComponent()
        {
            CaptainReference = ShipCaptainGameData.Empty;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Reading stops at this object's EndObject. Unknown properties are skipped together with
            // their values, and ParseConditional consumes its own value.
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;

                    if (propertyName.Equals("CaptainReferenceID"))
                    {
                        // A string that is not in a Guid format makes the Guid constructor throw,
                        // which stops the parse.
                        CaptainReferenceID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("HostilityConditionals"))
                    {
                        HostilityConditionals = Onyx.GameDataObject.ParseConditional(jsonReader);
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

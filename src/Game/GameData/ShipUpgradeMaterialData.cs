/*
 * Reads a pair of material names, a base one and its replacement, from one JSON object. Parse
 * reads tokens until this object's EndObject. It takes string values for the two known property
 * names and discards the value of any other property, so nested blocks are not mistaken for this
 * object's end.
 */
using Newtonsoft.Json;
using System;

namespace Game.GameData
{
    public class ShipUpgradeMaterialData : Onyx.GameDataStructure
    {
        public ShipUpgradeMaterialData() : base() {}

        public string BaseMaterial { get; private set; }
        public string NewMaterial { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;

                    if(propertyName.Equals("BaseMaterial"))
                    {
                        // ReadAsString consumes the value token, so the next Read lands on the
                        // following property.
                        BaseMaterial = jsonReader.ReadAsString();
                    }
                    else if(propertyName.Equals("NewMaterial"))
                    {
                        NewMaterial = jsonReader.ReadAsString();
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

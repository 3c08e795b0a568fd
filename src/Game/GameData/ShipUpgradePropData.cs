/*
 * Reads an attach point name and a prop name from one JSON object. Parse stops at this object's
 * EndObject and discards the value of any unknown property, so a nested block inside that value
 * cannot end the loop early.
 */
using Newtonsoft.Json;
using System;

namespace Game.GameData
{
    public class ShipUpgradePropData : Onyx.GameDataStructure
    {
        public ShipUpgradePropData() : base() {}

        public string AttachPoint { get; private set; }
        public string Prop { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;

                    if(propertyName.Equals("AttachPoint"))
                    {
                        // A property missing from the JSON leaves its value null.
                        AttachPoint = jsonReader.ReadAsString();
                    }
                    else if(propertyName.Equals("Prop"))
                    {
                        Prop = jsonReader.ReadAsString();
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

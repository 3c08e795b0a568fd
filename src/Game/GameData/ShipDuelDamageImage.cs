/*
 * Parses one JSON object into a ShipDamageState paired with an image string. Parse stops at the
 * object's EndObject and hands any other property name to JsonUtilities.DiscardNextBlock.
 * ShipDuelImageComponent holds an array of these.
 */
using Newtonsoft.Json;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    public class ShipDuelDamageImage : GameDataStructure
    {
        public ShipDuelDamageImage() { }

        public ShipDamageState DamageState { get; private set; }
        public string Image { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propName = jsonReader.Value as string;
                    if (propName.Equals("DamageState"))
                    {
                        // Enum.Parse matches the exact, case-sensitive member name and throws on a
                        // name ShipDamageState lacks or on a null value.
                        this.DamageState = (ShipDamageState)System.Enum.Parse(typeof(ShipDamageState), jsonReader.ReadAsString());
                    } else if (propName.Equals("Image"))
                    {
                        this.Image = jsonReader.ReadAsString();
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                } else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    break;
                }
            }
        }
    }
}

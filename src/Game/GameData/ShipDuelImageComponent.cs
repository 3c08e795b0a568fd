/*
 * Reads a ShipType, a ShipDistance and an array of ShipDuelDamageImage entries from one JSON
 * object. Parse stops at the object's closing EndObject and hands any other property name to
 * JsonUtilities.DiscardNextBlock.
 */
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
    public class ShipDuelImageComponent : Onyx.GameDataComponent
    {
        public ShipDuelImageComponent() { }

        private static ShipDuelImageComponent s_empty;
        /// <summary>
        /// Built on first access and reused by every later call.
        /// </summary>
        public static ShipDuelImageComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ShipDuelImageComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public ShipDuelDamageImage[] Images { get; set; }
        public ShipType ShipType { get; private set; }
        /// <summary>
        /// Holds a single ShipDistance value, parsed by member name like ShipType; Enum.Parse
        /// throws for a name the enum lacks.
        /// </summary>
        public ShipDistance Distances { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propName = jsonReader.Value as string;
                    if (propName.Equals("Images"))
                    {
                        // Images stays null when the JSON has no Images property. Unlike ShipType
                        // and Distances, it has a public setter.
                        this.Images = GameDataObject.ParseArray<ShipDuelDamageImage>(jsonReader);
                    } else if (propName.Equals("ShipType"))
                    {
                        this.ShipType = (ShipType)System.Enum.Parse(typeof(ShipType), jsonReader.ReadAsString());
                    } else if (propName.Equals("Distances"))
                    {
                        this.Distances = (ShipDistance)System.Enum.Parse(typeof(ShipDistance), jsonReader.ReadAsString());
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

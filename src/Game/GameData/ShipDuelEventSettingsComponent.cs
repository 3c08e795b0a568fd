/*
 * Reads the EventTypeData array of ShipDuelEventData entries from a settings JSON object, each
 * entry pairing an event type with a string-table ID. Parse stops at the object's EndObject and
 * passes other property names to JsonUtilities.DiscardNextBlock.
 */
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
    public class ShipDuelEventSettingsComponent : Onyx.GameDataComponent
    {
        public ShipDuelEventSettingsComponent() { }

        private static ShipDuelEventSettingsComponent s_empty;
        /// <summary>
        /// Created once on first access and shared. This class does not override
        /// InitEmptyComponent, so any empty state comes from the base class.
        /// </summary>
        public static ShipDuelEventSettingsComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ShipDuelEventSettingsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// Stays null until Parse meets an EventTypeData property.
        /// </summary>
        public ShipDuelEventData[] EventTypeData { get; set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propName = jsonReader.Value as string;
                    if (propName.Equals("EventTypeData"))
                    {
                        this.EventTypeData = GameDataObject.ParseArray<ShipDuelEventData>(jsonReader);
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

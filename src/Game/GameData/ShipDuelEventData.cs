/*
 * Pairs a ship duel event type with the string-table ID of its descriptive text, read from one
 * JSON object by Parse. ShipDuelEventEffect.GetString fetches one of these through
 * ShipDuelSettingsGameData and formats its text with the effect's values.
 */
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
    public class ShipDuelEventData : GameDataStructure
    {
        public ShipDuelEventData() { }

        public ShipDuelEventType EventType { get; private set; }
        public int FormatString { get; private set; }
        public StringTableType FormatStringStringTable { get { return StringTableType.ShipDuel; } }
        public string GetFormatString() { return StringTableManager.GetText(StringTableType.ShipDuel, this.FormatString); }
        public string GetFormatString(Gender gender) { return StringTableManager.GetText(StringTableType.ShipDuel, this.FormatString, gender); }

        /// <summary>
        /// Gives the empty instance -1 in place of the default 0 string ID; EventType keeps its
        /// enum default.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            this.FormatString = -1;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propName = jsonReader.Value as string;
                    if (propName.Equals("EventType"))
                    {
                        // Matched by exact enum member name; Enum.Parse throws if the name is not
                        // in ShipDuelEventType.
                        this.EventType = (ShipDuelEventType)System.Enum.Parse(typeof(ShipDuelEventType), jsonReader.ReadAsString());
                    } else if (propName.Equals("FormatString"))
                    {
                        this.FormatString = jsonReader.ReadAsInt32().Value;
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

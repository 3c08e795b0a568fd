/*
 * Reads one summon item's Filename from a JSON object, skips every other property, and stops at
 * the first EndObject token.
 */
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    public class SummonItem : GameDataStructure
    {
        public string Filename { get; private set; }
        /// <summary>
        /// Property names match case-sensitively, and a JSON null leaves Filename null. The
        /// continue keeps a property-name token from reaching the EndObject check.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    var propertyName = jsonReader.Value as string;
                    if(propertyName.Equals("Filename"))
                    {
                        Filename = jsonReader.ReadAsString();
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }

                    continue;
                }

                if(jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}

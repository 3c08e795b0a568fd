/*
 * Pairs a sound event name with the condition attached to it, read from one JSON object;
 * AudioSceneGameData exposes arrays of these as AmbientTracks.
 */
using Newtonsoft.Json;
using OEIFormats.FlowCharts;

namespace Game.GameData
{
    public class SoundEventConditional : Onyx.GameDataStructure
    {
        //
        // Properties
        //
        public string SoundEvent { get; private set; }
        public ConditionalExpression SoundEventCondition { get; private set; }
        //
        // Public methods
        //
        public SoundEventConditional () {
        }
        
        /// <summary>
        /// Reads until this object's EndObject; unrecognized properties are skipped together
        /// with their values.
        /// </summary>
        public override void  Parse(JsonTextReader jsonReader) {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    // Names are matched case-sensitively, so a property spelled with other casing
                    // falls through to the skip branch.
                    if (propertyName.Equals("SoundEvent"))
                    {
                        // Stays null if the property is missing or its value is JSON null.
                        SoundEvent = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("SoundEventCondition")) {
                        SoundEventCondition = Onyx.GameDataObject.ParseConditional(jsonReader);
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject) {
                    // If the input ends before an EndObject, Read returns false and the loop exits
                    // with whatever was read so far.
                    return;
                }
            }
        }
    } // SoundEventConditional
} // Game.GameData

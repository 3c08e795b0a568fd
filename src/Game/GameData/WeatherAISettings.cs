/*
 * Holds five float cover-timing and distance settings, filled by Parse from one JSON object
 * through a Newtonsoft streaming reader. Parse walks the tokens, sets a property for each key it
 * recognizes and stops at the object's end.
 */
using Newtonsoft.Json;
using UnityEngine;
using Onyx;

namespace Game.GameData
{
    public class WeatherAISettings : GameDataStructure
    {
        public float SeekCoverMaxDistance { get; private set; }
        public float SeekCoverMinDelay { get; private set; }
        public float SeekCoverMaxDelay { get; private set; }
        public float LeaveCoverMinDelay { get; private set; }
        public float LeaveCoverMaxDelay { get; private set; }

        /// <summary>
        /// Reads property tokens until this object's EndObject. Unknown keys are skipped together
        /// with their values.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    // string.Equals compares ordinally, so key names must match exactly, including
                    // case.
                    var token = jsonReader.Value as string;

                    if (token.Equals("SeekCoverMaxDistance"))
                    {
                        // ReadAsDecimal moves to the value token; reading .Value on its nullable
                        // result throws if the JSON value is null.
                        SeekCoverMaxDistance = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (token.Equals("SeekCoverMinDelay"))
                    {
                        SeekCoverMinDelay = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (token.Equals("SeekCoverMaxDelay"))
                    {
                        SeekCoverMaxDelay = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (token.Equals("LeaveCoverMinDelay"))
                    {
                        LeaveCoverMinDelay = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (token.Equals("LeaveCoverMaxDelay"))
                    {
                        LeaveCoverMaxDelay = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
				else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Leaves the reader on this object's closing token for the caller.
                    break;
                }
            }
        }
    }
}

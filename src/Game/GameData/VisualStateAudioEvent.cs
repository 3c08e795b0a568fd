/*
 * Parses one visual state's audio settings from a JSON object: the event name, the delay, the fade
 * time and a looping flag. Tokens are read until the object's EndObject.
 */
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
    public class VisualStateAudioEvent : GameDataStructure
    {
        public string AudioEvent { get; private set; }
        public float Delay { get; private set; }
        public float FadeTime { get; private set; }
        public bool Looping { get; private set; }

        /// <summary>
        /// Unknown properties are handed to JsonUtilities.DiscardNextBlock, and absent ones keep
        /// their defaults of null, 0, 0 and false.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    var propertyName = jsonReader.Value as string;

                    if (propertyName.Equals("AudioEvent"))
                    {
                        AudioEvent = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("Delay"))
                    {
                        // The nullable decimal is cast to float, so a JSON null throws
                        // InvalidOperationException; a value such as 0.1 becomes the nearest
                        // float.
                        Delay = (float)jsonReader.ReadAsDecimal();
                    }
                    else if (propertyName.Equals("FadeTime"))
                    {
                        FadeTime = (float)jsonReader.ReadAsDecimal();
                    }
                    else if(propertyName.Equals("Looping"))
                    {
                        // bool.Parse accepts true or false in any letter case; other text throws
                        // FormatException and a null value throws ArgumentNullException.
                        Looping = bool.Parse(jsonReader.ReadAsString());
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }

                    continue;
                }

                if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}

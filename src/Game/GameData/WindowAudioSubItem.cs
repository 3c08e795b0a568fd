/*
 * Maps a window event type to an audio event name, both parsed from one JSON object.
 */
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
    public class WindowAudioSubItem : GameDataStructure
    {
        public WindowEventType WindowEventType { get; private set; }
        public string AudioEvent { get; private set; }

        /// <summary>
        /// Keys other than these two are discarded, and the loop returns at the first EndObject. An
        /// absent AudioEvent stays null, and an absent WindowEventType stays at the enum's zero
        /// value.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while(jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    var propertyName = jsonReader.Value as string;

                    if (propertyName.Equals("WindowEventType"))
                    {
                        // Enum.Parse matches member names case-sensitively or accepts a numeric
                        // string; an unknown name throws ArgumentException.
                        this.WindowEventType = (WindowEventType)System.Enum.Parse(typeof(WindowEventType), jsonReader.ReadAsString());
                    }
                    else if(propertyName.Equals("AudioEvent"))
                    {
                        AudioEvent = jsonReader.ReadAsString();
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

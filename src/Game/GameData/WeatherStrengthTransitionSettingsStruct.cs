/*
 * Parses a weather transition time and three strength levels (light, moderate and heavy) from a
 * JSON object. Unrecognized keys are skipped, and reading ends at the object's EndObject.
 */
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData 
{
    public class WeatherStrengthTransitionSettingsStruct : GameDataStructure
    {
        public float TransitionTime { get; private set; }

        public float LightStrength { get; private set; }

        public float ModerateStrength { get; private set; }

        public float HeavyStrength  { get; private set; }

        /// <summary>
        /// Each number is read as a nullable decimal and cast to float, so a JSON null throws
        /// InvalidOperationException. For example, a TransitionTime of 2.5 becomes 2.5f, while a
        /// fraction like 0.1 becomes the nearest float. A missing key leaves its field at 0.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    var propertyName = jsonReader.Value as string;

                    if (propertyName.Equals("TransitionTime"))
                    {
                        TransitionTime = (float)jsonReader.ReadAsDecimal();
                    }
                    else if (propertyName.Equals("LightStrength"))
                    {
                        LightStrength = (float)jsonReader.ReadAsDecimal();
                    }

                    else if (propertyName.Equals("ModerateStrength"))
                    {
                        ModerateStrength = (float)jsonReader.ReadAsDecimal();
                    }

                    else if (propertyName.Equals("HeavyStrength"))
                    {
                        HeavyStrength = (float)jsonReader.ReadAsDecimal();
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

/*
 * Holds one temperature entry: a WeatherSettingsTemperatureType label such as "Hot" and its float
 * value, both set only by Parse. The loop handles the two known property names and passes any
 * other name to Onyx.JsonUtilities.DiscardNextBlock. It skips other token kinds until it reaches
 * the object's EndObject.
 */
namespace Game.GameData
{
    // Encapsulates the settings for a WeatherSettingsTemperatureType at a certain level
    public class IndividualTemperatureSettingsStruct : Onyx.GameDataStructure
    {
        public IndividualTemperatureSettingsStruct()
        {
        }

        public WeatherSettingsTemperatureType TemperatureType { get; private set; }

        public float Temperature { get; private set; }

        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            // Cheat-Sheet for how this data looks in the Json File:
            //"TemperatureType": "Hot",
            //"Temperature": 25.000000
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string value = jsonReader.Value as string;
                    if (value.Equals("TemperatureType"))
                    {
                        this.TemperatureType = (WeatherSettingsTemperatureType)System.Enum.Parse(typeof(WeatherSettingsTemperatureType), jsonReader.ReadAsString());
                    }
                    else if (value.Equals("Temperature"))
                    {
                        // A value of 25.000000 is read as decimal 25 and stored as 25f; a JSON
                        // null throws InvalidOperationException from .Value.
                        Temperature = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    // Returning on the first EndObject leaves the reader on this object's closing
                    // token, so a caller walking the enclosing JSON can resume from there.
                    return;
                }
            }
        }
    }
}

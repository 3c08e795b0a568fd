/*
 * Holds one strength entry for a precipitation type: a WeatherSettingsStrengthType label and a
 * float amount, both set only by Parse from a single JSON object. Parse reads tokens up to the
 * object's EndObject and matches property names exactly and case-sensitively. A repeated property
 * keeps its last value, and a missing one keeps its default.
 */
namespace Game.GameData
{
    // Encapsulates the settings for a PrecipitationTypeEnum having a certain strength
    public class IndividualPrecipitationTypeSettingsStruct : Onyx.GameDataStructure
    {
        public IndividualPrecipitationTypeSettingsStruct()
        {
        }

        public WeatherSettingsStrengthType StrengthType { get; private set; }

        public float Strength { get; private set; }

        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            // Cheat-Sheet for how this data looks in the Json File:
            //"StrengthType": "Light",
            //"Strength": 0.600000
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string value = jsonReader.Value as string;
                    if (value.Equals("StrengthType"))
                    {
                        // Enum.Parse is case-sensitive here, so "Light" parses but "light" throws
                        // ArgumentException.
                        StrengthType = (WeatherSettingsStrengthType)System.Enum.Parse(typeof(WeatherSettingsStrengthType), jsonReader.ReadAsString());
                    }
                    else if (value.Equals("Strength"))
                    {
                        // The number is read as decimal and narrowed to float, so 0.600000 becomes
                        // 0.6f; a JSON null makes .Value throw InvalidOperationException.
                        Strength = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}

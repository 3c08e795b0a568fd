/*
 * Holds one strength entry for a wind type: a WeatherSettingsStrengthType label plus Strength,
 * Turbulence and OceanWindSpeed floats, all set only by Parse. Each float is read with
 * ReadAsDecimal and narrowed. A property name outside the four known ones goes to
 * Onyx.JsonUtilities.DiscardNextBlock, and parsing ends at the object's EndObject. Floats absent
 * from the JSON stay 0.
 */
namespace Game.GameData
{
    // Encapsulates the settings for a WindTypeEnum having a certain strength
    public class IndividualWindSettingsStruct : Onyx.GameDataStructure
    {
        public IndividualWindSettingsStruct()
        {
        }

        public WeatherSettingsStrengthType StrengthType { get; private set; }

        public float Strength { get; private set; }

        public float Turbulence { get; private set; }

        public float OceanWindSpeed { get; private set; }

        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            // Cheat-Sheet for how this data looks in the Json File:
            //"StrengthType": "Moderate",
            //"Strength": 100,
            //"Turbulence": 0.000000,
            //"OceanWindSpeed": 2.000000,
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string value = jsonReader.Value as string;
                    if (value.Equals("StrengthType"))
                    {
                        // An unknown label, or a known one in different letter case, makes
                        // Enum.Parse throw ArgumentException.
                        StrengthType = (WeatherSettingsStrengthType)System.Enum.Parse(typeof(WeatherSettingsStrengthType), jsonReader.ReadAsString());
                    }
                    else if (value.Equals("Strength"))
                    {
                        // An integer token such as 100 is accepted too: ReadAsDecimal turns it
                        // into decimal 100, which is stored as 100f.
                        Strength = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (value.Equals("Turbulence"))
                    {
                        Turbulence = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (value.Equals("OceanWindSpeed"))
                    {
                        OceanWindSpeed = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        // Any other key, such as "turbulence" in lower case, ends up here and its
                        // value never reaches a property.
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

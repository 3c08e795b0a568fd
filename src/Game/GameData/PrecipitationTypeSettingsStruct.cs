/*
 * Holds the settings for one precipitation type: a transition time, an array of per-strength
 * entries and a nested VFX settings object. Parse reads the float directly and hands
 * "StrengthSettings" to ParseArray with IndividualPrecipitationTypeSettingsStruct as the element
 * type. For the nested object it builds the instance itself and then delegates to the static
 * Onyx.GameDataStructure.Parse. Parsing stops at this object's EndObject.
 */
namespace Game.GameData
{
    // Encapsulates the settings for a PrecipitationTypeEnum
    public class PrecipitationTypeSettingsStruct : Onyx.GameDataStructure
    {
        public PrecipitationTypeSettingsStruct()
        {
        }

        public float TransitionTime { get; private set; }

        /// <summary>
        /// Has a public setter, unlike TransitionTime, so other code can swap the array after
        /// loading.
        /// </summary>
        public IndividualPrecipitationTypeSettingsStruct[] StrengthSettings { get; set; }

        public PrecipitationVFXSettingsStruct VFXSettings { get; set; }

        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            // Cheat-Sheet for how this data looks in the Json File:
            //"TransitionTime": 120.000000,
            //"StrengthSettings": [
            //    {
            //      "StrengthType": "Light",
            //      "Strength": 0.600000
            //    }
            //  ]
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propValue = jsonReader.Value as string;
                    if (propValue.Equals("TransitionTime"))
                    {
                        // A value of 120.000000 in the JSON becomes 120f.
                        TransitionTime = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propValue.Equals("StrengthSettings"))
                    {
                        StrengthSettings = Onyx.GameDataObject.ParseArray<IndividualPrecipitationTypeSettingsStruct>(jsonReader);
                    }
                    else if(propValue.Equals("VFXSettings"))
                    {
                        // The instance is created here before it is parsed, so VFXSettings stays
                        // null only when the key is absent. A second "VFXSettings" key replaces
                        // the first object.
                        VFXSettings = new PrecipitationVFXSettingsStruct();
                        Onyx.GameDataStructure.Parse(jsonReader, VFXSettings);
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

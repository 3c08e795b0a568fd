/*
 * Holds twelve emission-rate floats for precipitation effects: a minimum and a maximum for each of
 * light, moderate and heavy strength, given once for plain precipitation and once for mesh
 * precipitation. Parse compares each property name against the twelve keys in turn, reads the
 * matching value as decimal and stores it as float. Any other key goes to
 * Onyx.JsonUtilities.DiscardNextBlock. Every setter is private, so no other member writes these
 * values.
 */
namespace Game.GameData
{
    // Encapsulates the vfx settings for a PrecipitationTypeEnum
    public class PrecipitationVFXSettingsStruct : Onyx.GameDataStructure
    {
        public PrecipitationVFXSettingsStruct()
        {
        }

        /// <summary>
        /// Pairs with LightPrecipitationMaxEmissionRate. Parse stores each value as read and does
        /// not check that the minimum is below the maximum.
        /// </summary>
        public float LightPrecipitationMinEmissionRate { get; private set; }

        public float LightPrecipitationMaxEmissionRate { get; private set; }

        public float ModeratePrecipitationMinEmissionRate { get; private set; }

        public float ModeratePrecipitationMaxEmissionRate { get; private set; }

        public float HeavyPrecipitationMinEmissionRate { get; private set; }

        public float HeavyPrecipitationMaxEmissionRate { get; private set; }

        /// <summary>
        /// The Mesh group mirrors the three strengths above with its own six values. A key matches
        /// only its exact name, so "LightMeshPrecipitationMinEmissionRate" never sets
        /// LightPrecipitationMinEmissionRate.
        /// </summary>
        public float LightMeshPrecipitationMinEmissionRate { get; private set; }

        public float LightMeshPrecipitationMaxEmissionRate { get; private set; }

        public float ModerateMeshPrecipitationMinEmissionRate { get; private set; }

        public float ModerateMeshPrecipitationMaxEmissionRate { get; private set; }

        public float HeavyMeshPrecipitationMinEmissionRate { get; private set; }

        public float HeavyMeshPrecipitationMaxEmissionRate { get; private set; }

        /// <summary>
        /// PrecipitationTypeSettingsStruct creates this object when it meets a "VFXSettings" key
        /// and passes it, with the reader, to Onyx.GameDataStructure.Parse.
        /// </summary>
        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            // Cheat-Sheet for how this data looks in the Json File:
            //    "LightPrecipitationMinEmissionRate": 5100.000000,
            //    "LightPrecipitationMaxEmissionRate": 5200.000000,
            //    "ModeratePrecipitationMinEmissionRate": 5300.000000,
            //    "ModeratePrecipitationMaxEmissionRate": 5400.000000,
            //    "HeavyPrecipitationMinEmissionRate": 5500.000000,
            //    "HeavyPrecipitationMaxEmissionRate": 5600.000000,
            //    "LightMeshPrecipitationMinEmissionRate": 5700.000000,
            //    "LightMeshPrecipitationMaxEmissionRate": 5800.000000,
            //    "ModerateMeshPrecipitationMinEmissionRate": 5900.000000,
            //    "ModerateMeshPrecipitationMaxEmissionRate": 6000.000000,
            //    "HeavyMeshPrecipitationMinEmissionRate": 6100.000000,
            //    "HeavyMeshPrecipitationMaxEmissionRate": 6200.000000
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // A property-name token always carries a string value, so the as-cast yields
                    // the key. Equals compares ordinally and case-sensitively, so a key must match
                    // exactly.
                    string value = jsonReader.Value as string;
                    if (value.Equals("LightPrecipitationMinEmissionRate"))
                    {
                        // With the sample data, 5100.000000 is read as decimal 5100 and stored as
                        // 5100f. Every branch below works the same way, and a JSON null throws
                        // InvalidOperationException from .Value.
                        LightPrecipitationMinEmissionRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (value.Equals("LightPrecipitationMaxEmissionRate"))
                    {
                        LightPrecipitationMaxEmissionRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (value.Equals("ModeratePrecipitationMinEmissionRate"))
                    {
                        ModeratePrecipitationMinEmissionRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (value.Equals("ModeratePrecipitationMaxEmissionRate"))
                    {
                        ModeratePrecipitationMaxEmissionRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (value.Equals("HeavyPrecipitationMinEmissionRate"))
                    {
                        HeavyPrecipitationMinEmissionRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (value.Equals("HeavyPrecipitationMaxEmissionRate"))
                    {
                        HeavyPrecipitationMaxEmissionRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (value.Equals("LightMeshPrecipitationMinEmissionRate"))
                    {
                        LightMeshPrecipitationMinEmissionRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (value.Equals("LightMeshPrecipitationMaxEmissionRate"))
                    {
                        LightMeshPrecipitationMaxEmissionRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (value.Equals("ModerateMeshPrecipitationMinEmissionRate"))
                    {
                        ModerateMeshPrecipitationMinEmissionRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (value.Equals("ModerateMeshPrecipitationMaxEmissionRate"))
                    {
                        ModerateMeshPrecipitationMaxEmissionRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (value.Equals("HeavyMeshPrecipitationMinEmissionRate"))
                    {
                        HeavyMeshPrecipitationMinEmissionRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (value.Equals("HeavyMeshPrecipitationMaxEmissionRate"))
                    {
                        // This is the last of the twelve keys. A duplicate of any key overwrites
                        // the earlier value.
                        HeavyMeshPrecipitationMaxEmissionRate = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        // Unknown keys are handed off here instead of stopping the loop, so extra
                        // fields in the JSON leave the twelve rates untouched.
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    // The object's EndObject ends parsing. Rates whose keys never appeared keep
                    // their default of 0.
                    return;
                }
            }
        }
    }
}

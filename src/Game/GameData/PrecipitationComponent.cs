/*
 * Holds a precipitation setting read from JSON: the kind of precipitation, a strength category and
 * a numeric strength. It only parses and resolves no references. Any unrecognised property is
 * skipped with its value until the component's EndObject.
 */
#region

using System;
using Newtonsoft.Json;

#endregion

namespace Game.GameData
{
    public class PrecipitationComponent : Onyx.GameDataComponent
    {
        private static PrecipitationComponent s_empty;

        /// <summary>
        /// Created on first access and then shared by every caller.
        /// </summary>
        public static PrecipitationComponent Empty
        {
            get
            {
                if(s_empty == null)
                {
                    s_empty = new PrecipitationComponent();
                    s_empty.InitEmptyComponent();
                }

                return s_empty;
            }
        }



        /// <summary>
        /// When absent from the JSON, each enum keeps its zero value and PrecipitationStrength
        /// stays 0.
        /// </summary>
        public PrecipitationType PrecipitationType { get; private set; }

        public WeatherStrengthType PrecipitationStrengthType { get; private set; }

        public float PrecipitationStrength { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if(propertyName.Equals("PrecipitationType"))
                    {
                        // Enum.Parse needs a member name of the enum. An unknown name throws
                        // ArgumentException, and a null value throws ArgumentNullException.
                        this.PrecipitationType = (PrecipitationType)
                        Enum.Parse(typeof(PrecipitationType), jsonReader.ReadAsString());
                    }
                    else if(propertyName.Equals("PrecipitationStrengthType"))
                    {
                        PrecipitationStrengthType = (WeatherStrengthType)
                        Enum.Parse(typeof(WeatherStrengthType), jsonReader.ReadAsString());
                    }
                    else if(propertyName.Equals("PrecipitationStrength"))
                    {
                        // Read as decimal and cast to float, so 0.75 becomes 0.75f. A JSON null
                        // makes Value throw.
                        PrecipitationStrength = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if(jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}

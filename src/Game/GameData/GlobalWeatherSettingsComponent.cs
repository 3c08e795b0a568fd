/*
 * Holds global weather presets as eight nested structures: three precipitation kinds, two air
 * conditions, clouds, wind and a colour-level transition. Parse reads one JSON object and hands
 * each known property to a freshly built structure through GameDataStructure.Parse.
 * UpdateReferences then forwards the provider to all eight structures in turn. The nested cloud
 * and wind classes repeat the same pattern one level down: an array of per-strength entries plus a
 * transition time, read by the same token loop. Parse must come before UpdateReferences so that
 * the arrays those loops walk are set.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Global weather presets: precipitation, air conditions, clouds and wind per strength, and the colour-level transition.
    /// </summary>
    public class GlobalWeatherSettingsComponent : GameDataComponent
    {
        /// <summary>
        /// Shared, lazily created instance returned by Empty.
        /// </summary>
        private static GlobalWeatherSettingsComponent s_empty;
        /// <summary>
        /// Fallback settings in which every structure property holds a newly constructed structure
        /// with no data parsed into it.
        /// </summary>
        public static GlobalWeatherSettingsComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GlobalWeatherSettingsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public GlobalWeatherSettingsComponent()
        {
        }

        public PrecipitationTypeSettingsStruct RainSettings { get; private set; }
        public PrecipitationTypeSettingsStruct SnowSettings { get; private set; }
        public PrecipitationTypeSettingsStruct HailSettings { get; private set; }
        public AirConditionTypeSettingsStruct FogSettings { get; private set; }
        public AirConditionTypeSettingsStruct DustSettings { get; private set; }
        public CloudSettingsStruct CloudSettings { get; private set; }
        public WindSettingsStruct WindSettings { get; private set; }
        /// <summary>
        /// Transition settings for the colour level; parsed like the other seven and defaulted to a
        /// new, unparsed structure.
        /// </summary>
        public WeatherStrengthTransitionSettingsStruct ColorLevelSettings { get; private set; }

        /// <summary>
        /// Cloud presets, one per weather strength, and how long a change between them takes.
        /// </summary>
        public class CloudSettingsStruct : GameDataStructure
        {
            public CloudSettingsStruct()
            {
            }

            /// <summary>
            /// Entries in the order the parsed array yields them. Parse replaces the zero-length
            /// array that InitEmptyComponent sets.
            /// </summary>
            public IndividualCloudSettingsStruct[] StrengthSettings { get; private set; }
            /// <summary>
            /// Read as decimal and narrowed to float. InitEmptyComponent does not reset it, so it
            /// stays 0 on a fresh instance when the data leaves it out.
            /// </summary>
            public float TransitionTime { get; private set; }

            /// <summary>
            /// Walks StrengthSettings, so Parse or InitEmptyComponent must have set the array
            /// first.
            /// </summary>
            public override void UpdateReferences(IGameDataProvider gameDataManager)
            {
                for (int i = 0; i < StrengthSettings.Length; ++i)
                {
                    StrengthSettings[i].UpdateReferences(gameDataManager);
                }
            }

            protected override void InitEmptyComponent()
            {
                StrengthSettings = new IndividualCloudSettingsStruct[0];
            }

            public override void Parse(JsonTextReader jsonReader)
            {
                // Values the data leaves out read as the empty record's.
                InitEmptyComponent();
                // Same loop shape as the outer Parse: it stops at the first EndObject it sees.
                // That EndObject is this structure's own only because each handled value is
                // consumed whole.
                while (jsonReader.Read())
                {
                    if (jsonReader.TokenType == JsonToken.PropertyName)
                    {
                        string propertyName = jsonReader.Value as string;
                        if (propertyName.Equals("StrengthSettings"))
                        {
                            StrengthSettings = GameDataObject.ParseArray<IndividualCloudSettingsStruct>(jsonReader);
                        }
                        else if (propertyName.Equals("TransitionTime"))
                        {
                            TransitionTime = (float)jsonReader.ReadAsDecimal().Value;
                        }
                        else
                        {
                            // Other property values go to DiscardNextBlock so the loop resumes at
                            // the next property name.
                            JsonUtilities.DiscardNextBlock(jsonReader);
                        }
                    }
                    else if (jsonReader.TokenType == JsonToken.EndObject)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Wind presets, one per weather strength, and how long a change between them takes.
        /// </summary>
        public class WindSettingsStruct : GameDataStructure
        {
            public WindSettingsStruct()
            {
            }

            /// <summary>
            /// Same layout as the cloud structure's array, holding wind entries instead.
            /// </summary>
            public IndividualWindSettingsStruct[] StrengthSettings { get; private set; }
            public float TransitionTime { get; private set; }

            public override void UpdateReferences(IGameDataProvider gameDataManager)
            {
                for (int i = 0; i < StrengthSettings.Length; ++i)
                {
                    StrengthSettings[i].UpdateReferences(gameDataManager);
                }
            }

            protected override void InitEmptyComponent()
            {
                StrengthSettings = new IndividualWindSettingsStruct[0];
            }

            /// <summary>
            /// Parses exactly like CloudSettingsStruct.Parse, with wind entries in the array.
            /// </summary>
            public override void Parse(JsonTextReader jsonReader)
            {
                // Values the data leaves out read as the empty record's.
                InitEmptyComponent();
                while (jsonReader.Read())
                {
                    if (jsonReader.TokenType == JsonToken.PropertyName)
                    {
                        string propertyName = jsonReader.Value as string;
                        if (propertyName.Equals("StrengthSettings"))
                        {
                            StrengthSettings = GameDataObject.ParseArray<IndividualWindSettingsStruct>(jsonReader);
                        }
                        else if (propertyName.Equals("TransitionTime"))
                        {
                            TransitionTime = (float)jsonReader.ReadAsDecimal().Value;
                        }
                        else
                        {
                            JsonUtilities.DiscardNextBlock(jsonReader);
                        }
                    }
                    else if (jsonReader.TokenType == JsonToken.EndObject)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Calls each structure in a fixed order with no null checks. This relies on
        /// InitEmptyComponent or Parse having set all eight properties.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            RainSettings.UpdateReferences(gameDataManager);
            SnowSettings.UpdateReferences(gameDataManager);
            HailSettings.UpdateReferences(gameDataManager);
            FogSettings.UpdateReferences(gameDataManager);
            DustSettings.UpdateReferences(gameDataManager);
            CloudSettings.UpdateReferences(gameDataManager);
            WindSettings.UpdateReferences(gameDataManager);
            ColorLevelSettings.UpdateReferences(gameDataManager);
        }

        /// <summary>
        /// Gives every property a new, unparsed structure, so UpdateReferences and readers never
        /// meet a null property. Each call makes new objects; the structures from before are
        /// dropped, not reused.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            RainSettings = new PrecipitationTypeSettingsStruct();
            SnowSettings = new PrecipitationTypeSettingsStruct();
            HailSettings = new PrecipitationTypeSettingsStruct();
            FogSettings = new AirConditionTypeSettingsStruct();
            DustSettings = new AirConditionTypeSettingsStruct();
            CloudSettings = new CloudSettingsStruct();
            WindSettings = new WindSettingsStruct();
            ColorLevelSettings = new WeatherStrengthTransitionSettingsStruct();
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("RainSettings"))
                    {
                        // A fresh structure is built before parsing into it, so no value from the
                        // previous object, parsed or default, carries over.
                        RainSettings = new PrecipitationTypeSettingsStruct();
                        GameDataStructure.Parse(jsonReader, RainSettings);
                    }
                    else if (propertyName.Equals("SnowSettings"))
                    {
                        SnowSettings = new PrecipitationTypeSettingsStruct();
                        GameDataStructure.Parse(jsonReader, SnowSettings);
                    }
                    else if (propertyName.Equals("HailSettings"))
                    {
                        HailSettings = new PrecipitationTypeSettingsStruct();
                        GameDataStructure.Parse(jsonReader, HailSettings);
                    }
                    else if (propertyName.Equals("FogSettings"))
                    {
                        FogSettings = new AirConditionTypeSettingsStruct();
                        GameDataStructure.Parse(jsonReader, FogSettings);
                    }
                    else if (propertyName.Equals("DustSettings"))
                    {
                        DustSettings = new AirConditionTypeSettingsStruct();
                        GameDataStructure.Parse(jsonReader, DustSettings);
                    }
                    else if (propertyName.Equals("CloudSettings"))
                    {
                        CloudSettings = new CloudSettingsStruct();
                        GameDataStructure.Parse(jsonReader, CloudSettings);
                    }
                    else if (propertyName.Equals("WindSettings"))
                    {
                        WindSettings = new WindSettingsStruct();
                        GameDataStructure.Parse(jsonReader, WindSettings);
                    }
                    else if (propertyName.Equals("ColorLevelSettings"))
                    {
                        ColorLevelSettings = new WeatherStrengthTransitionSettingsStruct();
                        GameDataStructure.Parse(jsonReader, ColorLevelSettings);
                    }
                    else
                    {
                        // Any property other than the eight known ones is discarded.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // This return fires on the first EndObject the loop sees. It relies on each
                    // nested parse call consuming its own EndObject, or the first nested end would
                    // stop this parse.
                    return;
                }
            }
        }
    }
}

/*
 * Holds one graphics quality preset: a sort position, a GUI string-table ID for its name, an MSAA
 * value and a set of on/off switches for rendering and ambient features. Parse fills it from a
 * JSON object one property at a time. The setters are private, so Parse and InitEmptyComponent are
 * the only writers after construction, and readers see only the getters.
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
    /// Parsed part of a GraphicsQuality record: the values its record and references read.
    /// </summary>
    public class GraphicsQualityComponent : GameDataComponent
    {
        private static GraphicsQualityComponent s_empty;
        public static GraphicsQualityComponent Empty
        {
            get
            {
                // Created once on first read and shared; InitEmptyComponent leaves DisplayName at
                // -1 and every other value at its default of 0 or false.
                if (s_empty == null)
                {
                    s_empty = new GraphicsQualityComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public GraphicsQualityComponent()
        {
        }

        public int SortOrder { get; private set; }
        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
        /// <summary>
        /// DisplayName is a string ID looked up in the Gui table at call time; the empty preset
        /// passes -1.
        /// </summary>
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        public int MSAA { get; private set; }
        public bool Glow { get; private set; }
        public bool AO { get; private set; }
        public bool HQShadows { get; private set; }
        public bool Buoyancy { get; private set; }
        public bool Wildlife { get; private set; }
        public bool WeatherEffects { get; private set; }
        public bool Lighting { get; private set; }
        public bool HairTransparency { get; private set; }
        public bool FXAA { get; private set; }
        public bool FootstepEffects { get; private set; }
        public bool Vegetation { get; private set; }

        protected override void InitEmptyComponent()
        {
            // Only DisplayName is reset; the remaining properties keep whatever values they
            // already hold, which on a new instance are 0 and false.
            DisplayName = -1;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            // Reads token by token; the branches below act only on property names and on a closing
            // token, and any other token, such as the opening StartObject, is passed over by the
            // next Read.
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("SortOrder"))
                    {
                        // ReadAsInt32 returns int?, so a JSON null makes .Value throw
                        // InvalidOperationException rather than leave the default.
                        SortOrder = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("DisplayName"))
                    {
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MSAA"))
                    {
                        MSAA = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Glow"))
                    {
                        // Booleans arrive through ReadAsString and bool.Parse, which accepts true
                        // or false in any letter case, so "True" and "false" both work; other text
                        // throws FormatException and null throws ArgumentNullException.
                        Glow = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AO"))
                    {
                        AO = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("HQShadows"))
                    {
                        HQShadows = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Buoyancy"))
                    {
                        Buoyancy = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Wildlife"))
                    {
                        Wildlife = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("WeatherEffects"))
                    {
                        WeatherEffects = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Lighting"))
                    {
                        Lighting = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("HairTransparency"))
                    {
                        HairTransparency = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("FXAA"))
                    {
                        FXAA = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("FootstepEffects"))
                    {
                        FootstepEffects = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Vegetation"))
                    {
                        Vegetation = bool.Parse(jsonReader.ReadAsString());
                    }
                    else
                    {
                        // Properties not named above are handed to DiscardNextBlock, so unknown
                        // keys leave every property unchanged.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returns at the first EndObject the loop meets, leaving the reader on that
                    // token for the caller.
                    return;
                }
            }
        }
    }
}

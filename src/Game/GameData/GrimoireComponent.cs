using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Marks an item as a grimoire (tutorials and equipment look for it).
    /// </summary>
    public class GrimoireComponent : GameDataComponent
    {
        private static GrimoireComponent s_empty;
        public static GrimoireComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GrimoireComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public GrimoireComponent()
        {
        }



        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    JsonUtilities.DiscardNextBlock(jsonReader);
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}

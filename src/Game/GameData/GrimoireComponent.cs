/*
 * Holds one switch, NPCsAutomaticallyFill, which Parse reads from a JSON object; other properties
 * are skipped, and the method returns at the first EndObject.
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
    /// Grimoire data of an item: whether an NPC who learns a spell has it written into the grimoire.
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
                    // Lazily created once and returned on every later read; its switch stays at
                    // the default false.
                    s_empty = new GrimoireComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public GrimoireComponent()
        {
        }

        public bool NPCsAutomaticallyFill { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("NPCsAutomaticallyFill"))
                    {
                        // Parsed from text with bool.Parse, so any letter case of true or false
                        // works and other text throws FormatException; if the property is missing,
                        // the value stays false on a new instance.
                        NPCsAutomaticallyFill = bool.Parse(jsonReader.ReadAsString());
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
}

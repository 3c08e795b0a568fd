/*
 * Pairs two character classes with a title string ID. Parse fills the three values from a JSON
 * object, skips other properties and returns at the first EndObject.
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
    /// The title (a string ID) of one two-class combination, in either order.
    /// </summary>
    public class HybridClassTitleData : GameDataStructure
    {
        public HybridClassTitleData()
        {
        }

        /// <summary>
        /// A Class1 or Class2 missing from the data stays at the enum's zero value.
        /// </summary>
        public CharacterClass Class1 { get; private set; }
        public CharacterClass Class2 { get; private set; }
        public int Title { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("Class1"))
                    {
                        // Enum.Parse needs the exact member name, case included, or a number; any
                        // other text throws ArgumentException, and null throws
                        // ArgumentNullException.
                        Class1 = (CharacterClass)Enum.Parse(typeof(CharacterClass), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Class2"))
                    {
                        Class2 = (CharacterClass)Enum.Parse(typeof(CharacterClass), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Title"))
                    {
                        // Title is an ID, not text; a JSON null makes .Value throw
                        // InvalidOperationException.
                        Title = jsonReader.ReadAsInt32().Value;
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

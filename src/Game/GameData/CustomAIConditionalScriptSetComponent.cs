/*
 * Holds one custom AI condition record: a display string id from the CustomAI string table, a
 * CustomAIConditionalScriptType value and a ConditionalExpression of scripts. Parse reads these
 * from a JSON object after InitEmptyComponent, so an absent DisplayName stays -1 and absent
 * scripts stay an empty expression.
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
    /// Values of a CustomAIConditionalScriptSet record.
    /// </summary>
    public class CustomAIConditionalScriptSetComponent : GameDataComponent
    {
        private static CustomAIConditionalScriptSetComponent s_empty;
        /// <summary>
        /// Shared instance built once with InitEmptyComponent: DisplayName is -1 and
        /// ConditionalScripts is an empty ConditionalExpression.
        /// </summary>
        public static CustomAIConditionalScriptSetComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CustomAIConditionalScriptSetComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CustomAIConditionalScriptSetComponent()
        {
        }

        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.CustomAI; } }
        /// <summary>
        /// Looks DisplayName up in the CustomAI string table; only the ungendered lookup exists
        /// here.
        /// </summary>
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public CustomAIConditionalScriptType AIConditionalType { get; private set; }
        public ConditionalExpression ConditionalScripts { get; private set; }

        protected override void InitEmptyComponent()
        {
            DisplayName = -1;
            // A new expression rather than null, so a record without scripts still gives a
            // non-null ConditionalScripts.
            ConditionalScripts = new ConditionalExpression();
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
                    if (propertyName.Equals("DisplayName"))
                    {
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("AIConditionalType"))
                    {
                        // The string must match a CustomAIConditionalScriptType member name
                        // exactly, or Enum.Parse throws ArgumentException.
                        AIConditionalType = (CustomAIConditionalScriptType)Enum.Parse(typeof(CustomAIConditionalScriptType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ConditionalScripts"))
                    {
                        ConditionalScripts = GameDataObject.ParseConditional(jsonReader);
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // The first EndObject reached at this level ends the record.
                    return;
                }
            }
        }
    }
}

/*
 * Keeps a challenge's name and description as string-table ids, together with an icon, bonus
 * points and a hidden flag. Parse resets the ids to -1 through InitEmptyComponent and then fills
 * in whatever the JSON holds. The Get methods turn the ids into text through StringTableManager
 * with the Gui table, looking them up on every call.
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
    /// Names and icon of a challenge (achievements build on it).
    /// </summary>
    public class ChallengeComponent : GameDataComponent
    {
        private static ChallengeComponent s_empty;
        /// <summary>
        /// Shared fallback for challenge records without this component, created once on first
        /// access with both ids set to -1.
        /// </summary>
        public static ChallengeComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new ChallengeComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public ChallengeComponent()
        {
        }

        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
        /// <summary>
        /// The id is looked up on each call, so the text follows whatever StringTableManager
        /// currently holds for the Gui table.
        /// </summary>
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public int Description { get; private set; }
        public StringTableType DescriptionStringTable { get { return StringTableType.Gui; } }
        public string GetDescription() { return StringTableManager.GetText(DescriptionStringTable, Description); }
        public string Icon { get; private set; }
        public int NewGameBonusPoints { get; private set; }
        /// <summary>
        /// A hidden challenge is not listed until it is unlocked.
        /// </summary>
        public bool Hidden { get; private set; }

        /// <summary>
        /// Only the two text ids get -1 here; Icon, NewGameBonusPoints and Hidden are not reset, so
        /// on a fresh instance they stay null, 0 and false.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            DisplayName = -1;
            Description = -1;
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
                        // Ids are read as JSON integers; a JSON null makes .Value throw
                        // InvalidOperationException.
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Description"))
                    {
                        Description = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Icon"))
                    {
                        Icon = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("NewGameBonusPoints"))
                    {
                        NewGameBonusPoints = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Hidden"))
                    {
                        // Read with ReadAsBoolean rather than bool.Parse of a string as other
                        // records here do; a JSON null makes .Value throw.
                        Hidden = jsonReader.ReadAsBoolean().Value;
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

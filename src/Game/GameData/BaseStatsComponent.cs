/*
 * Holds one record's base stats: a player-class flag, four base defenses, melee and ranged
 * accuracy bonuses, and maximum health with a per-level amount. Parse fills these from the
 * record's JSON object one property at a time. BaseStatsGameData then reads them through its
 * forwarding properties once its component link is assigned. The setters are private, so nothing
 * outside this class changes a value after parsing.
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
    /// Parsed part of a BaseStats record: the values its record and references read.
    /// </summary>
    public class BaseStatsComponent : GameDataComponent
    {
        private static BaseStatsComponent s_empty;
        /// <summary>
        /// Built on the first read and returned every time after that, so all records without this
        /// component share one instance.
        /// </summary>
        public static BaseStatsComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new BaseStatsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public BaseStatsComponent()
        {
        }

        public bool IsPlayerClass { get; private set; }
        public int BaseDeflection { get; private set; }
        public int BaseFortitude { get; private set; }
        public int BaseReflexes { get; private set; }
        public int BaseWill { get; private set; }
        public int MeleeAccuracyBonus { get; private set; }
        public int RangedAccuracyBonus { get; private set; }
        public int MaxHealth { get; private set; }
        public int HealthPerLevel { get; private set; }

        /// <summary>
        /// This parse does not clear values first. A property missing from the data keeps what the
        /// instance already held, which is 0 or false on a new instance.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    // String.Equals is an exact, case-sensitive comparison, so a name spelled any
                    // other way falls to the last branch.
                    if (propertyName.Equals("IsPlayerClass"))
                    {
                        // bool.Parse accepts true or false in any letter case and throws on any
                        // other text or on a null string.
                        IsPlayerClass = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("BaseDeflection"))
                    {
                        // ReadAsInt32 returns a nullable int, so a JSON null here makes .Value
                        // throw.
                        BaseDeflection = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("BaseFortitude"))
                    {
                        BaseFortitude = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("BaseReflexes"))
                    {
                        BaseReflexes = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("BaseWill"))
                    {
                        BaseWill = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MeleeAccuracyBonus"))
                    {
                        MeleeAccuracyBonus = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("RangedAccuracyBonus"))
                    {
                        RangedAccuracyBonus = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MaxHealth"))
                    {
                        MaxHealth = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("HealthPerLevel"))
                    {
                        HealthPerLevel = jsonReader.ReadAsInt32().Value;
                    }
                    else
                    {
                        // Names this component does not use are handed to
                        // JsonUtilities.DiscardNextBlock instead of being stored.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // The first EndObject met in this loop ends the record, and the loop also
                    // stops if the reader runs out of tokens first.
                    return;
                }
            }
        }
    }
}

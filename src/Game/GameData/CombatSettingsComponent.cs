/*
 * Holds global combat tuning values parsed from one JSON object and answers one query on them: how
 * much a hit's damage is scaled by the ratio of its penetration to the target's armor. Parse fills
 * the scalar settings and the penetration step array. GetPenetrationMultiplier picks a step
 * through GetPenetrationIndex and returns that step's multiplier, guarding the case of no steps.
 * Each step is a nested PenetrationRatio parsed from its own JSON object.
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
    /// Global combat rules: roll thresholds, hit multipliers, penetration steps, recovery and per-level bonuses.
    /// </summary>
    public class CombatSettingsComponent : GameDataComponent
    {
        /// <summary>
        /// Built once on first read and then shared; its InitEmptyComponent sets only the step
        /// array, so on Empty every setting reads 0, 0f or null and GetPenetrationMultiplier
        /// returns 1.
        /// </summary>
        private static CombatSettingsComponent s_empty;
        public static CombatSettingsComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CombatSettingsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CombatSettingsComponent()
        {
        }

        /// <summary>
        /// Each scalar setting is written only by Parse through its private setter, so after
        /// loading it is read-only to other code.
        /// </summary>
        public int MaxSpellLevel { get; private set; }
        public int MinimumRollToHit { get; private set; }
        public int MinimumRollToGraze { get; private set; }
        public int MinimumRollToCrit { get; private set; }
        public int StoryTimeMinimumRollToCrit { get; private set; }
        public float GrazeDamageMult { get; private set; }
        public float CritDamageMult { get; private set; }
        public float CritPenetrationMult { get; private set; }
        public float NoPenetrationNotification { get; private set; }
        public float StatusEffectDefaultPenetration { get; private set; }
        public int DisengagementAccuracyBonus { get; private set; }
        public float DisengagementDamageBonus { get; private set; }
        public int DefensePerLevel { get; private set; }
        public int AccuracyPerLevel { get; private set; }
        public int SingleWeaponAccuracyBonus { get; private set; }
        public int EmpowerLevelBonus { get; private set; }
        public string EmpowerSelfVfx { get; private set; }
        public float GlobalRecoveryMultiplier { get; private set; }
        public float DualWeaponRecoveryMultiplier { get; private set; }
        public float MovingRecoverySpeedMultiplier { get; private set; }
        public float InterruptRecoveryTime { get; private set; }
        public float SwitchWeaponRecoveryTime { get; private set; }
        public float GrimoireCooldownTime { get; private set; }
        public float PostCombatRefreshTime { get; private set; }

        /// <summary>
        /// Penetration-to-armor ratio steps, in ascending Ratio order. The step a hit falls in picks
        /// its damage multiplier: the first step is "no penetration", the last "over-penetration".
        /// </summary>
        public PenetrationRatio[] PenetrationRatioMultipliers { get; private set; }

        /// <summary>
        /// Index of the highest step whose Ratio the penetration/armor ratio reaches; 0 when it
        /// reaches none. With no armor the ratio is unbounded, so the last step applies.
        /// </summary>
        public int GetPenetrationIndex(float penetration, float armor)
        {
            // Armor of zero or below, or NaN, counts as no armor: the ratio becomes
            // float.MaxValue, which reaches every finite step Ratio, so the last step is chosen.
            float ratio = armor > 0f ? penetration / armor : float.MaxValue;
            int index = 0;
            // The loop keeps the last index whose Ratio is reached, not the largest Ratio, so a
            // correct pick depends on ascending order. With steps at 0, 0.5, 1 and 2, penetration
            // 6 against armor 8 gives 0.75, which reaches 0 and 0.5 but not 1, so index 1 is
            // returned. A NaN ratio reaches no step and keeps index 0.
            for (int i = 0; i < PenetrationRatioMultipliers.Length; ++i)
            {
                if (ratio >= PenetrationRatioMultipliers[i].Ratio)
                {
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// Damage multiplier of the step GetPenetrationIndex picks; 1 when there are no steps.
        /// </summary>
        public float GetPenetrationMultiplier(float penetration, float armor)
        {
            // GetPenetrationIndex returns 0 even when there are no steps, and indexing an empty
            // array would throw, so that case is answered first; with one step, every hit gets
            // that step's multiplier.
            if (PenetrationRatioMultipliers.Length == 0)
            {
                return 1f;
            }
            return PenetrationRatioMultipliers[GetPenetrationIndex(penetration, armor)].Multiplier;
        }

        /// <summary>
        /// One step: from Ratio (penetration / armor) upward, damage is scaled by Multiplier.
        /// </summary>
        public class PenetrationRatio : GameDataStructure
        {
            /// <summary>
            /// Nothing checks that Ratio is non-negative or that steps are distinct; when two steps
            /// share a Ratio, GetPenetrationIndex picks the later one.
            /// </summary>
            public float Ratio { get; private set; }
            public float Multiplier { get; private set; }

            /// <summary>
            /// A step object that omits Multiplier leaves it at 0 on a new instance, so damage in
            /// that step's range is scaled to 0.
            /// </summary>
            public override void Parse(JsonTextReader jsonReader)
            {
                while (jsonReader.Read())
                {
                    if (jsonReader.TokenType == JsonToken.PropertyName)
                    {
                        string propertyName = jsonReader.Value as string;
                        if (propertyName.Equals("Ratio"))
                        {
                            // The value is read as a decimal and cast to float, which rounds it to
                            // the nearest float; a JSON null makes .Value throw.
                            Ratio = (float)jsonReader.ReadAsDecimal().Value;
                        }
                        else if (propertyName.Equals("Multiplier"))
                        {
                            Multiplier = (float)jsonReader.ReadAsDecimal().Value;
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
        /// The zero-length array keeps GetPenetrationIndex's loop and GetPenetrationMultiplier's
        /// Length check valid without any null test.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            PenetrationRatioMultipliers = new PenetrationRatio[0];
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Only the step array is reset before reading; every other setting the data omits
            // keeps its previous value, which on a new instance is 0, 0f or null.
            PenetrationRatioMultipliers = new PenetrationRatio[0];
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("PenetrationRatioMultipliers"))
                    {
                        // A present array replaces the reset one whole; the data must list steps
                        // by ascending Ratio, because GetPenetrationIndex relies on array order.
                        PenetrationRatioMultipliers = GameDataObject.ParseArray<PenetrationRatio>(jsonReader);
                    }
                    else if (propertyName.Equals("MaxSpellLevel"))
                    {
                        // ReadAsInt32 throws on a value it cannot convert, and .Value throws on a
                        // JSON null; either one aborts the whole Parse.
                        MaxSpellLevel = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MinimumRollToHit"))
                    {
                        MinimumRollToHit = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MinimumRollToGraze"))
                    {
                        MinimumRollToGraze = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MinimumRollToCrit"))
                    {
                        MinimumRollToCrit = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("StoryTimeMinimumRollToCrit"))
                    {
                        StoryTimeMinimumRollToCrit = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("GrazeDamageMult"))
                    {
                        GrazeDamageMult = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("CritDamageMult"))
                    {
                        CritDamageMult = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("CritPenetrationMult"))
                    {
                        CritPenetrationMult = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("NoPenetrationNotification"))
                    {
                        NoPenetrationNotification = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("StatusEffectDefaultPenetration"))
                    {
                        StatusEffectDefaultPenetration = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("DisengagementAccuracyBonus"))
                    {
                        DisengagementAccuracyBonus = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("DisengagementDamageBonus"))
                    {
                        DisengagementDamageBonus = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("DefensePerLevel"))
                    {
                        DefensePerLevel = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("AccuracyPerLevel"))
                    {
                        AccuracyPerLevel = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("SingleWeaponAccuracyBonus"))
                    {
                        SingleWeaponAccuracyBonus = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("EmpowerLevelBonus"))
                    {
                        EmpowerLevelBonus = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("EmpowerSelfVfx"))
                    {
                        // ReadAsString returns null for a JSON null, so EmpowerSelfVfx can end up
                        // null without an error, unlike the numeric settings.
                        EmpowerSelfVfx = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("GlobalRecoveryMultiplier"))
                    {
                        GlobalRecoveryMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("DualWeaponRecoveryMultiplier"))
                    {
                        DualWeaponRecoveryMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("MovingRecoverySpeedMultiplier"))
                    {
                        MovingRecoverySpeedMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("InterruptRecoveryTime"))
                    {
                        InterruptRecoveryTime = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("SwitchWeaponRecoveryTime"))
                    {
                        SwitchWeaponRecoveryTime = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("GrimoireCooldownTime"))
                    {
                        GrimoireCooldownTime = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("PostCombatRefreshTime"))
                    {
                        PostCombatRefreshTime = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else
                    {
                        // Unknown properties are skipped, so extra fields in the data do not stop
                        // parsing.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Ends Parse at this settings object's closing brace.
                    return;
                }
            }
        }
    }
}

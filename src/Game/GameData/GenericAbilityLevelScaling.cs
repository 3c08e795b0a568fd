using UnityEngine;
using System;
using Newtonsoft.Json;
using Onyx;
using Game.GameData;

namespace Game.GameData
{
    /// <summary>
    /// This data structure provides scaling for any of the common ability actions. This means damage, duration, projectile counts, etc. This provide
    ///    the fall back values for these properties when the actual action itself doesn't specify them. So for instance, if you leave damage scaling empty
    ///    on your level scaling, it would use the generic damage adjustments for every point of ability level you raise your ability. This allows users to specify
    ///    custom adjustments on a per-ability basis (for instance, a healing ability might have a different level scaling than non-healing types).
    /// </summary>
    public class GenericAbilityLevelScaling : GameDataStructure, ILevelScalingData
    {
        public GenericAbilityLevelScaling() { }

        /// <summary>
        /// The base ability level of this generic level scaling (used for fall-back levels, such as generic ability level scaling from character components).
        ///     This is compared against the base ability (which is the level of the ability needs to be before you can raise it) - all fractional levels which contain this
        ///     level will have their scaling applied.
        ///     So for example, say your base ability level is -1 (recall that say your base ability Freeze IV will actually use the values of Freeze II (the value for level IV
        ///     is not level 3, it's the level to be after spending two ability points), so this scaling will be applied to FreezeII and Freeze IV. 
        ///     Similarly, if the bas level is -2, it will only be applied to Freeze IV (the third level through the fourth level).
        /// </summary>
        public int BaseLevel { get; private set; }

        /// <summary>
        /// How much the scaling is adjusted per level we're past our base level - an increment of -2 would change the scaling level by 2 levels,
        /// (so for instance, when the rest of this says we're 1 level past the base, this will actually subtrqact 2 levels from the scaling. Say the base level
        /// to apply scaling is 0 - you'd use -2 for this increment to actually get 2 levels from the base of 0).
        /// </summary>
        public int LevelIncrement { get; private set; }

        /// <summary>
        /// The maximum level we will scale the provided adjustments to.
        /// </summary>
        public int MaxLevel { get; private set; }

        /// <summary>
        /// How much damage is scaled per level up for this section.
        /// </summary>
        public float DamageAdjustment { get; private set; }

        /// <summary>
        /// How much the duration is scaled per level up for this section.
        /// </summary>
        public float DurationAdjustment { get; private set; }

        /// <summary>
        /// How many bounces the abilities bounce is adjusted per level up for this section
        /// </summary>
        public float BounceCountAdjustment { get; private set; }

        /// <summary>
        /// How many projectiles the attack is adjusted per level up for this section. So for example, you could say that
        /// every level makes the attack shoot one more projectile.
        /// </summary>
        public float ProjectileCountAdjustment { get; private set; }

        /// <summary>
        /// Accuracy and penetration are flat per-level additions, applied through AdjustValue
        /// rather than the percent path.
        /// </summary>
        public int AccuracyAdjustment { get; private set; }
        public float PenetrationAdjustment { get; private set; }

        /// <summary>
        /// Omitted properties keep their default of 0. That includes DamageAdjustment and
        /// DurationAdjustment, whose neutral value according to IsEmpty is 1.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string prop = jsonReader.Value as string;

                    if (prop.Equals("BaseLevel"))
                        BaseLevel = jsonReader.ReadAsInt32().Value;
                    else if (prop.Equals("LevelIncrement"))
                        LevelIncrement = jsonReader.ReadAsInt32().Value;
                    else if (prop.Equals("MaxLevel"))
                        MaxLevel = jsonReader.ReadAsInt32().Value;
                    else if (prop.Equals("DamageAdjustment"))
                        DamageAdjustment = (float)jsonReader.ReadAsDecimal().Value;
                    else if (prop.Equals("DurationAdjustment"))
                        DurationAdjustment = (float)jsonReader.ReadAsDecimal().Value;
                    else if (prop.Equals("BounceCountAdjustment"))
                        BounceCountAdjustment = (float)jsonReader.ReadAsDecimal().Value;
                    else if (prop.Equals("ProjectileCountAdjustment"))
                        ProjectileCountAdjustment = (float)jsonReader.ReadAsDecimal().Value;
                    else if (prop.Equals("AccuracyAdjustment"))
                        AccuracyAdjustment = jsonReader.ReadAsInt32().Value;
                    else if (prop.Equals("PenetrationAdjustment"))
                        PenetrationAdjustment = (float)jsonReader.ReadAsDecimal().Value;
                    else
                        JsonUtilities.DiscardNextBlock(jsonReader);
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Neutral means the multiplicative adjustments equal 1 and the additive ones equal 0.
        /// BaseLevel, LevelIncrement and MaxLevel do not affect the result.
        /// </summary>
        public bool IsEmpty { get { return
                    DamageAdjustment == 1 &&
                    DurationAdjustment == 1 &&
                    BounceCountAdjustment == 0 &&
                    ProjectileCountAdjustment == 0 &&
                    AccuracyAdjustment == 0 &&
                    PenetrationAdjustment == 0; } }

        /// <summary>
        /// Damage and duration go through AdjustPercentValue, while counts, accuracy and
        /// penetration go through AdjustValue. abilityData must not be null, because AbilityClass
        /// is read from it.
        /// </summary>
        public AdjustedValue AdjustDamage(AdjustedValue baseValue, int currentLevel, GenericAbilityGameData abilityData, StatBreakdown breakdown = null)
        {
            return LevelScaling.AdjustPercentValue(this, baseValue, DamageAdjustment, currentLevel, abilityData.AbilityClass, breakdown);
        }

        public AdjustedValue AdjustDuration(AdjustedValue baseValue, int currentLevel, GenericAbilityGameData abilityData, StatBreakdown breakdown = null)
        {
            return LevelScaling.AdjustPercentValue(this, baseValue, DurationAdjustment, currentLevel, abilityData.AbilityClass, breakdown);
        }

        public AdjustedValue AdjustBounceCount(AdjustedValue baseValue, int currentLevel, GenericAbilityGameData abilityData, StatBreakdown breakdown = null)
        {
            return LevelScaling.AdjustValue(this, baseValue, BounceCountAdjustment, currentLevel, abilityData.AbilityClass, breakdown);
        }

        public AdjustedValue AdjustProjectileCount(AdjustedValue baseValue, int currentLevel, GenericAbilityGameData abilityData, StatBreakdown breakdown = null)
        {
            return LevelScaling.AdjustValue(this, baseValue, ProjectileCountAdjustment, currentLevel, abilityData.AbilityClass, breakdown);
        }

        public AdjustedValue AdjustAccuracy(AdjustedValue baseValue, int currentLevel, GenericAbilityGameData abilityData, StatBreakdown breakdown = null)
        {
            return LevelScaling.AdjustValue(this, baseValue, AccuracyAdjustment, currentLevel, abilityData.AbilityClass, breakdown);
        }
        
        public AdjustedValue AdjustPenetration(AdjustedValue baseValue, int currentLevel, GenericAbilityGameData abilityData, StatBreakdown breakdown = null)
        {
            return LevelScaling.AdjustValue(this, baseValue, PenetrationAdjustment, currentLevel, abilityData.AbilityClass, breakdown);
        }
    }
}

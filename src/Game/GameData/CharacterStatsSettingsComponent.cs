/*
 * Holds global character tuning values read from one JSON object: level caps, speeds, health
 * recharge, attribute multipliers, inventory and quickbar sizes, and per-race model scale. Parse
 * walks the reader token by token and matches each property name against a fixed list using an
 * ordinal, case-sensitive comparison. It then reads the following value into the matching
 * property. RaceScaleData does the same for each element of GlobalRaceScale. Fields absent from
 * the JSON keep their default of 0, or null for GlobalRaceScale, and if a name repeats, the last
 * value wins.
 */
using UnityEngine;
using System;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
    public class CharacterStatsSettingsComponent : GameDataComponent
	{
		private static CharacterStatsSettingsComponent s_empty;
		/// <summary>
		/// Built and initialised on first access, then reused, so every read returns that same
		/// instance.
		/// </summary>
		public static CharacterStatsSettingsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterStatsSettingsComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

        /// <summary>
        /// Every value below has a private setter and is filled only by Parse, except
        /// GlobalRaceScale, whose setter is public.
        /// </summary>
        public int BasePlayerLevelCap { get; private set; }
        public int MaxCharacterLevel { get; private set; }
        public int AttributeAverage { get; private set; }
        /// <summary>
        /// This and the other float settings are read as decimal and then cast to float. So a value
        /// like 0.1 is stored as the nearest float, not exactly.
        /// </summary>
        public float MaxPerceptionDistance { get; private set; }
        public float MaxStealthRadius { get; private set; }
        public float DefaultWalkSpeed { get; private set; }
        public float DefaultRunSpeed { get; private set; }
        public float DefaultAnimalCompanionWalkSpeed { get; private set; }
        public float DefaultAnimalCompanionRunSpeed { get; private set; }
        public float CombatHealthRechargeRate { get; private set; }
        public float NormalHealthRechargeRate { get; private set; }
        public float HealthRechargeDelay { get; private set; }
        public float ModalRecoveryTime { get; private set; }
        public float HitMultiplier { get; private set; }
        /// <summary>
        /// Holds one entry per race, each with separate male and female scale factors; see
        /// RaceScaleData.
        /// </summary>
        public RaceScaleData[] GlobalRaceScale { get; set; }
        public int DefaultEnemiesToFlank { get; private set; }
        public float AttributeHealthMultiplier { get; private set; }
        public int AttributeDefenseAdjustment { get; private set; }
        public int AttributeDeflectionAdjustment { get; private set; }
        public int AttributeAccuracyAdjustment { get; private set; }
        public float AttributeDamageMultiplier { get; private set; }
        public float AttributeAttackSpeedMultiplier { get; private set; }
        public float AttributeDurationMultiplier { get; private set; }
        public float AttributeIncomingHostileEffectDuationMultiplier { get; private set; }
        public float AttributeAreaMultiplier { get; private set; }
        public float IngestibleDurationMultiplier { get; private set; }
        public int MaxAttributeScore { get; private set; }
        public int PersonalInventorySize { get; private set; }
        public int BaseQuickbarSize { get; private set; }
        public int BaseWeaponSets { get; private set; }
        /// <summary>
        /// Each recognised branch must consume its whole value, nested arrays included. That way
        /// the EndObject test below only fires for this object's own closing brace. If the stream
        /// ends first, Read returns false and the method simply returns.
        /// </summary>
        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // The name comes from the PropertyName token. The ReadAs* call in each branch
                    // then advances onto the value token.
                    string propertyName = jsonReader.Value as string;

                        // Unknown properties are skipped together with their values. A null
                        // numeric value makes .Value throw.
                        if (propertyName.Equals("BasePlayerLevelCap")){BasePlayerLevelCap = jsonReader.ReadAsInt32().Value;}
                        else if (propertyName.Equals("MaxCharacterLevel")){MaxCharacterLevel = jsonReader.ReadAsInt32().Value;}
                        else if (propertyName.Equals("AttributeAverage")){AttributeAverage = jsonReader.ReadAsInt32().Value;}
                        else if (propertyName.Equals("MaxPerceptionDistance")){MaxPerceptionDistance = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("MaxStealthRadius")){MaxStealthRadius = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("DefaultWalkSpeed")){DefaultWalkSpeed = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("DefaultRunSpeed")){DefaultRunSpeed = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("DefaultAnimalCompanionWalkSpeed")){DefaultAnimalCompanionWalkSpeed = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("DefaultAnimalCompanionRunSpeed")){DefaultAnimalCompanionRunSpeed = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("CombatHealthRechargeRate")){CombatHealthRechargeRate = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("NormalHealthRechargeRate")){NormalHealthRechargeRate = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("HealthRechargeDelay")){HealthRechargeDelay = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("ModalRecoveryTime")){ModalRecoveryTime = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("HitMultiplier")){HitMultiplier = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("GlobalRaceScale")){GlobalRaceScale = GameDataObject.ParseArray<RaceScaleData>(jsonReader);}
                        else if (propertyName.Equals("DefaultEnemiesToFlank")){DefaultEnemiesToFlank = jsonReader.ReadAsInt32().Value;}
                        else if (propertyName.Equals("AttributeHealthMultiplier")){AttributeHealthMultiplier = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("AttributeDefenseAdjustment")){AttributeDefenseAdjustment = jsonReader.ReadAsInt32().Value;}
                        else if (propertyName.Equals("AttributeDeflectionAdjustment")){AttributeDeflectionAdjustment = jsonReader.ReadAsInt32().Value;}
                        else if (propertyName.Equals("AttributeAccuracyAdjustment")){AttributeAccuracyAdjustment = jsonReader.ReadAsInt32().Value;}
                        else if (propertyName.Equals("AttributeDamageMultiplier")){AttributeDamageMultiplier = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("AttributeAttackSpeedMultiplier")){AttributeAttackSpeedMultiplier = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("AttributeDurationMultiplier")){AttributeDurationMultiplier = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("AttributeIncomingHostileEffectDuationMultiplier")){AttributeIncomingHostileEffectDuationMultiplier = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("AttributeAreaMultiplier")){AttributeAreaMultiplier = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("IngestibleDurationMultiplier")){IngestibleDurationMultiplier = (float)jsonReader.ReadAsDecimal().Value;}
                        else if (propertyName.Equals("MaxAttributeScore")){MaxAttributeScore = jsonReader.ReadAsInt32().Value;}
                        else if (propertyName.Equals("PersonalInventorySize")){PersonalInventorySize = jsonReader.ReadAsInt32().Value;}
                        else if (propertyName.Equals("BaseQuickbarSize")){BaseQuickbarSize = jsonReader.ReadAsInt32().Value;}
                        else if (propertyName.Equals("BaseWeaponSets")){BaseWeaponSets = jsonReader.ReadAsInt32().Value;}
                        else {JsonUtilities.DiscardNextBlock(jsonReader);}
                    }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    // Reached only at the closing brace of this object, which leaves the reader on
                    // that token for the caller.
                    return;
                }
            }
        }
    }

    /// <summary>
    /// One element of GlobalRaceScale, produced by GameDataObject.ParseArray from an array entry
    /// with Race, MaleScale and FemaleScale properties.
    /// </summary>
    public class RaceScaleData : GameDataStructure
    {
        public RaceScaleData()
        { }

        /// <summary>
        /// The scale factors are per gender for the given Race. An object that omits a factor
        /// leaves it at 0.
        /// </summary>
        public Race Race { get; private set; }
        public float MaleScale { get; private set; }
        public float FemaleScale { get; private set; }

        #region GameDataProvider Overrides

        /// <summary>
        /// Uses the same token loop as the component above. Unrecognised keys and their values are
        /// discarded, and the first EndObject at this level ends the element.
        /// </summary>
        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;

                    // Enum.Parse is case-sensitive here and throws for a name that is not in Race
                    // or for a null string. The decimal values are narrowed to float.
                    if (propertyName.Equals("Race")) { Race = (Race)Enum.Parse(typeof(Race), jsonReader.ReadAsString()); }
                    else if (propertyName.Equals("MaleScale")) { MaleScale = (float)jsonReader.ReadAsDecimal().Value; }
                    else if (propertyName.Equals("FemaleScale")) { FemaleScale = (float)jsonReader.ReadAsDecimal().Value; }
                    else { JsonUtilities.DiscardNextBlock(jsonReader); }
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    return;
                }
            }
        }

        #endregion
    }
}

/*
 * Wraps a status effect's data. During AssignComponentLinks a StatusEffectComponent is taken from
 * the attached components, and nearly every property reads through to it. Derived flags (damage,
 * healing, over-time, movement, wildcard) come from the effect's type and base value. Application
 * checks test, in order, immunity, stacking behavior against the target's StatusEffectManager,
 * stronger afflictions and prerequisites. Numbers are built in stages: GetBaseValue scales the
 * configured value, CalculateValue applies the origin owner's damage or healing modifiers, and
 * CalculateDuration builds a duration from scaling, difficulty and target- and origin-side
 * modifiers.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using Onyx;

namespace Game.GameData
{
    public class StatusEffectGameData : GameDataObject, IStatusEffectDisplayCommon, IKeywordSource
    {
        public const string DataTypeID = "48ec8dff-635c-4f9b-9fbc-7bd373ff7e2c";
        public const string BundleName = "statuseffects";
        
        /// <summary>
        /// Set only by AssignComponentLinks, and the forwarding getters below read it directly, so
        /// they need that call to have run first.
        /// </summary>
        public StatusEffectComponent StatusEffectComponent { get; private set; }

		//IStatusEffectParameters business
		public StatusEffectType StatusEffectType { get { return StatusEffectComponent.StatusEffectType; } }
        /// <summary>
        /// This getter and the others down to BedRestDaysMaximum read StatusEffectComponent on
        /// every access, with no caching, so a component swapped in later is seen at once.
        /// </summary>
        public int OverrideDescriptionString { get { return StatusEffectComponent.OverrideDescriptionString; } }
        public string GetOverrideDescriptionString()
        {
            return StatusEffectComponent.GetOverrideDescriptionString();
        }
        public string GetOverrideDescriptionString(Gender gender)
        {
            return StatusEffectComponent.GetOverrideDescriptionString(gender);
        }
        public StatusEffectChildUsageType UseStatusEffectValueAs { get { return StatusEffectComponent.UseStatusEffectValueAs; } }
        public float BaseValue { get { return StatusEffectComponent.BaseValue; } }
        public StatusEffectDynamicValueAdjustment DynamicValue { get { return StatusEffectComponent.DynamicValue; } }
        public List<KeywordGameData> Keywords { get { return StatusEffectComponent.Keywords; } }
        public StatusEffectDurationType DurationType { get { return StatusEffectComponent.DurationType; } }
        public float Duration { get { return StatusEffectComponent.Duration; } }
        public int MaxStackQuantity { get { return StatusEffectComponent.MaxStackQuantity; } }
        public StatusEffectApplyBehavior ApplicationBehavior { get { return StatusEffectComponent.ApplicationBehavior; } }
        public StatusEffectApplyType ApplicationType { get { return StatusEffectComponent.ApplicationType; } }
        public IntervalRateGameData IntervalRate { get { return StatusEffectComponent.IntervalRate; } }
        public Guid IntervalRateID { get { return StatusEffectComponent.IntervalRateID; } }
        public bool StackedChildrenApplyEffects { get { return StatusEffectComponent.StackedChildrenApplyEffects; } }
        public PrerequisiteData ApplicationPrerequisites { get { return StatusEffectComponent.ApplicationPrerequisites; } }
        public StatusEffectTrigger TriggerAdjustment { get { return StatusEffectComponent.TriggerAdjustment; } }
        public StatusEffectLevelScaling PowerLevelScaling { get { return StatusEffectComponent.PowerLevelScaling; } }
        public bool IsHostile { get { return StatusEffectComponent.IsHostile; } }
        public bool ClearOnCombatEnd { get { return StatusEffectComponent.ClearOnCombatEnd; } }
        public bool ClearOnRest { get { return StatusEffectComponent.ClearOnRest; } }
        public bool ClearOnFoodRest { get { return StatusEffectComponent.ClearOnFoodRest; } }
        public bool ClearWhenAttacks { get { return StatusEffectComponent.ClearWhenAttacks; } }
        public bool ClearOnDeath { get { return StatusEffectComponent.ClearOnDeath; } }
        public bool HideFromCombatTooltip { get { return StatusEffectComponent.HideFromCombatTooltip; } }
        public bool HideFromCombatLog { get { return StatusEffectComponent.HideFromCombatLog; } }
        public bool HideFromUI { get { return StatusEffectComponent.HideFromUI; } }
        public StatusEffectVisualEffect[] VisualEffects { get { return StatusEffectComponent.VisualEffects; } }
        public MaterialReplacementGameData MaterialReplacement { get { return StatusEffectComponent.MaterialReplacement; } }
        public Guid MaterialReplacementID { get { return StatusEffectComponent.MaterialReplacementID; } }
        public StatusEffectAttackFilter AttackFilter { get { return StatusEffectComponent.AttackFilter; } }
        public StatusEffectAttackTargetFilter AttackTargetFilter { get {return StatusEffectComponent.AttackTargetFilter;} }
        public float ExtraValue { get { return StatusEffectComponent.ExtraValue; } }
        public float OverridePenetration { get { return StatusEffectComponent.OverridePenetration; } }
        public DamageType DamageTypeValue { get { return StatusEffectComponent.DamageTypeValue; } }
        public KeywordGameData KeywordValue { get { return StatusEffectComponent.KeywordValue; } }
        public Guid KeywordValueID { get { return StatusEffectComponent.KeywordValueID; } }
        public Race RaceValue { get { return StatusEffectComponent.RaceValue; } }
        public StatusEffectType StatusEffectTypeValue { get { return StatusEffectComponent.StatusEffectTypeValue; } }
        public ItemGameData ItemValue { get { return StatusEffectComponent.ItemValue; } }
        public Guid ItemValueID { get { return StatusEffectComponent.ItemValueID; } }
        public AfflictionTypeGameData AfflictionTypeValue { get { return StatusEffectComponent.AfflictionTypeValue; } }
        public Guid AfflictionTypeValueID { get { return StatusEffectComponent.AfflictionTypeValueID; } }
        public List<StatusEffectGameData> StatusEffectsValue { get { return StatusEffectComponent.StatusEffectsValue; } }
        public AttackBaseGameData AttackValue { get { return StatusEffectComponent.AttackValue; } }
        public Guid AttackValueID { get { return StatusEffectComponent.AttackValueID; } }
        public OverrideAttackValue AttackOverrideValue { get { return StatusEffectComponent.AttackOverrideValue; } }
        public StatusEffectEventType EventValue { get { return StatusEffectComponent.EventValue; } }
        public CharacterClass ClassValue { get { return StatusEffectComponent.ClassValue; } }
        public WeaponType WeaponTypeValue { get { return StatusEffectComponent.WeaponTypeValue; } }
        public HitType AttackHitType { get { return StatusEffectComponent.AttackHitType; } }
        public SkillGameData SkillValue { get { return StatusEffectComponent.SkillValue; } }
        public Guid SkillValueID { get { return StatusEffectComponent.SkillValueID; } }
        public StatusEffectAudioEventListGameData AudioEventList { get { return StatusEffectComponent.AudioEventList; } }
        public Guid AudioEventListID { get { return StatusEffectComponent.AudioEventListID; } }
        public int BedRestDaysMinimum { get { return StatusEffectComponent.BedRestDaysMinimum; } }
        public int BedRestDaysMaximum { get { return StatusEffectComponent.BedRestDaysMaximum; } }

        /// <summary>
        /// Called when all the game datas are created and we need to assign other game data components to this item template
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();
            // GetComponent by Type returns a base type, so the as cast gives null when no matching
            // component is attached instead of throwing.
            StatusEffectComponent = GetComponent(typeof(StatusEffectComponent)) as StatusEffectComponent;
            
            if(StatusEffectComponent == null)
            {
                // Because the property and its type share a name, C# resolves this to the type's
                // static Empty member. The shared empty component gives the forwarding getters an
                // object to read instead of a null reference.
                StatusEffectComponent = StatusEffectComponent.Empty;
            }
            
        }

        /// <summary>
        /// Built on first access and then reused, so every later call returns the same object;
        /// InitEmptyGameDataObject prepares it as the empty placeholder.
        /// </summary>
        public static StatusEffectGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new StatusEffectGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }
        
        static StatusEffectGameData s_empty;
        
        public StatusEffectGameData()
            : base()
        {
        }

        /// <summary>
        /// Effects without an AfflictionComponent get AfflictionTypeGameData.Empty rather than
        /// null, and IsTypedAffliction relies on that.
        /// </summary>
        public AfflictionTypeGameData GetAfflictionType()
        {
            AfflictionComponent component = GetComponent<AfflictionComponent>();
            if (component != null)
            {
                return component.AfflictionType;
            }

            return AfflictionTypeGameData.Empty;
        }

        /// <summary>
        /// True whenever an AfflictionComponent is attached, even if its affliction type is empty;
        /// IsTypedAffliction is the stricter test.
        /// </summary>
        public bool IsAffliction
        {
            get { return GetComponent<AfflictionComponent>() != null; }
        }

        public bool IsTypedAffliction
        {
            get { return !IsNullOrEmpty(GetAfflictionType()); }
        }

        /// <summary>
        /// Health types count as damage only when the base value is negative: Health with -5 is
        /// damage, while +5 is not. Damage types count at zero or above: Damage with 3 is true,
        /// while -2 is false. Every other type is false.
        /// </summary>
        public bool IsDamageDealing
        {
            get
            {
                if (StatusEffectType == StatusEffectType.Health || StatusEffectType == StatusEffectType.ReviveAndAddHealth)
                {
                    return BaseValue < 0;
                }
                else if ((StatusEffectType == StatusEffectType.Damage || StatusEffectType == StatusEffectType.DamagePlusStatusEffect)
                       && BaseValue >= 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Keyed on type alone, so a Health effect with a negative base value is both IsHealing and
        /// IsDamageDealing; CalculateValue checks damage first, so that case takes the damage path.
        /// </summary>
        public bool IsHealing
        {
            get
            {
                return StatusEffectType == StatusEffectType.Health || StatusEffectType == StatusEffectType.ReviveAndAddHealth;
            }
        }

        /// <summary>
        /// Needs both a positive tick interval and a tick-based application type; ApplyOnTick with
        /// an Interval of 0 is not over time.
        /// </summary>
        public bool IsOverTime
        {
            get
            {
                return IntervalRate.Interval > 0 
                    && (ApplicationType == StatusEffectApplyType.ApplyOnTick
                    || ApplicationType == StatusEffectApplyType.ApplyOverTime);
            }
        }

        public bool IsDOT
        {
            get
            {
                return IsOverTime && IsDamageDealing;
            }
        }

        /// <summary>
        /// Only the two summon-weapon slot types are exclusive.
        /// </summary>
        public bool Exclusive
        {
            get
            {
                if (StatusEffectType == StatusEffectType.SummonWeaponPrimarySlot || StatusEffectType == StatusEffectType.SummonWeaponSecondarySlot)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True for a negative base value on either movement type. For example, MovementRateMult
        /// with -0.2 is true and with +0.2 is false.
        /// </summary>
        public bool IsNegativeMovementEffect
        {
            get
            {
                if (BaseValue < 0
                    && (StatusEffectType == StatusEffectType.MovementRate
                    || StatusEffectType == StatusEffectType.MovementRateMult))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A parameter left at its catch-all value (class Invalid or damage type All) counts as a
        /// wildcard. This holds only when StatusEffectManager reports that this effect's type reads
        /// that parameter.
        /// </summary>
        public bool HasWildcardParameter
        {
            get
            {
                if (StatusEffectManager.DoesStatusEffectTypeUseParameter(this, StatusEffectDataType.UsesClassValue)
                    && ClassValue == CharacterClass.Invalid)
                {
                    return true;
                }

                if (StatusEffectManager.DoesStatusEffectTypeUseParameter(this, StatusEffectDataType.UsesDamageTypeValue)
                    && DamageTypeValue == DamageType.All)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// A reduced form of CanApply: it checks only for a null target, immunity and
        /// prerequisites. There are no stacking, duration or affliction-strength tests, and no fail
        /// reason is produced.
        /// </summary>
        public bool CanApplyHostilityCheck(IStatusEffectTarget target,
                                IStatusEffectOrigin origin,
                                IStatusEffectTarget mainTarget)
        {
            if (target == null)
            {
                return false;
            }

            if (target.IsImmune(this))
            {
                return false;
            }

            // A null origin or main target is passed on to the prerequisite check as a null game
            // object.
            if (!Prerequisites.PassesPrerequisites(origin == null ? null : origin.GetStatusEffectOriginGameObjectOwner(),
                                target == null ? null : target.GetStatusEffectTargetGameObject(),
                                mainTarget == null ? null : mainTarget.GetStatusEffectTargetGameObject(),
                                ApplicationPrerequisites))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, whose GUI text goes into
        /// failReason. A failed prerequisite returns false without touching failReason, so the
        /// caller sees whatever value it held before.
        /// </summary>
        public bool CanApply(IStatusEffectTarget target, 
                                IStatusEffectOrigin origin,
                                IStatusEffectTarget mainTarget, 
                                bool empowered,
                                ref string failReason)
        {
            if (target == null)
            {
                // Each failure reason is a GUI string-table lookup by number.
                failReason = GuiStringTable.GetText(4506);
                return false;
            }

            if (target.IsImmune(this))
            {
                failReason = GuiStringTable.GetText(4507);
                return false;
            }

            StatusEffectManager statusEffectManager = target.StatusEffectManager;
            
            // DontApplyIfAlreadyApplied rejects any similar effect already present. Behaviors
            // other than the two handled here go straight to the affliction check.
            if (this.ApplicationBehavior == StatusEffectApplyBehavior.DontApplyIfAlreadyApplied)
            {
                if (statusEffectManager.HasSimilarEffect(this))
                {
                    failReason = GuiStringTable.GetText(4508);
                    return false;
                }
            }
            else if (this.ApplicationBehavior == StatusEffectApplyBehavior.MakeItLastLonger)
            {
                if (statusEffectManager.HasSimilarEffect(this))
                {
                    StatusEffectInstance existingEffect = statusEffectManager.GetLongestDurationForSimilarEffect(this);
                    if (existingEffect != null)
                    {
                        // The candidate duration is computed at scale 1 with no breakdown. For
                        // example, a new duration of 8 against 12 seconds left on the longest
                        // similar effect fails, while 15 passes.
                        float duration = (float)CalculateDuration(origin, target, 1f, empowered, null);
                        float durationLeft = existingEffect.LocalDurationLeft;
                        if (duration < durationLeft)
                        {
                            failReason = GuiStringTable.GetText(4509);
                            return false;
                        }
                    }
                }
            }

            // Runs for every application behavior, after the stacking checks.
            if (target.StatusEffectManager.HasStrongerAffliction(this))
            {
                failReason = GuiStringTable.GetText(4510);
                return false;
            }

            if (!Prerequisites.PassesPrerequisites(origin == null ? null : origin.GetStatusEffectOriginGameObjectOwner(),
                                target == null ? null : target.GetStatusEffectTargetGameObject(),
                                mainTarget == null ? null : mainTarget.GetStatusEffectTargetGameObject(),
                                this.ApplicationPrerequisites))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the index of this affliction in its type's Afflictions list, matched by display
        /// name, so list position serves as strength. A match at the third entry returns 2. The
        /// result is -1 when this is not an AfflictionGameData or no name matches.
        /// </summary>
        public int GetAfflictionStrength()
        {
            var statusEffect = this as AfflictionGameData;

            // Casting to object makes this a plain reference null check that bypasses any
            // overloaded == on the type.
            if ((object)statusEffect != null)
            {
                for (int i = 0; i < statusEffect.AfflictionType.Afflictions.Count; i++)
                {
                    if (statusEffect.AfflictionType.Afflictions[i].DisplayName == statusEffect.DisplayName)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// If we're set to scale with power level, returns the adjusted StatusEffect value.
        /// If we aren't, just returns the BaseValue.
        /// </summary>
        public float GetBaseValue(IStatusEffectOrigin origin, IStatusEffectTarget target, bool empowered, StatBreakdown breakdown = null)
        {
            // Starts from the configured BaseValue; at most one of the two scaling branches below
            // runs.
            AdjustedValue value = (AdjustedValue)BaseValue;

            var originAbility = IStatusEffectOriginUtility.GetOriginOfType<GenericAbility>(origin);
			var characterStats = origin == null ? null : ComponentUtils.GetComponent<CharacterStats>(origin.GetStatusEffectOriginGameObjectOwner());
            var targetStats = target == null ? null : ComponentUtils.GetComponent<CharacterStats>(target.GetStatusEffectTargetGameObject());

            // Scale by power level
            if (this.PowerLevelScaling == null || this.PowerLevelScaling.IsEmpty)
            {   // Scale only by same scaling damage/healing adjustment as StatusEffects
                // Without power-level scaling, only damage or healing effects are scaled, and only
                // through an originating GenericAbility, which adjusts the whole value and may
                // record into breakdown.
                if (this.GameData.IsDamageDealing || this.GameData.IsHealing)
                {
                    if (originAbility != null)	
                    {
                        value = originAbility.AdjustDamage(value, originAbility.Owner, empowered, breakdown);
                    }
                }
            }
            else // use PowerLevelScaling
            { 
                // A ValueAdjustment of 0 leaves the value unscaled. Character level is used when
                // requested and the origin owner has CharacterStats; otherwise the ability's
                // caster power level is used. With neither available, nothing changes.
                if (this.PowerLevelScaling.ValueAdjustment != 0)
                {
                    if (this.PowerLevelScaling.UseCharacterLevel
                        && characterStats != null)
                    {
                        value.BaseValue = (float)PowerLevelScaling.AdjustEffectValue((AdjustedValue)value.BaseValue, characterStats.Level, breakdown);
                    }
                    else if (originAbility != null)
                    {
                        value.BaseValue = (float)PowerLevelScaling.AdjustEffectValue((AdjustedValue)value.BaseValue, originAbility.GetCasterPowerLevel(empowered), originAbility.GenericAbilityData, breakdown);
                    }
                }
            }


            // Apply dynamic value adjustments.
            if (characterStats != null)
            {
                // Needs the origin owner's stats; the target stats passed alongside may be null
                // when the target has none.
                value = (AdjustedValue)this.GameData.DynamicValue.AdjustValue(value,
                                                characterStats,
                                                targetStats);
            }

            // The AdjustedValue is converted to float on return, and CalculateValue turns it back
            // into an AdjustedValue.
            return value;
        }

        /// <summary>
        /// Second stage after GetBaseValue. The origin owner's CharacterStats applies outgoing
        /// damage modifiers (using the attack origin, damage type and target object) or healing
        /// modifiers. With no owner stats, the base value is returned unchanged.
        /// </summary>
        public AdjustedValue CalculateValue(IStatusEffectOrigin origin, IStatusEffectTarget target, bool empowered, StatBreakdown breakdown = null)
        {
            AdjustedValue value = GetBaseValue(origin, target, empowered, breakdown);

            // Adjusted by character stats...
            var characterStats = ComponentUtils.GetComponent<CharacterStats>(origin == null ? null : origin.GetStatusEffectOriginGameObjectOwner());
            if (characterStats != null)
            {
                // Damage is tested before healing, so a negative Health effect is adjusted as
                // damage.
                if (IsDamageDealing)
                {
                    var targetGO = target == null ? null : target.GetStatusEffectTargetGameObject();
                    value = characterStats.AdjustDamage(null, value, IStatusEffectOriginUtility.GetOriginOfType<AttackBase>(origin), null, DamageTypeValue, targetGO, breakdown);
                }
                else if (IsHealing)
                {
                    value = characterStats.AdjustHealing(null, value, breakdown);
                }
            }

            return value;
        }

        /// <summary>
        /// Infinite returns float.MaxValue, and Instant or OneHitUse return 0, before any scaling.
        /// Other types start from a base duration, are scaled, then take multipliers and additions
        /// in the order below, so reordering steps changes the result. For example, a base of 10
        /// with durationScale 2 gives 20 before target modifiers.
        /// </summary>
        public AdjustedValue CalculateDuration(IStatusEffectOrigin origin, IStatusEffectTarget target, float durationScale, bool empowered, StatBreakdown breakdown = null)
        {
            if (DurationType == StatusEffectDurationType.Infinite)
            {
                return (AdjustedValue)float.MaxValue;
            }
            else if (DurationType == StatusEffectDurationType.Instant || DurationType == StatusEffectDurationType.OneHitUse)
            {
                return 0f;
            }


            AdjustedValue value;

            // A positive override from the origin replaces the configured Duration; an override of
            // 0 or less falls back to it.
            if (origin != null && origin.GetStatusEffectDurationOverride() > 0)
            {
                value = (AdjustedValue)StatBreakdown.SetBaseValue(breakdown, origin.GetStatusEffectDurationOverride());
            } 
            else
            {            
                value = (AdjustedValue)StatBreakdown.SetBaseValue(breakdown, Duration);
            }

            var originAbility = IStatusEffectOriginUtility.GetOriginOfType<GenericAbility>(origin);
			var characterStats = origin == null ? null : ComponentUtils.GetComponent<CharacterStats>(origin.GetStatusEffectOriginGameObjectOwner());
            var targetStats = target == null ? null : ComponentUtils.GetComponent<CharacterStats>(target.GetStatusEffectTargetGameObject());

            // Scale by power level
            if (originAbility != null && (this.PowerLevelScaling == null || this.PowerLevelScaling.IsEmpty))
            {
                value.BaseValue = (float)originAbility.AdjustDuration((AdjustedValue)value.BaseValue, originAbility.Owner, empowered, breakdown);

            }
            else if (!this.PowerLevelScaling.IsEmpty)
            {
                if (this.PowerLevelScaling.UseCharacterLevel
                    && characterStats != null)
                {
                    value.BaseValue = (float)PowerLevelScaling.AdjustDuration((AdjustedValue)value.BaseValue, characterStats.Level, breakdown);
                }
                else if (originAbility != null)
                {
                    value.BaseValue = (float)PowerLevelScaling.AdjustDuration((AdjustedValue)value.BaseValue, originAbility.GetCasterPowerLevel(empowered), originAbility.GenericAbilityData, breakdown);
                }
            }

			// durationScale is multiplied in after scaling; for example, 10 seconds at 0.5 becomes
			// 5.
			value.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, durationScale, StringTableType.Gui, -1));

            // Every target-side modifier needs target CharacterStats. Without them, only scaling,
            // durationScale and origin adjustments apply.
            if (targetStats != null)
            {
                // On story-time difficulty, durations a non-party origin puts on a party member
                // are halved, so 20 becomes 10. This needs origin stats, so effects without a
                // sourced owner skip it.
                if (targetStats.IsPartyMember
                    && characterStats != null
                    && GameState.Instance.IsDifficultyStoryTime
                    && !(characterStats.IsPartyMember))
                {
					value.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, 0.5f, GuiStringTable.GetDifficultyDatabaseString(GameState.Option.Difficulty)));
                }
                
                // Target modifiers apply in this order: a general multiplier then an additive
                // adjustment, then affliction-type ones for typed afflictions, then hostile or
                // beneficial ones chosen by IsHostile. Because multiplying comes before adding, 10
                // × 1.5 + 2 gives 17, not 18.
                value.Multiply(targetStats.StatusEffectManager.CalculateValueForStat(StatusEffectType.StatusEffectDurationMultiplier, new StatusEffectQueryParams { StatusEffect = this }));
                value.Add(targetStats.StatusEffectManager.CalculateValueForStat(StatusEffectType.StatusEffectDurationAdjustment, new StatusEffectQueryParams { StatusEffect = this }));
                
                if (IsTypedAffliction)
                {
                    value.Multiply(targetStats.StatusEffectManager.CalculateValueForStat(StatusEffectType.AfflictionTypeDurationMult, new StatusEffectQueryParams { AfflictionType = GetAfflictionType(), KeywordSource = this }));
                    value.Add(targetStats.StatusEffectManager.CalculateValueForStat(StatusEffectType.AfflictionTypeDurationAdjustment, new StatusEffectQueryParams { AfflictionType = GetAfflictionType(), KeywordSource = this }));
                }

                if (IsHostile)
                {
                    value.Multiply(targetStats.StatusEffectManager.CalculateValueForStat(StatusEffectType.HostileEffectDurationMultiplier, new StatusEffectQueryParams { KeywordSource = this }));
                    value.Add(targetStats.StatusEffectManager.CalculateValueForStat(StatusEffectType.AdjustDurationOfHostileEffects, new StatusEffectQueryParams { KeywordSource = this }));
					// Hostile effects also take the target's incoming hostile-duration multiplier,
					// recorded in the breakdown under the Resolve attribute label.
					value.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, targetStats.StatIncomingHostileEffectDurationMultiplier, StringTableType.Gui, GuiStringTable.GetAttributeTypeID(AttributeType.Resolve)));
                }
                else
                {
                    value.Multiply(targetStats.StatusEffectManager.CalculateValueForStat(StatusEffectType.BeneficialEffectDurationMultiplier, new StatusEffectQueryParams { KeywordSource = this }));
                    value.Add(targetStats.StatusEffectManager.CalculateValueForStat(StatusEffectType.AdjustDurationOfBeneficialEffects, new StatusEffectQueryParams { KeywordSource = this }));
                }
            }

            // Apply character-specific adjustments (affected by resolve and traits).
            if (characterStats != null)
            {
                // Origin-side adjustments come last, after all target modifiers.
                value = characterStats.AdjustDuration(value, breakdown);

                if(IsTypedAffliction)
                {
                    // origin is non-null here, because characterStats could only have been set
                    // from it.
                    var statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(origin.GetStatusEffectOriginGameObjectOwner());
                    if (statusEffectManager != null)
                    {
                        value.Multiply(statusEffectManager.CalculateValueForStat(StatusEffectType.OutgoingAfflictionTypeDurationMult,
                                                                  new StatusEffectQueryParams { AfflictionType = GetAfflictionType(), KeywordSource = this }));
                    }
                }
            }

            return value;
        }

		/// <summary>
		/// Just gets accuracy added by this status effect
		/// </summary>
		public int CalculateTotalAccuracyBonus(IStatusEffectOrigin origin, bool empowered)
		{
            // StatusEffectType holds one value, so at most one branch below matches. The result is
            // that value truncated to int, computed without a target, or 0 for non-accuracy types;
            // 7.9 becomes 7.
            int accuracyAdjustment = 0;

            if (StatusEffectType == StatusEffectType.AllAccuracy)
			{
                accuracyAdjustment += (int)CalculateValue(origin, null, empowered);
			}
            if (StatusEffectType == StatusEffectType.RangedAccuracy)
			{
                accuracyAdjustment += (int)CalculateValue(origin, null, empowered);
			}
            if (StatusEffectType == StatusEffectType.MeleeAccuracy)
			{
                accuracyAdjustment += (int)CalculateValue(origin, null, empowered);
			}
            if (StatusEffectType == StatusEffectType.UnarmedAccuracy)
			{
                accuracyAdjustment += (int)CalculateValue(origin, null, empowered);
            }

            return accuracyAdjustment;
        }

        #region IStatusEffectDisplayCommon

        public string GetStatusEffectsValueString(StatusEffectFormatProvider formatProvider)
        {
            // Joins the display strings of the child effects in StatusEffectsValue with the GUI
            // comma.
            return TextUtils.FuncJoin(se => se.GetDisplayString(formatProvider), StatusEffectsValue, GuiStringTable.Comma(), true);
        }

        /// <summary>
        /// HideFromUI hides the effect in every mode, while each combat flag hides it only in its
        /// own mode.
        /// </summary>
        public bool GetShowInUI(StatusEffectFormatMode mode, bool advancedMode)
        {
            if (this.HideFromUI)
            {
                return false;
            }

            if (mode == StatusEffectFormatMode.PartyBar
                && this.HideFromCombatTooltip)
            {
                return false;
            }

            if (mode == StatusEffectFormatMode.CombatLog
                && this.HideFromCombatLog)
            {
                return false;
            }

            // && binds tighter than ||, so the zero-duration test applies only to Infinite.
            // Infinite with Duration 0 counts, Infinite with 30 does not, and Instant counts at
            // any duration.
            bool isStackableInstantEffect =
            DurationType == StatusEffectDurationType.Instant ||
            DurationType == StatusEffectDurationType.OneHitUse ||
            DurationType == StatusEffectDurationType.Infinite && Duration == 0.0f;

            // These effects are hidden only on the party bar; other modes still show them.
            if (isStackableInstantEffect && (mode == StatusEffectFormatMode.PartyBar))
            {
                return false;
            }
            return true;
        }

        public float BaseDuration { get { return this.Duration; } }

        /// <summary>
        /// The data object holds no running timer, so the time left it reports is the full computed
        /// duration.
        /// </summary>
        public float GetDurationLeft(IStatusEffectOrigin origin, IStatusEffectTarget target)
        {
            return this.GetTotalDuration(origin, target);
        }

        public float GetTotalDuration(IStatusEffectOrigin origin, IStatusEffectTarget target)
        {
            // Computed at scale 1.0 and not empowered.
            return CalculateDuration(origin, target, 1.0f, false);
        }

        #endregion IStatusEffectDisplayCommon

        #region IStatusEffectSource

        /// <summary>
        /// Returns the object itself, so code written against a source's GameData reaches this
        /// object directly.
        /// </summary>
        public StatusEffectGameData GameData { get { return this; } }

        #endregion IStatusEffectSource

        public string GetDisplayString(StatusEffectFormatProvider formatProvider)
        {
            // Check for AfflictionComponent.  If so, use CreateLinkText.
            AfflictionComponent affliction = GameData.GetComponent<AfflictionComponent>();
            if (affliction != null)
            {
                // Afflictions render as a game-data link keyed by this object's ID, with the
                // component's display name as the link text.
                return TextTagging.CreateLinkText(TextTagging.LinkProtocol.GameData, ID.ToString(), affliction.GetDisplayName());
            }

            // Otherwise, just return text.
            return StatusEffectTextUtility.GetDisplayString(formatProvider, this);
        }

        /// <summary>
        /// Uses the list's Contains, so matching follows KeywordGameData equality.
        /// </summary>
        public bool HasKeyword(KeywordGameData keyword)
        {
            return this.GameData.Keywords.Contains(keyword);
        }

        /// <summary>
        /// Yields keywords in list order, or nothing when Keywords is null. Being lazy, it reads
        /// the list as it stands during enumeration.
        /// </summary>
        public IEnumerable<KeywordGameData> GetKeywords()
        {
            if (this.Keywords != null)
            {
                for (int i = 0; i < Keywords.Count; i++)
                {
                    yield return this.Keywords[i];
                }
            }
        }
    }
}

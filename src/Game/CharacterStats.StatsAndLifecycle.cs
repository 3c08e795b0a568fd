using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Onyx;
using Game;
using Game.GameData;
using Game.AI;
using Game.UI;
namespace Game
{
    public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, IGameDataOwner, IIcon, IUniqueID
    {
        //! Health 
        public float GetMaxHealth(int constitutionOverride)
        {
            // Same as CalculateMaxHealth, but the Constitution multiplier comes from the supplied
            // score instead of the character's own, for previewing a different Constitution. This
            // path always recalculates and never caches.
            AdjustedValue maxHealth = (AdjustedValue)GetBaseMaxHealth(null);
            maxHealth.Multiply(StatBreakdown.AddMultiplicativeBonus(null, CharacterStatsUtility.GetStatHealthMultiplier(constitutionOverride), CustomGameDataLookup.GetAttributeGameDataObject(AttributeType.Constitution)));
            maxHealth.Multiply(StatusEffectManager.CalculateValueForStat(StatusEffectType.MaxHealthMultiplier, null));
            // The injury multiplier uses MultiplyPostAdd, which keeps it apart from the
            // multipliers above, and it is the only step that the no-injury variant leaves out.
            maxHealth.MultiplyPostAdd(StatBreakdown.AddMultiplicativeBonus(null, InjuryHealthMultiplier, StringTableType.Gui, 3874));
            maxHealth.Add(StatusEffectManager.CalculateValueForStat(StatusEffectType.MaxHealth, null));
            // Max health is floored at 1 whatever effects apply.
            maxHealth = (AdjustedValue)Mathf.Max(1f, (float)maxHealth);
            return (float)maxHealth;
        }

        /// <summary>
        /// A value of -1 marks a cache entry as stale, and both getters recalculate on their next
        /// call. Only the two health caches are reset here.
        /// </summary>
        public void ResetCachedStats()
        {
            m_cachedMaxHealth = -1.0f;
            m_cachedMaxHealthNoInjuries = -1.0f;
        }

        public float GetMaxHealth()
        {
            float maxHealth = 1.0f;

            // Until start has completed, the value is recalculated every time, so no result is
            // cached from half-set-up data.
            if (m_initialized)
            {
                if (m_cachedMaxHealth < 0.0f)
                {
                    m_cachedMaxHealth = CalculateMaxHealth();
                }

                maxHealth = m_cachedMaxHealth;
            }
            else
            {
                maxHealth = CalculateMaxHealth();
            }

            return maxHealth;
        }

        //Will ignore an injuries
        public float GetMaxHealthWithoutInjuries()
        {
            float maxHealth = 1.0f;

            if (m_initialized)
            {
                if (m_cachedMaxHealthNoInjuries < 0.0f)
                {
                    m_cachedMaxHealthNoInjuries = CalculateMaxHealthNoInjuries();
                }

                maxHealth = m_cachedMaxHealthNoInjuries;
            }
            else
            {
                maxHealth = CalculateMaxHealthNoInjuries();
            }

            return maxHealth;
        }

        //Cached since this is called repeatidly in updates
        public bool GetDisableModalAbilities()
        {
            int Value = 0;

            if (m_initialized)
            {
                // Negative means not yet calculated; 1 or 0 hold the cached true or false.
                if (m_cachedDisableModalAbilities < 0)
                {
                    m_cachedDisableModalAbilities = CalculateDisableModalAbilities();
                }

                Value = m_cachedDisableModalAbilities;
            }
            else
            {
                Value = CalculateDisableModalAbilities();
            }

            return Value > 0 ? true : false;
        }

        public bool GetPauseRecoveryTimer()
        {
            int value = 0;

            if (m_initialized)
            {
                if (m_cachedPauseRecovery < 0)
                {
                    m_cachedPauseRecovery = CalculatePauseRecovery();
                }

                value = m_cachedPauseRecovery;
            }
            else
            {
                value = CalculatePauseRecovery();
            }

            return value > 0 ? true : false;
        }

        //Cached since this is called repeatidly in updates
        public bool GetHideHealth()
        {
            int Value = 0;

            if (m_initialized)
            {
                if (m_cachedHideHealth < 0)
                {
                    m_cachedHideHealth = CalculateHideHealth();
                }

                Value = m_cachedHideHealth;
            }
            else
            {
                Value = CalculateHideHealth();
            }

            return Value > 0 ? true : false;

        }
        private float CalculateMaxHealth()
        {
            AdjustedValue maxHealth = (AdjustedValue)GetBaseMaxHealth();
            maxHealth.Multiply(StatBreakdown.AddMultiplicativeBonus(null, StatHealthMultiplier, CustomGameDataLookup.GetAttributeGameDataObject(AttributeType.Constitution)));
            maxHealth.Multiply(StatusEffectManager.CalculateValueForStat(StatusEffectType.MaxHealthMultiplier, null));
            maxHealth.MultiplyPostAdd(StatBreakdown.AddMultiplicativeBonus(null, InjuryHealthMultiplier, StringTableType.Gui, 3874));
            maxHealth.Add(StatusEffectManager.CalculateValueForStat(StatusEffectType.MaxHealth, null));
            maxHealth = (AdjustedValue)Mathf.Max(1f, (float)maxHealth);
            return (float)maxHealth;
        }

        private float CalculateMaxHealthNoInjuries()
        {
            AdjustedValue maxHealth = (AdjustedValue)GetBaseMaxHealth();
            maxHealth.Multiply(StatBreakdown.AddMultiplicativeBonus(null, StatHealthMultiplier, CustomGameDataLookup.GetAttributeGameDataObject(AttributeType.Constitution)));
            maxHealth.Multiply(StatusEffectManager.CalculateValueForStat(StatusEffectType.MaxHealthMultiplier, null));
            maxHealth.Add(StatusEffectManager.CalculateValueForStat(StatusEffectType.MaxHealth, null));
            maxHealth = (AdjustedValue)Mathf.Max(1f, (float)maxHealth);
            return (float)maxHealth;
        }

        private int CalculateEngageableCount()
        {
            return CharacterStatsData.StartingMaxEngageableEnemyCount + (int)StatusEffectManager.CalculateValueForStat(StatusEffectType.EngagementLimit, null);
        }


        private int CalculatePauseRecovery()
        {
            //Paralyzed  - Special case where the combat timers should not tick down
            if (StatusEffectManager.HasStatusEffectByType(StatusEffectType.Stunned) ||
                StatusEffectManager.HasStatusEffectByType(StatusEffectType.KnockedDown) ||
                StatusEffectManager.HasStatusEffectByType(StatusEffectType.Paralyzed))
            {
                return 1;
            }

            return 0;
        }

        private int CalculateDisableModalAbilities()
        {
            if (StatusEffectManager.HasStatusEffectByType(StatusEffectType.DisableModalAbilities))
            {
                return 1;
            }

            return 0;
        }

        private int CalculateHideHealth()
        {
            if (StatusEffectManager.HasStatusEffectByType(StatusEffectType.HidesHealth))
            {
                return 1;
            }

            return 0;
        }

        //Estimated Percent of health remaining: 100 / (1- InjuryHealthMuliplier)  made up number but this creates a diminishing curve
        public float InjuryHealthMultiplier
        {
            // Each injury multiplier is turned into an additive value and summed, then the sum is
            // turned back into a single multiplier, so stacked injuries add up rather than
            // compound.
            get
            {
                float value = 0.0f;

                StatusEffectManager statusEffectManager = StatusEffectManager;
                for (int i = 0, count = statusEffectManager.StatusEffects.Count; i < count; i++)
                {
                    StatusEffectInstance statusEffectInstance = statusEffectManager.StatusEffects[i];
                    if (statusEffectInstance.GameData.StatusEffectType == StatusEffectType.InjuryMaxHealthMultiplier)
                    {
                        value += Onyx.Math.MultiplierToValue((float)statusEffectInstance.CalculateValue());
                    }
                }

                value = Onyx.Math.ValueToMultiplier(value);
                return value;
            }
        }

        /// <summary>
        /// Get the Base Health of this character
        /// </summary>
        public float BaseMaxHealth
        {
            get
            {
                // Without stats data, base health falls back to 1, matching the floor used
                // elsewhere.
                if (CharacterStatsData.IsNullOrEmpty())
                {
                    return 1.0f;
                }


                return GetBaseMaxHealth();
            }
        }

        /// <summary>
        /// Gets the Max Empower Points this character can have.
        /// </summary>
        /// <value>The max empower points.</value>
        public OnyxInt MaxEmpowerPoints
        {
            get
            {
                // With resource limits ignored, the maximum is unbounded, so EmpowerPoints never
                // runs out.
                if (GameState.Instance.IgnoreResourceLimits)
                {
                    return OnyxInt.PositiveInfinity;
                }

                return (OnyxInt)(MaxSuperChargesAllowed + (int)StatusEffectManager.CalculateValueForStat(StatusEffectType.AdjustMaxEmpowerPoints));
            }
        }

        /// <summary>
        /// Gets or sets the empower points.
        /// </summary>
        /// <value>The super charges.</value>
        public OnyxInt EmpowerPoints
        {
            get
            {
                // Remaining points never go negative, even when the maximum drops below the points
                // already used.
                return OnyxInt.Max(0, MaxEmpowerPoints - EmpowerPointsUsed);
            }
            set
            {
                // Setting works by storing points used as the maximum minus the value. With a
                // maximum of 3 and the value set to 1, 2 are counted as used. Values above the
                // maximum store 0 used.
                EmpowerPointsUsed = OnyxInt.Max(0, MaxEmpowerPoints - value);
            }
        }

        /// <summary>
        /// Gets the Maximum number of empowerments this character can do per encounter.
        /// </summary>
        /// <value>The max empower points.</value>
        public OnyxInt MaxEmpowerPointsPerEncounter
        {
            get
            {
                return (OnyxInt)1;
            }
        }

        /// <summary>
        /// Use this function instead of EmpowerPoints when checking if an encounter maximum number of empowerments has been met.
        /// </summary>
        /// <value>The max empower points.</value>
        public OnyxInt EmpowerPointsForEncounter
        {
            get
            {
                // The encounter allowance is clamped by the points actually left, so a character
                // with no points left reports 0 even at the start of an encounter.
                return OnyxInt.Clamp(MaxEmpowerPointsPerEncounter - m_empowerUsedPerEncounterCount, 0, EmpowerPoints);
            }
        }

        /// <summary>
        /// Whether or not this character can empower an ability
        /// </summary>
        public bool CanEmpower
        {
            get
            {
                // Only one empowerment is allowed per encounter unless resource limits are
                // ignored.
                return EmpowerPoints > 0 && (m_empowerUsedPerEncounterCount == 0 || GameState.Instance.IgnoreResourceLimits);
            }
        }

        /// <summary>
        /// Gets the Perception Distance
        /// </summary>
        /// <value>The perception distance.</value>
        public float PerceptionDistance
        {
            get
            {
                return NonStealthPerceptionDistance;
            }
        }

        /// <summary>
        /// Gets the distance a character can hear when stealthed.
        /// </summary>
        /// <value>The stealthed character hearing distance.</value>
        public float StealthedCharacerHearingDistance
        {
            get
            {
                float radius = 1f;
                float distance = CharacterStatsData.StealthDetection.HearingRadius;
                // Without a mover, the result is at least a 1 unit radius. With one, hearing never
                // shrinks below the mover's own radius.
                if (m_mover != null)
                {
                    radius = m_mover.Radius;
                    if (m_mover.IsMoving)
                    {
                        // While moving, hearing range is scaled by the stealth movement ratio.
                        distance *= SkillManager.StealthSettings.HearingMovementRatio;
                    }
                }
                return Mathf.Max(distance, radius);
            }
        }

        /// <summary>
        /// Gets the distance a character can see when stealthed.
        /// </summary>
        /// <value>The stealthed character vision distance.</value>
        public float StealthedCharacterVisionDistance
        {
            get
            {
                return CharacterStatsData.StealthDetection.VisionDistance;
            }
        }

        /// <summary>
        /// Gets the angle a character can see when stealthed.
        /// </summary>
        /// <value>The stealthed character vision angle.</value>
        public float StealthedCharacterVisionAngle
        {
            get
            {
                return CharacterStatsData.StealthDetection.VisionAngle;
            }
        }

        /// <summary>
        /// Gets the distance an NPC can perceive and stealth characters that are not stealthed
        /// </summary>
        /// <value>The NPC perception distance.</value>
        public float NonStealthPerceptionDistance
        {
            get
            {
                return GlobalGameSettingsGameData.Instance.MaxPerceptionDistance + GlobalGameSettingsGameData.Instance.MaxStealthRadius;
            }
        }

        /// <summary>
        /// Gets the stealth value for the character. 
        /// </summary>
        public float StealthValue
        {
            get
            {
                return CalculateSkill(SkillManager.StealthSkill) * 5;
            }
        }

        /// <summary>
        /// Gets the health regen rate for the character.  
        /// </summary>
        public float HealthRegenerationRate
        {
            get
            {
                AdjustedValue healthRegen;
                if (GameState.InCombat)
                {
                    healthRegen = (AdjustedValue)GlobalGameSettingsGameData.Instance.CombatHealthRechargeRate;
                }
                else
                {
                    healthRegen = (AdjustedValue)GlobalGameSettingsGameData.Instance.NormalHealthRechargeRate;
                }
                healthRegen.Add(StatusEffectManager.CalculateValueForStat(StatusEffectType.HealthRechargeRate));
                healthRegen.Multiply(StatusEffectManager.CalculateValueForStat(StatusEffectType.HealthRechargeRateMultiplier));
                return (float)healthRegen;
            }
        }

        /// <summary>
        /// Gets the resolve attribute total for the character.
        /// </summary>
        public int Resolve
        {
            get
            {
                return CalculateAttribute(AttributeType.Resolve);
            }
        }

        /// <summary>
        /// Gets the might attribute total for the character.
        /// </summary>
        public int Might
        {
            get
            {
                return CalculateAttribute(AttributeType.Might);
            }
        }

        /// <summary>
        /// Gets the dexterity attribute total for the character.
        /// </summary>
        public int Dexterity
        {
            get
            {
                return CalculateAttribute(AttributeType.Dexterity);
            }
        }

        /// <summary>
        /// Gets the intellect attribute total for the character.
        /// </summary>
        public int Intellect
        {
            get
            {
                return CalculateAttribute(AttributeType.Intellect);
            }
        }

        /// <summary>
        /// Gets the constitution attribute total for the character.
        /// </summary>
        public int Constitution
        {
            get
            {
                return CalculateAttribute(AttributeType.Constitution);
            }
        }

        /// <summary>
        /// Gets the perception attribute total for the character.
        /// </summary>
        public int Perception
        {
            get
            {
                return CalculateAttribute(AttributeType.Perception);
            }
        }

        /// <summary>
        /// Gets the stat damage/heal value for the character.
        /// </summary>
        public float StatDamageHealMultiplier
        {
            get
            {
                return CharacterStatsUtility.GetStatDamageHealMultiplier(Might);
            }
        }

        /// <summary>
        /// Gets the Combat-focused dexterity attributes that influence this character's speed in certain situations, based on its current Dexterity.
        /// </summary>
        public float StatAttackSpeedMultiplier
        {
            get
            {
                return CharacterStatsUtility.GetStatAttackSpeedMultiplier(Dexterity);
            }
        }

        /// <summary>
        /// Gets the stat effect duration value for the character.
        /// </summary>
        public float StatEffectDurationMultiplier
        {
            get
            {
                return CharacterStatsUtility.GetStatEffectDurationMultiplier(Intellect);
            }
        }

/// <summary>
        /// Gets the incoming hostile effect duration value for the character.
        /// </summary>
        public float StatIncomingHostileEffectDurationMultiplier
        {
            get
            {
                return CharacterStatsUtility.GetStatIncomingHostileEffectDurationMultiplier(Resolve);
            }
        }

        /// <summary>
        /// Gets the stat survival duration value for the character.
        /// </summary>
        public float StatSurvivalDurationMultiplier
        {
            get
            {
                return CharacterStatsUtility.GetStatSurvivalDurationMultiplier(CalculateSkill(SkillManager.SurvivalSkill));
            }
        }

        /// <summary>
        /// Gets the stat effect area value for the character.
        /// </summary>
        public float StatEffectAreaMultiplier
        {
            get
            {
                return CharacterStatsUtility.GetStatEffectAreaMultiplier(Intellect);
            }
        }

        /// <summary>
        /// Gets the Trap Accuracy bonus
        /// </summary>
        public int StatTrapAccuracyBonus
        {
            get
            {
                return CalculateSkill(SkillManager.MechanicsSkill) * 3;
            }
        }

        /// <summary>
        /// Gets the general bonus accuracy for the character. This applies to all trap and spell accuracy rolls.
        /// </summary>
        public int StatBonusAccuracy
        {
            get
            {
                return CharacterStatsUtility.GetStatBonusAccuracy(Perception);
            }
        }

        /// <summary>
        /// Gets the Inventory Max Size.
        /// </summary>
        public int InventoryMaxSize
        {
            get
            {
                return GlobalGameSettingsGameData.Instance.PersonalInventorySize;
            }
        }

        /// <summary>
        /// Gets the Max Weapon Sets.
        /// </summary>
        public int MaxWeaponSets
        {
            get
            {
                return GlobalGameSettingsGameData.Instance.BaseWeaponSets + (int)StatusEffectManager.CalculateValueForStat(StatusEffectType.BonusWeaponSets);
            }
        }

        /// <summary>
        /// Gets the Max Quick Slots.
        /// </summary>
        public int MaxQuickSlots
        {
            get
            {
                return GlobalGameSettingsGameData.Instance.BaseQuickbarSize + (int)StatusEffectManager.CalculateValueForStat(StatusEffectType.BonusQuickSlots);
            }
        }

        /// <summary>
        /// Gets the Focus.
        /// </summary>
        public OnyxInt Focus
        {
            get
            {
                return GetAccruedResource(CharacterClass.Cipher);
            }
        }

		/// <summary>
        /// Gets the Max Focus.
        /// </summary>
        public OnyxInt MaxFocus
        {
            get
            {
                FocusTrait focusTrait = AbilityList.FindAbilityByType<FocusTrait>();
                if (focusTrait != null)
                {
                    return focusTrait.GetResourceMax();
                }
                return 0;
            }
        }


		/// <summary>
		/// Gets a bool indicating whether the character is currently flanked.
		/// </summary>
		/// <value>A bool indicating whether the character is currently flanked.</value>
		public bool IsFlanked
		{
			get { return StatusEffectManager.HasStatusEffect(GlobalReferencesGameData.Instance.FlankedAffliction); }
		}

        /// <summary>
        /// Gets the Enemies Needed To Flank.
        /// </summary>
        public int EnemiesNeededToFlank
        {
            get { return (int)(float)StatusEffectManager.CalculateValueForStat(GlobalGameSettingsGameData.Instance.DefaultEnemiesToFlank, StatusEffectType.EnemiesNeededToFlankAdj, null); }
        }


		/// <summary>
		/// Gets the chant radius, considering the character's Intellect attribute. 
		/// </summary>
		/// <returns>The chant radius.</returns>
		public float GetChantRadius(StatBreakdown breakdown = null)
		{
			float baseRadius = StatBreakdown.SetBaseValue(breakdown, AbilitySettingsGameData.Instance.ChantRadius);
			// The area adjustment works on area, so the radius is squared first and the square
			// root is taken at the end. A radius of 2 becomes 4, a 1.5 area multiplier gives 6,
			// and the result is a radius of about 2.45.
			AdjustedValue chantRadius = (AdjustedValue)(baseRadius * baseRadius);
			chantRadius = AdjustEffectArea(chantRadius, null, breakdown: breakdown);
			chantRadius *= StatusEffectManager.CalculateValueForStat(StatusEffectType.ChanterPhraseAoEMult, breakdown);
			return Mathf.Sqrt((float)chantRadius);
		}


		/// <summary>
		/// Gets the Total Recovery time. This is the
		/// combined GUI Wait that occurs after an 
		/// action.
		/// </summary>
		public float TotalRecoveryTime 
		{
			get { return m_totalRecoveryTime; }
		}

        /// <summary>
        /// Gets the idle timer currently on this character.
        /// Idle player characters will speak from time to
        /// time when alone.
        /// </summary>
        public float IdleTimer
        {
            get { return m_idleTimer; }
            set { m_idleTimer = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has
        /// a Change Form status effect.
        /// </summary>
        public bool HasChangeFormEffect
        {
            get { return m_hasChangeFormEffect; }
            set { m_hasChangeFormEffect = value; }
        }
        #region Balance And Hit Calculation Properties

        /// <summary>
        /// Gets the minimum roll to crit for the character. Non-party characters
        /// use the story time value on story time difficulty.
        /// </summary>
        public int MinimumRollToCrit
        {
            get
            {
                if (GameState.Instance && GameState.Instance.IsDifficultyStoryTime && !IsPartyMember)
                {
                    return GlobalGameSettingsGameData.Instance.StoryTimeMinimumRollToCrit;
                }
                else
                {
                    return GlobalGameSettingsGameData.Instance.MinimumRollToCrit;
                }
            }
        }

        /// <summary>
        /// Gets the minimum roll to hit for the character. This value is not altered by 
        /// accuracy bonuses.
        /// </summary>
        public int MinimumRollToHit
        {
            get
            {
                return GlobalGameSettingsGameData.Instance.MinimumRollToHit;
            }
        }

        /// <summary>
        /// Gets the minimum roll to graze for the character. This value is not altered by 
        /// accuracy bonuses.
        /// </summary>
        public int MinimumRollToGraze
        {
            get
            {
                return GlobalGameSettingsGameData.Instance.MinimumRollToGraze;
            }
        }

        /// <summary>
        /// Gets the crit damage multiplier.
        /// </summary>
        public static float CritMultiplier
        {
            get
            {
                return GlobalGameSettingsGameData.Instance.CritDamageMult;
            }
        }

        /// <summary>
        /// Gets the graze damage multiplier.
        /// </summary>
        public static float GrazeMultiplier
        {
            get
            {
                return GlobalGameSettingsGameData.Instance.GrazeDamageMult;
            }
        }
        #endregion

		#region MoveToStatusEffect
		/// <summary>
		/// Gets a value indicating whether or not this character can cast spells or change spells.
		/// </summary>
		/// <value><c>true</c> if this instance can cast spells; otherwise, <c>false</c>.</value>
		public bool CanCastSpells
		{
			get
			{
				return !StatusEffectManager.HasStatusEffectByType(StatusEffectType.DisableSpellcasting) && CurrentGrimoireCooldown <= 0f;
			}
		}

		/// <summary>
		/// Determines whether this instance can see other characters' objectives.
		/// </summary>
		/// <returns><c>true</c> if this instance can detect; otherwise, <c>false</c>.</returns>
		public bool CanDetect
		{
			get{
				return IsPartyMember && !GameUtilities.IsSummon(gameObject);
			}
		}

		/// <summary>
		/// Determines whether this character is invisible.
		/// </summary>
		/// <returns><c>true</c>, if the character is invisible, <c>false</c> otherwise.</returns>
		public bool IsInvisible(bool checkLingerDuration = false)
		{
			//Check The Quick Status Effect
			if (m_invisState > 0)
			{
				return true;
			}

			//Check the Keyword
			if (StatusEffectManager.HasStatusEffectWithKeyword(GlobalReferencesGameData.Instance.InvisibleKeyword))
			{
				return true;
			}

			//check the invisible duration
			if (checkLingerDuration && m_invisibleLingerDuration > 0.0f)
			{
				return true;
			}

			return false;
		}

		public bool ImmuneToParticleEffects
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the max super charges that we allowed per character.
		/// </summary>
		/// <value>The max super charges allowed.</value>
		public int MaxSuperChargesAllowed
		{
			get
			{
				return CharacterProgressionGameData.Instance.GetNumSuperChargesAllowed(Level);
			}
		}


		/// <summary>
        /// Gets the character class title, localized.
        /// </summary>
        public string CharacterClassTitle
        {
            get { return StringTableManager.GetText(StringTableType.Gui, m_classTitleStringID, Gender); }
        }

        /// <summary>
        /// Gets a read-only list of character talents.
        /// </summary>
        public IList<GenericTalentGameData> Talents
        {
            get
            {
                // The read-only wrapper is made once and is a live view of the talent list, so
                // later changes to that list show through it.
                if( m_talentsReadonly == null )
                {
                    m_talentsReadonly = m_talents.AsReadOnly();
                }
                return m_talentsReadonly;
            }
        }
        #endregion

        #region Onyx
        protected override void InitializeDefaultValues()
        {
            base.InitializeDefaultValues();
            for (CharacterClass characterClass = CharacterClass.None; characterClass < CharacterClass.Total; ++characterClass)
            {
                CharacterClassLevelData characterClassLevelData = new CharacterClassLevelData(characterClass);
                if (m_allClassLevelData.ContainsKey(characterClass))
                {
                    m_allClassLevelData[characterClass] = characterClassLevelData;
                }
                else
                {
                    m_allClassLevelData.Add(characterClass, characterClassLevelData);
                }
                // Add throws on a duplicate key, so this relies on the pool dictionary being empty
                // whenever default values are set up, unlike the class level data above it, which
                // tolerates existing keys.
                m_classAbilityPoolPointsUsed.Add(characterClass, 0);
            }
            // The character starts with the classes and levels of its data, once it has data.
            if (!DataReference.IsNullOrEmpty(CharacterStatsData))
            {
                foreach (KeyValuePair<CharacterClass, CharacterClassLevelData> pair in CharacterStatsData.Data.GetAllClassLevelData())
                {
                    m_allClassLevelData[pair.Key] = pair.Value.Copy();
                }
                RecalculateCharacterLevel();
            }
        }

        protected override void Preactivate()
        {
            //Here we want to put initialization logic that should run before handlers that may be set to fire early via script event
            //"Preactivate" mode. So far I've seen some event handler registration and getting of components, or anything that may need
            //to be used by another entity (the umbral shield summon in this case).
            //I suggest putting your initial load data in Start() as it always fires later then awake and may be less likely to cause script
            //execution orders errors.
            base.Preactivate();


            ResourceManager.GetOrAddComponent<AnimationAudioPlayer>(this.gameObject);

            HandleStartingProgression();
        }

        protected override void OnyxValidate()
        {
            base.OnyxValidate();

            NPCAppearance npcAppearance = GetComponent<NPCAppearance>();
            if (npcAppearance)
            {
                npcAppearance.OnValidate();
            }
        }

		// Defined in IGameDataSelectionListener
		public void OnGameDataReferenceSelected()
		{
			NPCAppearance appearance = GetComponent<NPCAppearance>();
			if( appearance )
			{
				appearance.Regenerate();
			}
		}

        protected override void OnyxStart()
        {
            base.OnyxStart();

            // Global abilities are added only when the character was not given starting abilities.
            if (!m_hasStartingAbilities)
            {
                AddGlobalAbilities();
            }

            // Don't play level-up notifications for the starting level.
            m_notifiedLevel = this.Level;

            GameState.OnCombatStart.Subscribe(HandleOnCombatStart);
            GameState.OnCombatEnd.Subscribe(HandleOnCombatEnd);

            if (m_equipment)
            {
                m_equipment.OnEquipmentChanged += HandleOnEquipmentChanged;
            }

            // Can't do attachment disabling when this is set to drawn.
            HandleAttackMeleeAttachment(false);

            BloodGameData BloodData = null;

            // Blood effects come from the creature type when one is set, and otherwise default to
            // the kith blood. The pierce, crush and slash effect prefabs are requested here at
            // start.
            if (!CharacterStatsData.CreatureTypeGD.IsNullOrEmpty())
            {
                BloodData = CharacterStatsData.CreatureTypeGD.BloodData;
            }
            else
            {
                BloodData = GlobalReferencesGameData.Instance.KithBlood;
            }

            if (!string.IsNullOrEmpty(BloodData.PierceEffect))
            {
                ResourceManager.GetEffectsPrefab(BloodData.PierceEffect, BloodData);
            }


            if (!string.IsNullOrEmpty(BloodData.CrushEffect))
            {
                ResourceManager.GetEffectsPrefab(BloodData.CrushEffect, BloodData);
            }


            if (!string.IsNullOrEmpty(BloodData.SlashEffect))
            {
                ResourceManager.GetEffectsPrefab(BloodData.SlashEffect, BloodData);
            }

            if (OnCharacterStatsStart != null)
            {
                OnCharacterStatsStart(this, null);
            }

            // The cached getters begin caching only after this point, so anything above that reads
            // them gets a fresh value.
            m_initialized = true;
        }

        protected override void OnyxEnable()
        {
            if (Speaker != null)
            {
                // Remove it first.  This will allow us to change it's speaker data, etc.
                ConversationManager.RemoveObjectFromActiveSpeakerGuidCache(Speaker.ID, gameObject);
                ConversationManager.AddObjectToActiveSpeakerGuidCache(Speaker.ID, gameObject);
            }

            // OnyxEnable will reinitialize the character stats.  This calls InitializeDefaultValues again and you can lose information.
            base.OnyxEnable();
        }

        protected override void OnyxDisable()
        {
            if (Speaker != null)
            {
                // Prefer this over OnyxEnable so that we dont have to deal with running data twice on editor restarts, etc.
                ConversationManager.RemoveObjectFromActiveSpeakerGuidCache(Speaker.ID, gameObject);
            }
            base.OnyxDisable();
        }

        /// <summary>
        /// Caches the components used by this character and hooks up movement events.
        /// </summary>
        public override void CacheComponents()
        {
            base.CacheComponents();

            // Old mover events are unsubscribed before the mover is fetched again, so calling this
            // repeatedly does not stack handlers.
            if (m_mover)
            {
                m_mover.OnMovementStarted.Unsubscribe(HandleStartsMoving);
                m_mover.OnMovementStopped.Unsubscribe(HandleStopsMoving);
            }

            m_mover = GetComponent<Mover>();
            m_equipment = GetComponent<Equipment>();
            m_scaledContent = GetComponent<ScaledContent>();
            m_aiController = GetComponent<AIController>();
            m_health = GetComponent<Health>();

            if (m_mover)
            {
                m_mover.OnMovementStarted.Subscribe(HandleStartsMoving);
                m_mover.OnMovementStopped.Subscribe(HandleStopsMoving);


                // Moving state handlers run once straight away, so the cached state matches the
                // mover even if it was already moving before the subscription.
                if (m_mover.IsMoving)
                {
                    HandleStartsMoving(m_mover);
                }
                else
                {
                    HandleStopsMoving(m_mover);
                }
            }
        }

        protected override void OnyxDestroy()
        {
            if (AbilityList.IsNotNull())
            {
                AbilityList.Clear();
            }

            m_talents.Clear();

            GameState.OnCombatStart.UnsubscribeSafe(HandleOnCombatStart);
            GameState.OnCombatEnd.UnsubscribeSafe(HandleOnCombatEnd);

            if (m_mover != null)
            {
                m_mover.OnMovementStarted.UnsubscribeSafe(HandleStartsMoving);
                m_mover.OnMovementStopped.UnsubscribeSafe(HandleStopsMoving);
            }

            if (m_statusEffectManager != null)
            {
                m_statusEffectManager.OnStatusEffectsChanged.UnsubscribeSafe(HandleStatusEffectsChanged);
            }


            base.OnyxDestroy();
        }


        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();

            // Advance Detection (if applicable).
            UpdateDetection();

            TrapCooldownTimerUpdate(Time.deltaTime);


            // These timers keep counting down until they go below zero. Negative values mean
            // inactive.
            if (m_weaponSwitchingTimer >= 0.0f)
            {
                m_weaponSwitchingTimer -= Time.deltaTime;
            }

            if (m_interruptTimer >= 0.0f)
            {
                m_interruptTimer -= Time.deltaTime;
            }

            if (m_invisibleLingerDuration >= 0.0f)
            {
                m_invisibleLingerDuration -= Time.deltaTime;
            }

            // The grimoire cooldown is clamped at zero, which keeps CanCastSpells' check against
            // zero exact.
            if (CurrentGrimoireCooldown > 0.0f)
            {
                CurrentGrimoireCooldown -= Time.deltaTime;

                if (CurrentGrimoireCooldown < 0.0f)
                {
                    CurrentGrimoireCooldown = 0.0f;
                }
            }

            // The reset countdown only runs outside combat. When it reaches zero it refills class
            // pools, spell cast counts and empowerment in one go, then pins itself at 0 so the
            // reset fires once per countdown.
            if (!GameState.InCombat && m_perEncounterResetTimer > 0.0f)
            {
                AttackIntroState attackIntroState = null;

                // The current behaviour is read only for a live AI with a non-empty behaviour
                // stack, because a dead or unconscious character's intro state must not hold the
                // timer back.
                if (m_aiController != null && m_aiController.BehaviorStack.BehaviorCount > 0 && !m_health.IsDeadOrUnconscious)
                {
                    attackIntroState = m_aiController.BehaviorStack.CurrentBehavior.CurrentState as AttackIntroState;
                }

                if (attackIntroState == null || attackIntroState.GetRemainingTime() <= 0.0f )        // don't let the post-combat timer run down while someone is still doing a post-combat intro.
                {
                    m_perEncounterResetTimer -= Time.deltaTime;
                    if (m_perEncounterResetTimer <= 0.0f)
                    {
                        ResetClassAbilityPoolPoints();
                        ResetSpellCastCounts();
                        ResetEmpower();
                        m_perEncounterResetTimer = 0.0f;
                    }
                }
            }

            UpdateRecovery();

            // The level-up effect plays only for party members out of combat, after the notify
            // time has passed and while no UI window is open.
            if (!GameState.InCombat && IsPartyMember &&
                (Time.realtimeSinceStartup >= m_notifyLevelUpAt) &&
                LevelUpAvailable() &&
                !SingletonBehavior<UIWindowManager>.Instance.AnyWindowShowing())
            {
                PlayLevelUpEffect();
            }

            if (s_PlayFatigueSoundWhenNotLoading && UISingletonHudWindow<UIInterstitialManager>.Instance != null && !UISingletonHudWindow<UIInterstitialManager>.Instance.WindowActive() && !GameState.IsLoading)
            {
                IEnumerable<PartyMember> partyMembers = SingletonBehavior<PartyManager>.Instance.GetActivePrimaryPartyMembers();
                if (partyMembers != null)
                {
                    List<PartyMember> pmList = new List<PartyMember>();
                    CharacterStats characterStats = null;
                    foreach (PartyMember partyMember in partyMembers)
                    {
                        if (partyMember == null)
                        {
                            continue;
                        }

                        characterStats = partyMember.GetComponent<CharacterStats>();
                        if (characterStats != null && characterStats.GetFatigueLevel() != 0)
                        {
                            pmList.Add(partyMember);
                        }
                    }

                    // Each pass picks a random fatigued member and removes it, so every member
                    // plays at most once. The loop stops early once the shared fatigue sound timer
                    // is above zero, which the played sound may set.
                    while (pmList.Count > 0 && AfflictionData.Instance.TravelFatigueSoundTimer <= 0)
                    {
                        PartyMember pm = OEIRandom.Element(pmList);
                        PlayPartyMemberFatigueSound(pm);
                        pmList.Remove(pm);
                    }

                    if (pmList != null)
                    {
                        pmList.Clear();
                        pmList = null;
                    }
                }

                // The flag is cleared even when no party list was returned, so the fatigue sound
                // check runs at most once per time it is set.
                s_PlayFatigueSoundWhenNotLoading = false;
            }

            for( int i = 0; i < AbilityList.Count; ++i )
            {
                GenericAbility ability = AbilityList[i];

                // Cast queued modal abilities.
                if (ability.GenericAbilityData.IsModal == true)
                {
                    // A modal ability is queued only when its group must always have an active
                    // modal, none is active, and none is already waiting in the modal stack.
                    // Without the queued check, the same ability would be pushed again every
                    // frame.
                    if (ability.Ready && ability.GenericAbilityData.ModalGroup.MustBeActive == true && GetActiveModal(ability.GenericAbilityData.ModalGroup) == null &&
                        m_aiController != null && !m_aiController.ModalStack.IsAbilityQueued(ability.GenericAbilityData.ModalGroup))
                    {
                        ability.HideActivateEffects();
                        m_aiController.ModalStack.Push(ability);
                    }
                }
            }

            if( IsPartyMember && GameCursor.CharacterUnderCursor != null && m_equipment != null )
            {
                PartyMember thisPartyMember = GetComponent<PartyMember>();
                if( thisPartyMember && SingletonBehavior<PartyManager>.Instance.IsSelectedPartyMember(thisPartyMember) )
                {
                    for( int i = 0; i < AbilityList.Abilities.Count; ++i )
                    {
                        FlankingAbility flankingAbility = AbilityList.Abilities[i] as FlankingAbility;
                        if( flankingAbility != null && flankingAbility.CanSneakAttackEnemy(GameCursor.CharacterUnderCursor, m_equipment.PrimaryAttack) )
                        {
                            // Only the plain attack cursor is upgraded, so a cursor already set to
                            // something else for this frame is left alone.
                            if( GameCursor.DesiredCursor == GameCursor.CursorType.Attack )
                            {
                                GameCursor.DesiredCursor = GameCursor.CursorType.AttackAdvantage;
                            }

                            // Not efficient, but this is a very rare case anyway.
                            GameState.PlayerCharacter.WantsAttackAdvantageCursor = true;

                            // One flanking ability that can sneak attack is enough to set the
                            // hint, so the search stops there.
                            break;
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Recalculates the base max health, considering character class and level.
        /// </summary>
        private void RecalculateBaseMaxHealthFromClass(StatBreakdown breakdown = null)
        {
            m_baseMaxHealthFromClassDirty = false;

            float baseMaxHealth = 0;
            float healthPerLevel = 0;

            // Get the number of classes for the average
            int numberOfClasses = this.GetClassCount();
            // If you have a creature type, we'll use that for your values
            if (!CreatureType.IsNullOrEmpty())
            {
                baseMaxHealth = CreatureType.BaseStats.MaxHealth;
                healthPerLevel = CreatureType.BaseStats.HealthPerLevel;
            }
            else if (numberOfClasses == 0)
            {
                baseMaxHealth = 0;
                healthPerLevel = 0;
            }
            else
            {
                // Get the average base health based on the character class(es)
                foreach (var classData in GetAllClassLevelData())
                {
                    CharacterClassGameData gameData = CustomGameDataLookup.GetCharacterClassGameDataObject(classData.Key);

                    if (!gameData.IsNullOrEmpty() && classData.Value.HasClass())
                    {
                        baseMaxHealth += gameData.BaseStats.MaxHealth;
                        healthPerLevel += gameData.BaseStats.HealthPerLevel;
                    }
                }

                // The class totals are averaged over the class count. Classes without game data
                // still count in the divisor. For example, two classes with base health 40 and 30
                // give 35.
                baseMaxHealth /= numberOfClasses;
                healthPerLevel /= numberOfClasses;
            }

            // Use the character's primary class title.
            if (breakdown != null && this.GetClassTitleStringID() >= 0)
            {
                breakdown.OverrideBaseValueString = CharacterClassTitle;
            }

            m_baseMaxHealthFromClass = (AdjustedValue)StatBreakdown.SetBaseValue(breakdown, baseMaxHealth);
            // Level 1 adds nothing. At level 5 with 10 health per level, 40 is added on top of the
            // base.
            m_baseMaxHealthFromClass.Add(StatBreakdown.AddAdditiveBonus(breakdown, (Level - 1) * healthPerLevel, StringTableType.Gui, 373));
        }

        /// <summary>
        /// Gets the base max health, considering character difficulty.
        /// </summary>
        protected float GetBaseMaxHealth(StatBreakdown breakdown = null)
        {
            // Passing a breakdown always forces a rebuild, so the breakdown gets the base and
            // per-level entries; otherwise the cached class value is reused until marked dirty.
            if (m_baseMaxHealthFromClassDirty || breakdown != null)
            {
                RecalculateBaseMaxHealthFromClass(breakdown);
            }

            // The difficulty multiplier is applied on every call, on top of the cached class
            // value, so a difficulty change takes effect without invalidating the cache. The
            // result never drops below 1.
            AdjustedValue baseMaxHealth = m_baseMaxHealthFromClass;
            baseMaxHealth.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, CharacterStatsUtility.GetDifficultyHealthMult(IsPartyMember), GuiStringTable.GetDifficultyDatabaseString(GameState.Option.Difficulty)));
            return Mathf.Max(1f, (float)baseMaxHealth);
        }

        /// <summary>
        /// Gets the power points used.
        /// </summary>
        /// <param name="characterClass">Character class.</param>
        /// <returns>The power points used.</returns>
        public int GetPowerPointsUsed(CharacterClass characterClass)
        {
            int pointsUsed = 0;

            m_classAbilityPoolPointsUsed.TryGetValue(characterClass, out pointsUsed);

            return pointsUsed;
        }

        /// <summary>
        /// Consumes the ability power points.
        /// </summary>
        /// <param name="numPoints">Number points.</param>
        public void ConsumeClassAbilityPoolPoints(CharacterClass characterClass, int numPoints)
        {
            AddClassAbilityPoolPoints(characterClass, -numPoints);
            // Every spend restarts the post-combat refresh countdown, so pools only refill after
            // that much time outside combat with no further spending.
            m_perEncounterResetTimer = GlobalGameSettingsGameData.Instance.PostCombatRefreshTime;
        }

        /// <summary>
        /// Adds the ability power points.
        /// </summary>
        /// <param name="numPoints">Number points.</param>
        public void AddClassAbilityPoolPoints(CharacterClass characterClass, int numPoints)
        {
            // Let's not try to add points if the character doesn't even have a pool for the character's class.
            if (!m_classAbilityPoolPointsUsed.ContainsKey(characterClass))
            {
                return;
            }

            // Points used go down by numPoints and are clamped to the range from 0 to the class
            // pool maximum, so adding points is a refund and consuming is a negative add. With a
            // maximum of 4, 3 used and a refund of 5, the result is 0, not -2. Min over a
            // one-element array is just that maximum.
            m_classAbilityPoolPointsUsed[characterClass] = Mathf.Clamp(m_classAbilityPoolPointsUsed[characterClass] - numPoints, 0, Mathf.Min(new int[] { GetMaxPowerPoolPoints(characterClass) }));

            OnPowerPoolChanged.Trigger(characterClass);
        }

        #endregion
    }
}//END NAMESPACE

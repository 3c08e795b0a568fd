/*
 * Resolves a character's identity data (race, subrace, speaker, gender, level, deity, paladin
 * order) by preferring per-instance override fields and falling back to the shared
 * CharacterStatsData. It also declares the combat, ability, engagement and threat events this
 * character raises. It exposes attacks that fall back to unarmed ones when there is no equipment
 * component, and an experience setter that clamps and then checks for level-up. Difficulty
 * modifiers here change only non-party characters, except the enemy damage multiplier, which
 * depends only on difficulty and the target's health. GetMaxHealth chains base health through
 * multipliers and flat bonuses, recording each into the given breakdown.
 */
using Onyx;
using Game.GameData;
using System;
using UnityEngine;
using System.Linq;

namespace Game
{
    public partial class CharacterStats : OnyxBehavior, IPersistentData, IPersistentDataJson, IDisplayName, IGender, IAbilityTooltipContent, IStatusEffectTarget, IAttacker, IHasCharacterClasses, IGameDataSelectionListener, IGameDataOwner, IIcon, IUniqueID
    {
        /// <summary>
        /// Goes through RaceData, so an override race is honoured too; yields None when neither the
        /// override lookup nor the stats data gives a race object.
        /// </summary>
        public virtual Game.GameData.Race CharacterRace => !(RaceData == null) ? RaceData.Type : Game.GameData.Race.None;

        /// <summary>
        /// Unlike race, the subrace override is read straight from the enum, and None means "no
        /// override", so the stored subrace's Type is used then.
        /// </summary>
        public virtual Game.GameData.Subrace CharacterSubrace =>
            this.OverrideStartingSubrace == Game.GameData.Subrace.None ? CharacterStatsData.Subrace.Type : this.OverrideStartingSubrace;

        public virtual Game.GameData.CreatureTypeGameData CreatureType => CharacterStatsData.CreatureTypeGD;

        public virtual Game.GameData.RaceGameData RaceData
        {
            get
            {
                // An override race is looked up once and cached in m_overrideRaceData; later reads
                // return the cached object without another lookup.
                if (OverrideStartingRace != Game.GameData.Race.None)
                {
                    if (m_overrideRaceData == null)
                    {
                        m_overrideRaceData = CustomGameDataLookup.GetRaceGameDataObject(OverrideStartingRace);
                    }
                    return m_overrideRaceData;
                }
                return CharacterStatsData.Race;
            }
        }

        public virtual Game.GameData.CultureGameData Culture => CharacterStatsData.Culture;

        public virtual Game.GameData.BackgroundGameData Background => CharacterStatsData.Background;

        public virtual Game.GameData.SpeakerGameData Speaker
        {
            get
            {
                // Precedence is: a direct override data object, then the data behind an override
                // reference, then the speaker from the stats data.
                if (!DataObject.IsNullOrEmpty(OverrideStartingSpeakerData))
                {
                    return OverrideStartingSpeakerData;
                }
                if (!DataReference.IsNullOrEmpty(OverrideStartingSpeaker))
                {
                    return OverrideStartingSpeaker.Data;
                }
                return CharacterStatsData.Speaker;
            }
        }

        public virtual int BaseDexterity => CharacterStatsData.BaseDexterity;
        public virtual int BaseMight => CharacterStatsData.BaseMight;
        public virtual int BaseResolve => CharacterStatsData.BaseResolve;

        public virtual int BaseIntellect => CharacterStatsData.BaseIntellect;

        public virtual int BasePerception => CharacterStatsData.BasePerception;
        public virtual int BaseConstitution => CharacterStatsData.BaseConstitution;

        public virtual Game.GameData.PersonalityGameData PersonalityData => CharacterStatsData.Personality;

        public virtual Game.GameData.AnimationAudioEventListGameData AnimationAudioData => CharacterStatsData.AnimationAudioEventList;

        public int BaseLevel
        {
            get
            {
                // Only a positive override counts, so 0 or a negative value falls through to the
                // level stored in the game data.
                if (OverrideStartingLevel > 0)
                {
                    return OverrideStartingLevel;
                }
                return CharacterStatsData.Data.GetCharacterLevel();
            }
        }

        public DeityGameData Deity
        {
            get
            {
                // The 'as' cast gives null when the priest entry's subclass is not a
                // PriestSubClassGameData, which makes the property return DeityGameData.Empty.
                PriestSubClassGameData priestSubClass = m_allClassLevelData[Game.GameData.CharacterClass.Priest].CharacterSubClass as PriestSubClassGameData;
                if (priestSubClass != null)
                {
                    return priestSubClass.Deity;
                }
                return DeityGameData.Empty;
            }
        }
        public PaladinOrderGameData PaladinOrder
        {
            get
            {
                // Same pattern as Deity: a non-paladin subclass object yields
                // PaladinOrderGameData.Empty.
                PaladinSubClassGameData paladinSubClass = m_allClassLevelData[Game.GameData.CharacterClass.Paladin].CharacterSubClass as PaladinSubClassGameData;
                if (paladinSubClass != null)
                {
                    return paladinSubClass.PaladinOrder;
                }
                return PaladinOrderGameData.Empty;
            }
        }

        public virtual Game.GameData.Gender Gender
        {
            get
            {
                // Neuter doubles as the "no override" value, so an override can never force
                // Neuter; with empty stats data the default is Male.
                if (OverrideStartingGender != Game.GameData.Gender.Neuter)
                {
                    return OverrideStartingGender;
                }
                if (CharacterStatsData.IsEmpty())
                {
                    return Game.GameData.Gender.Male;
                }
                return CharacterStatsData.Gender;
            }
        }

        public virtual Game.GameData.CharacterProgressionTableGameData ProgressionTable => CharacterStatsData.CharacterProgressionTable;

        /// <summary>
        /// Static, so one subscription hears this event from every CharacterStats rather than from
        /// a single instance.
        /// </summary>
        public static event EventHandler OnCharacterStatsStart;

        public event EventHandler OnLevelUp;

        public event AbilityEventHandler OnActivateAbility;

        public event CombatEventHandler OnAttackEnter;

        public event CombatEventHandler OnAttackHitFrame;

        public event CombatEventHandler OnAttackHits;

        public event CombatEventHandler OnAttackMiss;

        public event CombatEventHandler OnBeamHits;

        public event CombatEventHandler OnPostDamageDealt;

        public event CombatEventHandler OnPreCalculateDamageDealt;

        public event CombatEventHandler OnPostCalculateDamageDealt;

        public event CombatEventHandler OnDamageDealt;

        public event CombatEventHandler OnKill;

        public event CombatEventHandler OnPreCalculateDamageTaken;

        public event CombatEventHandler OnApplyPenetrationRatio;

        public event CombatEventHandler OnPostCalculateDamageTaken;

        public event CombatEventHandler OnPostIncomingAttackRollCalculated;

        public event DefenseAdjustmentEvent OnDefenseAdjustment;

        public event CombatEventHandler OnEngagement;

        public event CombatEventHandler OnEngagedByOther;

        public event CombatEventHandler OnEngagementBreak;

        public event CombatEventHandler OnEngagementByOtherBroken;

        public event EventHandler OnThreat;

        public event EventHandler OnThreatenedByOther;

        public event EventHandler OnThreatBreak;

        public event EventHandler OnThreatenedByOtherBroken;

        public event EventHandler OnWoundAdded;

        public event AbilityEventHandler OnDeactivateAbility;

        public AttackBase PrimaryUnarmedAttack { get => m_primaryUnarmedAttack; }

        public AttackBase SecondaryUnarmedAttack { get => m_secondaryUnarmedAttack; }

        /// <summary>
        /// With no equipment component the unarmed attack is used; otherwise whatever the equipment
        /// reports, which may differ from the unarmed one.
        /// </summary>
        public AttackBase PrimaryAttack => !(m_equipment != null) ? PrimaryUnarmedAttack : m_equipment.PrimaryAttack;

        public AttackBase SecondaryAttack => !(m_equipment != null) ? SecondaryUnarmedAttack : m_equipment.SecondaryAttack;

        /// <summary>
        /// Uses the current Level, not BaseLevel, so it follows level changes after start.
        /// </summary>
        public int DefenseBonusFromLevel => CharacterStatsUtility.GetDefenseBonusFromLevel(Level);

        public int AccuracyBonusFromLevel => CharacterStatsUtility.GetAccuracyBonusFromLevel(Level);

        public int Experience
        {
            get => m_experience;
            set
            {
                // A value above the maximum obtainable is cut down to it, and CheckNotifyLevelUp
                // runs on every assignment, even when the stored value does not change.
                m_experience = Mathf.Min(value, GetMaxExperienceObtainable());
                CheckNotifyLevelUp();
            }
        }

        public AbilityList AbilityList
        {
            get
            {
                if (m_abilityList == null)
                {
                    // Created lazily: the first read fetches or adds the component on this
                    // GameObject, and later reads reuse the cached reference.
                    m_abilityList = ResourceManager.GetOrAddComponent<AbilityList>(base.gameObject);
                }
                return m_abilityList;
            }
        }

        public bool IsPartyMember { get; set; }

        /// <summary>
        /// The lock is a counter, so any non-zero value, not just 1, counts as locked.
        /// </summary>
        public bool IsEquipmentLocked => m_EquipmentLock != 0;

        /// <summary>
        /// Only non-party characters on the Path of the Damned difficulty get the +15; with no
        /// GameState instance the bonus is 0.
        /// </summary>
        public int DifficultyStatBonus => !GameState.Instance || !GameState.Instance.IsDifficultyPotd || IsPartyMember ? 0 : 15;

        // -- Story Time --
        public float DifficultyLevelMult => !GameState.Instance || !GameState.Instance.IsDifficultyStoryTime || IsPartyMember ? 1 : 0.75f;

        /// <summary>
        /// Story Time makes non-party recovery times 1.5 times as long; everyone else gets 1.
        /// </summary>
        public float DifficultyRecoveryTimeMult => !GameState.Instance || !GameState.Instance.IsDifficultyStoryTime || IsPartyMember ? 1 : 1.5f;

        /// <summary>
        /// Non-party characters on Story Time take -25 accuracy on disengagement attacks.
        /// </summary>
        public int DifficultyDisengagementAccuracyBonus => !GameState.Instance || !GameState.Instance.IsDifficultyStoryTime || IsPartyMember ? 0 : -25;

        /// <summary>
        /// Scales enemy damage on Story Time by the target's remaining health ratio. Tracing the
        /// thresholds: ratio 0.2 gives 0.5, ratio 0.4 gives 0.66, ratio 0.8 gives 0.75. A null
        /// target or any other difficulty gives 1. Party membership of the target is not checked.
        /// </summary>
        public static float GetEnemyDamageMultiplierForDifficulty(Health target)
        {
            if (GameState.Instance && GameState.Instance.IsDifficultyStoryTime)
            {
                if (target)
                {
                    float healthPercent = target.CurrentHealthRatio;
                    if (healthPercent < 0.33f)
                    {
                        return 0.5f;
                    }
                    else if (healthPercent < 0.5f)
                    {
                        return 0.66f;
                    }
                    else
                    {
                        return 0.75f;
                    }
                }
            }
            return 1f;
        }

        /// <summary>
        /// Uses this character's own health ratio, only for non-party characters on Story Time:
        /// ratio 0.2 gives 0.5, ratio 0.4 gives 0.33, ratio 0.5 or higher gives 0.
        /// </summary>
        public float DifficultyHitToCritBonusChance
        {
            get
            {
                if (GameState.Instance && GameState.Instance.IsDifficultyStoryTime && !IsPartyMember)
                {
                    if (m_health.CurrentHealthRatio < 0.33f)
                    {
                        return 0.5f;
                    }
                    else if (m_health.CurrentHealthRatio < 0.5f)
                    {
                        return 0.33f;
                    }
                    else
                    {
                        return 0f;
                    }
                }
                return 0f;
            }
        }

        /// <summary>
        /// Immunity comes either from the stats data flag or from an active NonEngageable status
        /// effect, so it can switch on and off at runtime.
        /// </summary>
        public bool IsImmuneToEngagement => CharacterStatsData.ImmuneToEngagement || StatusEffectManager.HasStatusEffectByType(Game.GameData.StatusEffectType.NonEngageable);

        public bool IsImmuneToAttacks => CharacterStatsData.ImmuneToAttacks;

        /// <summary>
        /// Derived from current Constitution, so attribute changes alter max health through
        /// GetMaxHealth.
        /// </summary>
        public float StatHealthMultiplier => CharacterStatsUtility.GetStatHealthMultiplier(Constitution);

        /// <summary>
        /// Builds max health in order: base value, times the Constitution multiplier, times the
        /// status-effect max-health multiplier, then the injury multiplier via MultiplyPostAdd,
        /// then flat status-effect bonuses. The breakdown is passed to every step so each
        /// contribution is recorded for display.
        /// </summary>
        public float GetMaxHealth(StatBreakdown breakdown)
        {
            AdjustedValue multOfWholeAfter = GetBaseMaxHealth(breakdown);
            multOfWholeAfter.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, StatHealthMultiplier, CustomGameDataLookup.GetAttributeGameDataObject(Game.GameData.AttributeType.Constitution)));

            // Any Status Effect with the max hp scaling value, will increase the max health stat
            multOfWholeAfter.Multiply(this.StatusEffectManager.CalculateValueForStat(Game.GameData.StatusEffectType.MaxHealthMultiplier, breakdown));
            // Unlike the two multipliers before it, the injury multiplier uses MultiplyPostAdd,
            // and its breakdown label comes from a Gui string table entry instead of an attribute
            // object.
            multOfWholeAfter.MultiplyPostAdd(StatBreakdown.AddMultiplicativeBonus(breakdown, InjuryHealthMultiplier, StringTableType.Gui, 3874));
            // Any Status Effect with the max hp bonus value, will increase the max health stat
            multOfWholeAfter.Add(this.StatusEffectManager.CalculateValueForStat(Game.GameData.StatusEffectType.MaxHealth, breakdown));

            // Clamps the total so that even large negative bonuses or multipliers below 1 leave at
            // least 1 max health.
            multOfWholeAfter = Mathf.Max(1f, multOfWholeAfter);
            return multOfWholeAfter;
        }
    }
}

/*
 * Creates gameplay ability objects from their game data and drives their per-frame updates.
 * AllocateAbility validates the data, and InstantiateAbility picks the concrete ability class from
 * the data's runtime type, or from an enum for special generic data. The new ability then gets its
 * owner, is initialized and, by default, is recorded as a weak reference in one static list.
 * Update walks that list each frame unless the game is loading, skipping abilities whose owner is
 * inactive and dropping entries whose ability has been garbage-collected. DeallocateAbility
 * removes an ability from the list, and the static lookups read the shared ability settings.
 */
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Update is the only instance method, and Unity calls it each frame. Every other member, the
    /// ability list included, is static, so each active AbilityManager component updates the same
    /// abilities, once per component per frame.
    /// </summary>
    public class AbilityManager : MonoBehaviour
    {
        #region Properties

        /// <summary>
        /// Shortcut to the AbilitySettingsGameData singleton; each static lookup below reads
        /// through it on every call instead of caching it.
        /// </summary>
        public static AbilitySettingsGameData GlobalSettings
        {
            get
            {
                return AbilitySettingsGameData.Instance;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Walks the list backward so that RemoveAt on a collected entry does not shift entries
        /// still to be visited. An entry whose Target no longer casts to GenericAbility, because
        /// the ability was collected, is removed. A live ability is updated unless it has an owner
        /// that is inactive in the hierarchy; such an ability stays in the list and is skipped this
        /// frame.
        /// </summary>
        private void Update()
        {
            // While loading, no ability is updated and dead entries are not pruned.
            if(GameState.IsLoading)
            {
                return;
            }

            {
                for (int i = (m_abilities.Count - 1); i >= 0; i--)
                {
                    GenericAbility aA = m_abilities[i].Target as GenericAbility;

                    if (aA != null)
                    {
                        // Unity's bool conversion treats a null or destroyed owner as false, so
                        // such abilities are still updated; only an existing but inactive owner
                        // causes a skip.
                        if(aA.Owner && !aA.Owner.activeInHierarchy)
                        {
                            continue;
                        }

                        aA.Update();
                    }
                    else
                    {
                        m_abilities.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search of the settings' NotReadyData array that returns the first entry whose
        /// Value equals val, or null when none matches, so callers must handle null.
        /// </summary>
        public static WhyNotReadyData GetNotReadyData(NotReadyValue val)
        {
            for(int i = 0; i < GlobalSettings.NotReadyData.Length; ++i)
            {
                if (GlobalSettings.NotReadyData[i].Value == val)
                {
                    return GlobalSettings.NotReadyData[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the enum's integer value as an index, so ClassResourceConversionRates must hold one
        /// entry per class in enum order. For example, a class whose value is 3 reads entry 3, and
        /// a value past the end throws.
        /// </summary>
        public static float GetClassResourceConversionRatio(CharacterClass characterClass)
        {
            return GlobalSettings.ClassResourceConversionRates[(int)characterClass].Ratio;
        }

        /// <summary>
        /// Returns null after logging an error for null or empty data, and also returns null when
        /// InstantiateAbility builds nothing. Owner is assigned before InitializeDefaultValues and
        /// Initialize run, so both can see it.
        /// </summary>
        public static GenericAbility AllocateAbility(GenericAbilityGameData abilityData, GameObject owner, bool registerWithAbilityManager = true)
        {
            if (DataObject.IsNullOrEmpty(abilityData))
            {
                Debug.LogError("Attempting to allocate an ability with null or empty GameData.");
                return null;
            }

            GenericAbility ability = InstantiateAbility(abilityData);

            if (ability != null)
            {
                ability.Owner = owner;
                ability.InitializeDefaultValues();
                ability.Initialize();

                if (registerWithAbilityManager)
                {
                    // The list holds only a weak reference, so the caller must keep a strong
                    // reference; once the ability is collected, Update removes its entry.
                    m_abilities.Add(new System.WeakReference(ability));
                }
            }

            return ability;
        }

        /// <summary>
        /// Registers an ability created elsewhere without a duplicate check, so adding the same
        /// ability twice makes Update call it twice per frame.
        /// </summary>
        public static void AddAbility(GenericAbility ability)
        {
            m_abilities.Add(new System.WeakReference(ability));
        }

        /// <summary>
        /// Removes every entry that points at the ability, duplicates included, and prunes any dead
        /// entries it meets; the ability object itself is left untouched. Backward iteration keeps
        /// RemoveAt from skipping entries.
        /// </summary>
        public static void DeallocateAbility(GenericAbility ability)
        {
            if (ability == null)
            {
                Debug.LogError("Attempting to deallocate a null ability.");
                return;
            }

            for (int i = (m_abilities.Count - 1); i >= 0; i--)
            {
                if (m_abilities[i].IsAlive)
                {
                    if (m_abilities[i].Target == ability)
                    {
                        m_abilities.RemoveAt(i);
                    }
                }
                else
                {
                    m_abilities.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Throws on null or empty data instead of returning null; AllocateAbility checks the same
        /// condition first and logs an error there instead.
        /// </summary>
        private static GenericAbility InstantiateAbility(GenericAbilityGameData abilityData)
        {
            if (DataObject.IsNullOrEmpty(abilityData))
            {
                throw new ArgumentNullOrEmptyException("abilityData");
            }

            GenericAbility instance = null;

            // The is operator also matches subclasses, so the first matching branch wins. If one
            // data class derives from another listed here, the order of these checks decides which
            // ability class is built.
            if (abilityData is FinishingBlowAbilityGameData)
            {
                instance = new FinishingBlow();
            }
            else if (abilityData is VengefulDefeatAbilityGameData)
            {
                instance = new VengefulDefeat();
            }
            else if (abilityData is AuraAbilityGameData)
            {
                instance = new AuraAbility();
            }
            else if (abilityData is WeaponAttackAbilityGameData)
            {
                instance = new WeaponAttackAbility();
            }
            else if (abilityData is WeaponFocusAbilityGameData)
            {
                instance = new WeaponFocus();
            }
            else if (abilityData is WeaponSpecializationGameData)
            {
                instance = new WeaponSpecialization();
            }
            else if (abilityData is WeaponTypeSpecializationGameData)
            {
                instance = new WeaponTypeSpecialization();
            }
            else if (abilityData is MinorBlightsAbilityGameData)
            {
                instance = new MinorBlights();
            }
            else if (abilityData is SafeguardAbilityGameData)
            {
                instance = new Safeguard();
            }
            else if (abilityData is GenericAbilityWithExtraAttackOnMissAndEndGameData)
            {
                instance = new GenericAbilityWithExtraAttackOnMissAndEnd();
            }
            else if (abilityData is DrainingTouchAbilityGameData)
            {
                instance = new DrainingTouch();
            }
            else if (abilityData is RiposteAbilityGameData)
            {
                instance = new Riposte();
            }
            else if (abilityData is FlankingAbilityGameData)
            {
                instance = new FlankingAbility();
            }
            else if (abilityData is DeathblowsGameData)
            {
                instance = new Deathblows();
            }
            else if (abilityData is BackStabAbilityGameData)
            {
                instance = new BackStabAbility();
            }
            else if (abilityData is CoordinatedPositioningAbilityGameData)
            {
                instance = new CoordinatedPositioning();
            }
            else if (abilityData is PowderBurnsAbilityGameData)
            {
                instance = new PowderBurns();
            }
            else if (abilityData is RighteousSoulAbilityGameData)
            {
                instance = new RighteousSoul();
            }
            else if (abilityData is WoundsTraitAbilityGameData)
            {
                instance = new WoundsTrait();
            }
            else if (abilityData is EnervatingBlowsAbilityGameData)
            {
                instance = new EnervatingBlows();
            }
            else if (abilityData is MirrorAbilityGameData)
            {
                instance = new MirrorAbility();
            }
            else if (abilityData is GenericAbilityWithPrimaryAttackOverridesGameData)
            {
                instance = new GenericAbilityWithPrimaryAttackOverrides();
            }
            else if (abilityData is TriggeredImmunityAbilityGameData)
            {
                instance = new TriggeredImmunity();
            }
            else if (abilityData is ChantGameData)
            {
                instance = new Chant();
            }
            else if (abilityData is OneStandsAloneAbilityGameData)
            {
                instance = new OneStandsAlone();
            }
            else if (abilityData is HeartOfFuryAbilityGameData)
            {
                instance = new HeartOfFury();
            }
            else if (abilityData is ApplyOnDamageThresholdAbilityGameData)
            {
                instance = new ApplyOnDamageThreshold();
            }
            else if (abilityData is BloodlustAbilityGameData)
            {
                instance = new Bloodlust();
            }
            else if (abilityData is AttackLowestDefenseAbilityGameData)
            {
                instance = new AttackLowestDefenseAbility();
            }
            else if (abilityData is FocusTraitGameData)
            {
                instance = new FocusTrait();
            }
            else if (abilityData is LinkedEffectAbilityGameData)
            {
                instance = new LinkedEffectAbility();
            }
            else if (abilityData is SharedTargetAbilityGameData)
            {
                instance = new SharedTargetAbility();
            }
            else if (abilityData is SpecialGenericAbilityGameData)
            {
                // Special generic data selects its class through an enum rather than a dedicated
                // data subclass. An enum value without a case logs here and leaves instance null,
                // which leads to a second error below and a null return.
                SpecialGenericAbilityType SpecialGenericAbilityType = ((SpecialGenericAbilityGameData)abilityData).SpecialGenericAbilityType;
                switch(SpecialGenericAbilityType)
                {
                    case SpecialGenericAbilityType.BorrowedInstinct:
                        instance = new BorrowedInstinct(); break;
                    case SpecialGenericAbilityType.ChanterTrait:
                        instance = new ChanterTrait(); break;
                    case SpecialGenericAbilityType.CripplingGuard:
                        instance = new CripplingGuard(); break;
                    case SpecialGenericAbilityType.CrucibleOfSuffering:
                        instance = new CrucibleOfSuffering(); break;
                    case SpecialGenericAbilityType.DeepWounds:
                        instance = new DeepWounds(); break;
                    case SpecialGenericAbilityType.Frenzy:
                        instance = new Frenzy(); break;
                    case SpecialGenericAbilityType.GenericAbilityWithPositionSwap:
                        instance = new GenericAbilityWithPositionSwap(); break;
                    case SpecialGenericAbilityType.GrimoireSlam:
                        instance = new GrimoireSlam(); break;
                    case SpecialGenericAbilityType.PsychicBacklashTrait:
                        instance = new PsychicBacklashTrait(); break;
                    case SpecialGenericAbilityType.RootingPain:
                        instance = new RootingPain(); break;
                    case SpecialGenericAbilityType.SoulMirror:
                        instance = new SoulMirror(); break;
                    case SpecialGenericAbilityType.StunningShots:
                        instance = new StunningShots(); break;
                    case SpecialGenericAbilityType.TacticalMeld:
                        instance = new TacticalMeld(); break;
                    case SpecialGenericAbilityType.TriggeredOnDeathAbility:
                        instance = new TriggeredOnDeathAbility(); break;
                    case SpecialGenericAbilityType.Wildstrike:
                        instance = new Wildstrike(); break;
                    case SpecialGenericAbilityType.Blast:
                        instance = new Blast();break;
                    case SpecialGenericAbilityType.SwornEnemy:
                        instance = new SwornEnemyTrait(); break;
                    case SpecialGenericAbilityType.Opportunist:
                        instance = new Opportunist(); break;
                    case SpecialGenericAbilityType.ImmediateReloadAbility:
                        instance = new ImmediateReloadAbility(); break;
                    case SpecialGenericAbilityType.TriggeredOnKillAbility:
                        instance = new TriggeredOnKillAbility(); break;
                    case SpecialGenericAbilityType.PartyAbility:
                        instance = new PartyAuraAbility(); break;
                    default:
                        Debug.LogError("AbilityManager does not support SpecialGenericAbilityType '" + SpecialGenericAbilityType + "'.");
                        break;
                }
            }
            else if(abilityData != null)
            {
                // All data that passed the checks above without matching gets the plain
                // GenericAbility.
                instance = new GenericAbility();
            }

            if(instance != null)
            {
                // The data is attached here, before AllocateAbility sets the owner and initializes
                // the ability.
                instance.GenericAbilityData = abilityData;
            }
            else
            {
                Debug.LogError("Attempting to allocate an ability with an unsupported type: " + abilityData.DebugName + "."); 
            }

            // Requests an effects prefab for each listed visual effect and discards the result;
            // this runs even when no instance was created.
            if (abilityData.VisualEffects != null)
            {
                for(int i = 0; i < abilityData.VisualEffects.Length; i++)
                {
                    ResourceManager.GetEffectsPrefab(abilityData.VisualEffects[i].VisualEffect, abilityData); 
                }
            }

            return instance;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Static and shared by all components; the entries are weak, so the list never keeps an
        /// ability alive.
        /// </summary>
        private static List<System.WeakReference> m_abilities = new List<System.WeakReference>();
        #endregion
    }
}

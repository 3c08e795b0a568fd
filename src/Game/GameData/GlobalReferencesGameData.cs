/*
 * Holds references to shared game data objects (abilities, attacks, afflictions, keywords, gore
 * data, glossary entries, a ship upgrade, an item, a status effect and proficiency display pairs),
 * all supplied by a single GlobalDataReferencesComponent. AssignComponentLinks links that
 * component, falling back to its Empty instance, and each forwarding property reads through it on
 * every call. Instance caches the first loaded record of this type for game code, and Empty offers
 * a placeholder record.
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
    /// Record whose values are read through GlobalDataReferencesComponent.
    /// </summary>
    public class GlobalReferencesGameData : GameDataObject
    {
        /// <summary>
        /// Nothing is linked here; GlobalDataReferencesComponent stays null until
        /// AssignComponentLinks runs, and reading any forwarder before then throws
        /// NullReferenceException.
        /// </summary>
        public GlobalReferencesGameData()
            : base()
        {
        }

        private static GlobalReferencesGameData s_empty;
        /// <summary>
        /// Created on first access, initialised by InitEmptyGameDataObject before it is returned,
        /// and then shared by every caller.
        /// </summary>
        public static GlobalReferencesGameData Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GlobalReferencesGameData();
                    s_empty.InitEmptyGameDataObject();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// Only a non-null lookup result is kept, so once a record is found it is reused for as
        /// long as this static field lives, even if more records of this type load later.
        /// </summary>
        private static GlobalReferencesGameData s_instance;
        /// <summary>
        /// The first loaded record of this type; stays null (and is looked up again) until data is loaded.
        /// </summary>
        public static GlobalReferencesGameData Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = ResourceManager.GetFirstGameDataObject<GlobalReferencesGameData>();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Set only in AssignComponentLinks; afterwards it is the record's own component or
        /// GlobalDataReferencesComponent.Empty.
        /// </summary>
        public GlobalDataReferencesComponent GlobalDataReferencesComponent { get; private set; }

        /// <summary>
        /// Each forwarder reads the component on every call, so relinking the component changes
        /// what all of them return.
        /// </summary>
        public GenericAbilityGameData SecondWindAbility { get { return GlobalDataReferencesComponent.SecondWindAbility; } }
        public ChantGameData EmptyChantAbility { get { return GlobalDataReferencesComponent.EmptyChantAbility; } }
        public GenericAbilityGameData UnarmedProficiencyAbility { get { return GlobalDataReferencesComponent.UnarmedProficiencyAbility; } }
        public AttackBaseGameData NormalUnarmedAttack { get { return GlobalDataReferencesComponent.NormalUnarmedAttack; } }
        public AttackBaseGameData MonkUnarmedAttack { get { return GlobalDataReferencesComponent.MonkUnarmedAttack; } }
        public AfflictionGameData FlankedAffliction { get { return GlobalDataReferencesComponent.FlankedAffliction; } }
        public AfflictionGameData BondedGriefAffliction { get { return GlobalDataReferencesComponent.BondedGriefAffliction; } }
        public AfflictionGameData ProneAffliction { get { return GlobalDataReferencesComponent.ProneAffliction; } }
        public AfflictionGameData FatigueAffliction { get { return GlobalDataReferencesComponent.FatigueAffliction; } }
        public AfflictionGameData MaimedAffliction { get { return GlobalDataReferencesComponent.MaimedAffliction; } }
        public AfflictionGameData SlogZoneAffliction { get { return GlobalDataReferencesComponent.SlogZoneAffliction; } }
        public InjuryList[] DamageTypeInjuries { get { return GlobalDataReferencesComponent.DamageTypeInjuries; } }
        public List<KeywordGameData> InjuryKeywords { get { return GlobalDataReferencesComponent.InjuryKeywords; } }
        public KeywordGameData SpiritshiftKeyword { get { return GlobalDataReferencesComponent.SpiritshiftKeyword; } }
        public KeywordGameData InvisibleKeyword { get { return GlobalDataReferencesComponent.InvisibleKeyword; } }
        public KeywordGameData ImmunityKeyword { get { return GlobalDataReferencesComponent.ImmunityKeyword; } }
        public GibGameData KithGibs { get { return GlobalDataReferencesComponent.KithGibs; } }
        public BloodGameData KithBlood { get { return GlobalDataReferencesComponent.KithBlood; } }
        /// <summary>
        /// DefaultBlood is a String, unlike KithBlood, which is a BloodGameData reference.
        /// </summary>
        public String DefaultBlood { get { return GlobalDataReferencesComponent.DefaultBlood; } }
        public KeywordEffect[] DefaultKeywordEffects { get { return GlobalDataReferencesComponent.DefaultKeywordEffects; } }
        public CharacterSubClassGameData NoneSubclass { get { return GlobalDataReferencesComponent.NoneSubclass; } }
        public GlossaryEntryGameData EmpowerGlossaryEntry { get { return GlobalDataReferencesComponent.EmpowerGlossaryEntry; } }
        public GlossaryEntryGameData MoneyGlossaryEntry { get { return GlobalDataReferencesComponent.MoneyGlossaryEntry; } }
        public KeywordGameData SevereInjuryKeyword { get { return GlobalDataReferencesComponent.SevereInjuryKeyword; } }
        public ShipUpgradeGameData PlayShipDeepWaterUpgrade { get { return GlobalDataReferencesComponent.PlayShipDeepWaterUpgrade; } }
        public MaterialReplacementGameData DefaultGhostMaterialReplacement { get { return GlobalDataReferencesComponent.DefaultGhostMaterialReplacement; } }
        public ItemGameData LockpickReference { get { return GlobalDataReferencesComponent.LockpickReference; } }
        public StatusEffectGameData SummonDurationEffect { get { return GlobalDataReferencesComponent.SummonDurationEffect; } }
        /// <summary>
        /// Each element is a GlobalDataReferencesProfiencyPairStructure, whose Parse discards all
        /// its properties, so the entries carry no values read from JSON.
        /// </summary>
        public GlobalDataReferencesProfiencyPairStructure[] ProfiencyEquippableDisplays { get { return GlobalDataReferencesComponent.ProfiencyEquippableDisplays; } }

        /// <summary>
        /// A missing component is swapped for the shared empty one, so the accessors never see null.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();

            // The as-cast yields null both when no such component exists and when the found object
            // has another type; either case falls to Empty below.
            GlobalDataReferencesComponent = GetComponent(typeof(GlobalDataReferencesComponent)) as GlobalDataReferencesComponent;
            if (GlobalDataReferencesComponent == null)
            {
                // Namespace qualification points at the class's static Empty rather than this
                // class's same-named property.
                GlobalDataReferencesComponent = Game.GameData.GlobalDataReferencesComponent.Empty;
            }
        }
    }
}

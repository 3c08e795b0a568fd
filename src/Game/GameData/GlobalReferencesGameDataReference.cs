/*
 * Gives code a lazily resolved handle to the single game data object that holds globally
 * referenced data: abilities, afflictions, keywords, gibs, subclasses, glossary entries and more.
 * Both the Data property and the component accessor call AssignReference on first use.
 * AssignReference looks the object up by ID through the resource manager and falls back to the
 * shared empty object. Every convenience accessor reads through GlobalDataReferencesComponent, so
 * the first read of any of them triggers that lookup, and later reads reuse the cached m_data.
 */
using Onyx;
using System;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Wrapper to store references to the constantly referenced
    /// gamedataobjects within the code
    /// </summary>
    [Serializable]
    public class GlobalReferencesGameDataReference : GameDataReference
    {
        /// <summary>
        /// Cache of the resolved object. After AssignReference has run, it holds either the object
        /// found for ID or the GlobalReferencesGameData.Empty fallback.
        /// </summary>
        private GlobalReferencesGameData m_data;

        /// <summary>
        /// The one data type this reference accepts. GetDataTypes returns this same static array on
        /// every call, so any write into it would be seen by all instances.
        /// </summary>
        private static Guid[] s_dataTypeIDs = new Guid[1] { new Guid("3d6632b4-8253-4d31-8a1f-7b4bd59545cb") };
        public GlobalReferencesGameDataReference() : base()
        {
        }

        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        /// <summary>
        /// Get the game data object associated with this reference.
        /// </summary>
        /// <returns></returns>
        protected override GameDataObject GetGameDataObject()
        {
            // Routes the base class through Data, so it gets the same lazy lookup and empty
            // fallback as direct callers.
            return Data;
        }

        public GlobalReferencesGameData Data
        {
            get
            {
                // if we already have our data here, return it rather than doing
                // the lookup from the resource manager.
                if (m_data != null)
                {
                    return m_data;
                }

                // if our data is not yet set, try and pull it from the resource
                // manager, the resource manager will return an empty object if
                // the ID doesn't

                AssignReference();

                // return the updated value
                return m_data;
            }
        }

        public override void AssignReference()
        {
            base.AssignReference();

            // The as cast yields null both when no object has this ID and when the object found is
            // of another type. Both cases take the fallback below.
            m_data = ResourceManager.GetGameDataObject(ID) as GlobalReferencesGameData;

            // if we couldn't find a data object based on our ID, use the empty data obj
            if (m_data == null)
            {
                // Substitutes the shared empty object for the failed lookup, so Data does not
                // return the null cast result.
                m_data = GlobalReferencesGameData.Empty;

                // if we're in the editor and the object wasn't found, set ID to
                // empty guid so we get a consistent experience in the editor
                if (Application.isPlaying)
                {
                    // ID is cleared only while Application.isPlaying is true. Outside play mode
                    // the unmatched ID is kept as it was, while m_data still receives the empty
                    // object.
                    ID = Guid.Empty;
                }
            }
        }

        #region Convience Accessors

        /// <summary>
        /// Resolves the data on demand and returns its component. It reads m_data directly rather
        /// than through Data, but the same AssignReference fallback decides which object the
        /// component comes from.
        /// </summary>
        public GlobalDataReferencesComponent GlobalDataReferencesComponent
        {
            get
            {
                // if our data is valid, use it
                // otherwise assign a new reference
                if (m_data != null)
                {
                    return m_data.GlobalDataReferencesComponent;
                }

                // After this call, m_data holds either the looked-up object or the Empty fallback,
                // and the next line reads the component from that object.
                AssignReference();
                return m_data.GlobalDataReferencesComponent;
            }
        }

        // SecondWind
        public GenericAbilityGameData SecondWindAbility { get { return GlobalDataReferencesComponent.SecondWindAbility; } }
        /// <summary>
        /// Each accessor pair in this region exposes a referenced object and its Guid. Both are
        /// read from the component on every call, and no value is cached at this level beyond
        /// m_data.
        /// </summary>
        public Guid SecondWindAbilityID { get { return GlobalDataReferencesComponent.SecondWindAbilityID; } }
        // EmptyChant
        public ChantGameData EmptyChantAbility { get { return GlobalDataReferencesComponent.EmptyChantAbility; } }
        public Guid EmptyChantAbilityID { get { return GlobalDataReferencesComponent.EmptyChantAbilityID; } }
        // Unarmed Proficiency
        public GenericAbilityGameData UnarmedProficiencyAbility { get { return GlobalDataReferencesComponent.UnarmedProficiencyAbility; } }
        public Guid UnarmedProficiencyAbilityID { get { return GlobalDataReferencesComponent.UnarmedProficiencyAbilityID; } }
        // Normal Unarmed Attack
        public AttackBaseGameData NormalUnarmedAttack { get { return GlobalDataReferencesComponent.NormalUnarmedAttack; } }
        public Guid NormalUnarmedAttackID { get { return GlobalDataReferencesComponent.NormalUnarmedAttackID; } }
        // Monk Unarmed Attack
        public AttackBaseGameData MonkUnarmedAttack { get { return GlobalDataReferencesComponent.MonkUnarmedAttack; } }
        public Guid MonkUnarmedAttackID { get { return GlobalDataReferencesComponent.MonkUnarmedAttackID; } }
        // Flanked
        public AfflictionGameData FlankedAffliction { get { return GlobalDataReferencesComponent.FlankedAffliction; } }
        public Guid FlankedAfflictionID { get { return GlobalDataReferencesComponent.FlankedAfflictionID; } }
        // BondedGrief
        public AfflictionGameData BondedGriefAffliction { get { return GlobalDataReferencesComponent.BondedGriefAffliction; } }
        public Guid BondedGriefAfflictionID { get { return GlobalDataReferencesComponent.BondedGriefAfflictionID; } }
        // Prone
        public AfflictionGameData ProneAffliction { get { return GlobalDataReferencesComponent.ProneAffliction; } }
        public Guid ProneAfflictionID { get { return GlobalDataReferencesComponent.ProneAfflictionID; } }
        // Fatigue
        public AfflictionGameData FatigueAffliction { get { return GlobalDataReferencesComponent.FatigueAffliction; } }
        public Guid FatigueAfflictionID { get { return GlobalDataReferencesComponent.FatigueAfflictionID; } }
        // Maimed
        public AfflictionGameData MaimedAffliction { get { return GlobalDataReferencesComponent.MaimedAffliction; } }
        public Guid MaimedAfflictionID { get { return GlobalDataReferencesComponent.MaimedAfflictionID; } }
        // Slogged
        public AfflictionGameData SlogZoneAffliction { get { return GlobalDataReferencesComponent.SlogZoneAffliction; } }
        public Guid SlogZoneAfflictionID { get { return GlobalDataReferencesComponent.SlogZoneAfflictionID; } }
        // Injuries
        public InjuryList[] DamageTypeInjuries { get { return GlobalDataReferencesComponent.DamageTypeInjuries; } }
        // Injury Key Words
        public System.Collections.Generic.List<KeywordGameData> InjuryKeywords { get { return GlobalDataReferencesComponent.InjuryKeywords; } }
        // Spiritshift
        public KeywordGameData SpiritshiftKeyword { get { return GlobalDataReferencesComponent.SpiritshiftKeyword; } }
        public Guid SpiritshiftKeywordID { get { return GlobalDataReferencesComponent.SpiritshiftKeywordID; } }
        // Invisible
        public KeywordGameData InvisibleKeyword { get { return GlobalDataReferencesComponent.InvisibleKeyword; } }
        public Guid InvisibleKeywordID { get { return GlobalDataReferencesComponent.InvisibleKeywordID; } }
        // Immunity
        public KeywordGameData ImmunityKeyword { get { return GlobalDataReferencesComponent.ImmunityKeyword; } }
        public Guid ImmunityKeywordID { get { return GlobalDataReferencesComponent.ImmunityKeywordID; } }
        // Kith Gibs
        public GibGameData KithGibs { get { return GlobalDataReferencesComponent.KithGibs; } }
        public Guid KithGibsID { get { return GlobalDataReferencesComponent.KithGibsID; } }
        /// <summary>
        /// Blood data sits beside the kith gibs and is also exposed as an object plus its ID.
        /// </summary>
        public BloodGameData KithBlood { get { return GlobalDataReferencesComponent.KithBlood; } }
        public Guid KithBloodID { get { return GlobalDataReferencesComponent.KithBloodID; } }
        // Default Blood
        public String DefaultBlood { get { return GlobalDataReferencesComponent.DefaultBlood; } }
        // Default Keyword Effects
        public KeywordEffect[] DefaultKeywordEffects { get { return GlobalDataReferencesComponent.DefaultKeywordEffects; } }
        // SubClasses
        public CharacterSubClassGameData NoneSubclass { get { return GlobalDataReferencesComponent.NoneSubclass; } }
        public Guid NoneSubclassID { get { return GlobalDataReferencesComponent.NoneSubclassID; } }
        // Empower Glossary Entry
        public GlossaryEntryGameData EmpowerGlossaryEntry { get { return GlobalDataReferencesComponent.EmpowerGlossaryEntry; } }
        public Guid EmpowerGlossaryEntryID { get { return GlobalDataReferencesComponent.EmpowerGlossaryEntryID; } }
        // Currency Glossary Entry
        public GlossaryEntryGameData MoneyGlossaryEntry { get { return GlobalDataReferencesComponent.MoneyGlossaryEntry; } }
        public Guid MoneyGlossaryEntryID { get { return GlobalDataReferencesComponent.MoneyGlossaryEntryID; } }
        /// <summary>
        /// Unlike InjuryKeywords, which returns the whole list, this pair gives one keyword and its
        /// ID.
        /// </summary>
        public KeywordGameData SevereInjuryKeyword { get { return GlobalDataReferencesComponent.SevereInjuryKeyword; } }
        public Guid SevereInjuryKeywordID { get { return GlobalDataReferencesComponent.SevereInjuryKeywordID; } }
        // play ship upgrades
        public ShipUpgradeGameData PlayShipDeepWaterUpgrade { get { return GlobalDataReferencesComponent.PlayShipDeepWaterUpgrade; } }
        public Guid PlayShipDeepWaterUpgradeID { get { return GlobalDataReferencesComponent.PlayShipDeepWaterUpgradeID; } }

        /// <summary>
        /// The ghost material replacement, lockpick item and summon duration effect below follow
        /// the same object-plus-ID pattern.
        /// </summary>
        public MaterialReplacementGameData DefaultGhostMaterialReplacement { get { return GlobalDataReferencesComponent.DefaultGhostMaterialReplacement; } }
        public Guid DefaultGhostMaterialReplacementID { get { return GlobalDataReferencesComponent.DefaultGhostMaterialReplacementID; } }

        public ItemGameData LockpickReference { get { return GlobalDataReferencesComponent.LockpickReference; } }
        public Guid LockpickReferenceID { get { return GlobalDataReferencesComponent.LockpickReferenceID; } }

        public StatusEffectGameData SummonDurationEffect { get { return GlobalDataReferencesComponent.SummonDurationEffect; } }
        public Guid SummonDurationEffectID { get { return GlobalDataReferencesComponent.SummonDurationEffectID; } }

        /// <summary>
        /// The only accessor in this region that returns an array of pairs with no matching ID
        /// property.
        /// </summary>
        public GlobalDataReferencesProfiencyPairStructure[] ProfiencyEquippableDisplays {  get {  return GlobalDataReferencesComponent.ProfiencyEquippableDisplays; } }
        #endregion
    }
}

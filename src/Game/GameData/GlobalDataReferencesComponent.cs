/*
 * Holds game-wide links to single records plus arrays of injury lists, keyword effects and
 * proficiency display pairs. The single records cover second wind, unarmed attacks, afflictions,
 * keywords, gibs and blood, the none subclass, glossary entries, a ship upgrade, a ghost material,
 * a lockpick item and a summon duration effect. Parse reads only IDs, one string and nested arrays
 * from JSON. UpdateReferences then turns each ID into a record from an IGameDataProvider, so it
 * must run after Parse. Every single link falls back to its type's shared Empty on a miss, while
 * unresolved injury keywords are dropped instead.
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
    /// Parsed part of a GlobalDataReferences record: the values its record and references read.
    /// </summary>
    public class GlobalDataReferencesComponent : GameDataComponent
    {
        private static GlobalDataReferencesComponent s_empty;
        /// <summary>
        /// Built on first access through InitEmptyComponent rather than Parse, so its ID properties
        /// stay Guid.Empty and its arrays are empty. Every caller gets this same instance.
        /// </summary>
        public static GlobalDataReferencesComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GlobalDataReferencesComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public GlobalDataReferencesComponent()
        {
        }

        /// <summary>
        /// Each record property pairs with an ID property. Parse sets only the ID, and the record
        /// is either preset to the type's Empty or filled by UpdateReferences.
        /// </summary>
        public GenericAbilityGameData SecondWindAbility { get; private set; }
        public Guid SecondWindAbilityID { get; private set; }
        public ChantGameData EmptyChantAbility { get; private set; }
        public Guid EmptyChantAbilityID { get; private set; }
        public GenericAbilityGameData UnarmedProficiencyAbility { get; private set; }
        public Guid UnarmedProficiencyAbilityID { get; private set; }
        public AttackBaseGameData NormalUnarmedAttack { get; private set; }
        public Guid NormalUnarmedAttackID { get; private set; }
        public AttackBaseGameData MonkUnarmedAttack { get; private set; }
        public Guid MonkUnarmedAttackID { get; private set; }
        /// <summary>
        /// Each affliction ID is looked up on its own, so any subset can be missing without
        /// affecting the others.
        /// </summary>
        public AfflictionGameData FlankedAffliction { get; private set; }
        public Guid FlankedAfflictionID { get; private set; }
        public AfflictionGameData BondedGriefAffliction { get; private set; }
        public Guid BondedGriefAfflictionID { get; private set; }
        public AfflictionGameData ProneAffliction { get; private set; }
        public Guid ProneAfflictionID { get; private set; }
        public AfflictionGameData FatigueAffliction { get; private set; }
        public Guid FatigueAfflictionID { get; private set; }
        public AfflictionGameData MaimedAffliction { get; private set; }
        public Guid MaimedAfflictionID { get; private set; }
        public AfflictionGameData SlogZoneAffliction { get; private set; }
        public Guid SlogZoneAfflictionID { get; private set; }
        /// <summary>
        /// Structures that hold their own links. They are resolved by calling UpdateReferences on
        /// each element, not by an ID lookup here.
        /// </summary>
        public InjuryList[] DamageTypeInjuries { get; private set; }
        /// <summary>
        /// Resolved from InjuryKeywordsIDs. Only IDs that resolve are kept, so its count can be
        /// lower than the ID count.
        /// </summary>
        public List<KeywordGameData> InjuryKeywords { get; private set; }
        public List<Guid> InjuryKeywordsIDs { get; private set; }
        /// <summary>
        /// The four single keyword links (Spiritshift, Invisible, Immunity, SevereInjury) fall back
        /// to KeywordGameData.Empty, unlike InjuryKeywords.
        /// </summary>
        public KeywordGameData SpiritshiftKeyword { get; private set; }
        public Guid SpiritshiftKeywordID { get; private set; }
        public KeywordGameData InvisibleKeyword { get; private set; }
        public Guid InvisibleKeywordID { get; private set; }
        public KeywordGameData ImmunityKeyword { get; private set; }
        public Guid ImmunityKeywordID { get; private set; }
        public GibGameData KithGibs { get; private set; }
        public Guid KithGibsID { get; private set; }
        public BloodGameData KithBlood { get; private set; }
        public Guid KithBloodID { get; private set; }
        /// <summary>
        /// Plain string that is never resolved. InitEmptyComponent does not set it, so on a new
        /// component it is null until the data provides it.
        /// </summary>
        public string DefaultBlood { get; private set; }
        public KeywordEffect[] DefaultKeywordEffects { get; private set; }
        public CharacterSubClassGameData NoneSubclass { get; private set; }
        public Guid NoneSubclassID { get; private set; }
        public GlossaryEntryGameData EmpowerGlossaryEntry { get; private set; }
        public Guid EmpowerGlossaryEntryID { get; private set; }
        public GlossaryEntryGameData MoneyGlossaryEntry { get; private set; }
        public Guid MoneyGlossaryEntryID { get; private set; }
        public KeywordGameData SevereInjuryKeyword { get; private set; }
        public Guid SevereInjuryKeywordID { get; private set; }
        public ShipUpgradeGameData PlayShipDeepWaterUpgrade { get; private set; }
        public Guid PlayShipDeepWaterUpgradeID { get; private set; }
        public MaterialReplacementGameData DefaultGhostMaterialReplacement { get; private set; }
        public Guid DefaultGhostMaterialReplacementID { get; private set; }
        /// <summary>
        /// Typed as ItemGameData, so any item record stored under that ID is accepted.
        /// </summary>
        public ItemGameData LockpickReference { get; private set; }
        public Guid LockpickReferenceID { get; private set; }
        public StatusEffectGameData SummonDurationEffect { get; private set; }
        public Guid SummonDurationEffectID { get; private set; }
        /// <summary>
        /// The JSON key in Parse uses the same spelling, but as a separate literal. Renaming the
        /// property alone does not change which key is read.
        /// </summary>
        public GlobalDataReferencesProfiencyPairStructure[] ProfiencyEquippableDisplays { get; private set; }

        /// <summary>
        /// Must follow Parse, because it reads the ID properties and walks the arrays, which are
        /// null until Parse or InitEmptyComponent sets them. Calling it again re-resolves every
        /// link from the current IDs and replaces the records set earlier.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // The as cast turns a record of another type into null. A wrong-typed ID and a missing
            // ID therefore both end in the Empty fallback.
            SecondWindAbility = gameDataManager.GetGameDataObject(SecondWindAbilityID) as GenericAbilityGameData;
            // Example: if SecondWindAbilityID is Guid.Empty and no record has that ID,
            // SecondWindAbility becomes GenericAbilityGameData.Empty instead of null, so readers
            // need no null check.
            if (SecondWindAbility == null)
            {
                SecondWindAbility = Game.GameData.GenericAbilityGameData.Empty;
            }
            // The chant link is typed ChantGameData and falls back to ChantGameData.Empty, not to
            // the generic ability's Empty.
            EmptyChantAbility = gameDataManager.GetGameDataObject(EmptyChantAbilityID) as ChantGameData;
            if (EmptyChantAbility == null)
            {
                EmptyChantAbility = Game.GameData.ChantGameData.Empty;
            }
            UnarmedProficiencyAbility = gameDataManager.GetGameDataObject(UnarmedProficiencyAbilityID) as GenericAbilityGameData;
            if (UnarmedProficiencyAbility == null)
            {
                UnarmedProficiencyAbility = Game.GameData.GenericAbilityGameData.Empty;
            }
            // Both unarmed attacks share the type AttackBaseGameData, so two missing attacks end
            // up as the very same AttackBaseGameData.Empty object.
            NormalUnarmedAttack = gameDataManager.GetGameDataObject(NormalUnarmedAttackID) as AttackBaseGameData;
            if (NormalUnarmedAttack == null)
            {
                NormalUnarmedAttack = Game.GameData.AttackBaseGameData.Empty;
            }
            MonkUnarmedAttack = gameDataManager.GetGameDataObject(MonkUnarmedAttackID) as AttackBaseGameData;
            if (MonkUnarmedAttack == null)
            {
                MonkUnarmedAttack = Game.GameData.AttackBaseGameData.Empty;
            }
            // The six afflictions all fall back to the one shared AfflictionGameData.Empty, so two
            // missing affliction links are equal by reference.
            FlankedAffliction = gameDataManager.GetGameDataObject(FlankedAfflictionID) as AfflictionGameData;
            if (FlankedAffliction == null)
            {
                FlankedAffliction = Game.GameData.AfflictionGameData.Empty;
            }
            BondedGriefAffliction = gameDataManager.GetGameDataObject(BondedGriefAfflictionID) as AfflictionGameData;
            if (BondedGriefAffliction == null)
            {
                BondedGriefAffliction = Game.GameData.AfflictionGameData.Empty;
            }
            ProneAffliction = gameDataManager.GetGameDataObject(ProneAfflictionID) as AfflictionGameData;
            if (ProneAffliction == null)
            {
                ProneAffliction = Game.GameData.AfflictionGameData.Empty;
            }
            FatigueAffliction = gameDataManager.GetGameDataObject(FatigueAfflictionID) as AfflictionGameData;
            if (FatigueAffliction == null)
            {
                FatigueAffliction = Game.GameData.AfflictionGameData.Empty;
            }
            MaimedAffliction = gameDataManager.GetGameDataObject(MaimedAfflictionID) as AfflictionGameData;
            if (MaimedAffliction == null)
            {
                MaimedAffliction = Game.GameData.AfflictionGameData.Empty;
            }
            SlogZoneAffliction = gameDataManager.GetGameDataObject(SlogZoneAfflictionID) as AfflictionGameData;
            if (SlogZoneAffliction == null)
            {
                SlogZoneAffliction = Game.GameData.AfflictionGameData.Empty;
            }
            // Each injury list resolves its own links with the same provider, in array order.
            for (int i = 0; i < DamageTypeInjuries.Length; ++i)
            {
                DamageTypeInjuries[i].UpdateReferences(gameDataManager);
            }
            // A new list is built on every call, sized for all IDs, so results from an earlier
            // call are not reused or appended to.
            InjuryKeywords = new List<KeywordGameData>(InjuryKeywordsIDs.Count);
            for (int i = 0; i < InjuryKeywordsIDs.Count; ++i)
            {
                // Unlike the single links, a miss here adds nothing. With three IDs of which one
                // does not resolve to a KeywordGameData, the list ends with two entries, in the
                // order of the remaining IDs.
                KeywordGameData gameDataObject = gameDataManager.GetGameDataObject(InjuryKeywordsIDs[i]) as KeywordGameData;
                if (gameDataObject != null)
                {
                    InjuryKeywords.Add(gameDataObject);
                }
            }
            SpiritshiftKeyword = gameDataManager.GetGameDataObject(SpiritshiftKeywordID) as KeywordGameData;
            if (SpiritshiftKeyword == null)
            {
                SpiritshiftKeyword = Game.GameData.KeywordGameData.Empty;
            }
            InvisibleKeyword = gameDataManager.GetGameDataObject(InvisibleKeywordID) as KeywordGameData;
            if (InvisibleKeyword == null)
            {
                InvisibleKeyword = Game.GameData.KeywordGameData.Empty;
            }
            ImmunityKeyword = gameDataManager.GetGameDataObject(ImmunityKeywordID) as KeywordGameData;
            if (ImmunityKeyword == null)
            {
                ImmunityKeyword = Game.GameData.KeywordGameData.Empty;
            }
            // Gibs and blood resolve to GibGameData and BloodGameData. The DefaultBlood string is
            // separate and is not touched here.
            KithGibs = gameDataManager.GetGameDataObject(KithGibsID) as GibGameData;
            if (KithGibs == null)
            {
                KithGibs = Game.GameData.GibGameData.Empty;
            }
            KithBlood = gameDataManager.GetGameDataObject(KithBloodID) as BloodGameData;
            if (KithBlood == null)
            {
                KithBlood = Game.GameData.BloodGameData.Empty;
            }
            // Keyword effects resolve their own links, and the loop needs the array to be
            // non-null.
            for (int i = 0; i < DefaultKeywordEffects.Length; ++i)
            {
                DefaultKeywordEffects[i].UpdateReferences(gameDataManager);
            }
            NoneSubclass = gameDataManager.GetGameDataObject(NoneSubclassID) as CharacterSubClassGameData;
            if (NoneSubclass == null)
            {
                NoneSubclass = Game.GameData.CharacterSubClassGameData.Empty;
            }
            // Both glossary links fall back to the same shared GlossaryEntryGameData.Empty.
            EmpowerGlossaryEntry = gameDataManager.GetGameDataObject(EmpowerGlossaryEntryID) as GlossaryEntryGameData;
            if (EmpowerGlossaryEntry == null)
            {
                EmpowerGlossaryEntry = Game.GameData.GlossaryEntryGameData.Empty;
            }
            MoneyGlossaryEntry = gameDataManager.GetGameDataObject(MoneyGlossaryEntryID) as GlossaryEntryGameData;
            if (MoneyGlossaryEntry == null)
            {
                MoneyGlossaryEntry = Game.GameData.GlossaryEntryGameData.Empty;
            }
            SevereInjuryKeyword = gameDataManager.GetGameDataObject(SevereInjuryKeywordID) as KeywordGameData;
            if (SevereInjuryKeyword == null)
            {
                SevereInjuryKeyword = Game.GameData.KeywordGameData.Empty;
            }
            PlayShipDeepWaterUpgrade = gameDataManager.GetGameDataObject(PlayShipDeepWaterUpgradeID) as ShipUpgradeGameData;
            if (PlayShipDeepWaterUpgrade == null)
            {
                PlayShipDeepWaterUpgrade = Game.GameData.ShipUpgradeGameData.Empty;
            }
            // The ghost material falls back to MaterialReplacementGameData.Empty. As with every
            // link here, the fallback is the shared object, not a fresh copy.
            DefaultGhostMaterialReplacement = gameDataManager.GetGameDataObject(DefaultGhostMaterialReplacementID) as MaterialReplacementGameData;
            if (DefaultGhostMaterialReplacement == null)
            {
                DefaultGhostMaterialReplacement = Game.GameData.MaterialReplacementGameData.Empty;
            }
            LockpickReference = gameDataManager.GetGameDataObject(LockpickReferenceID) as ItemGameData;
            if (LockpickReference == null)
            {
                LockpickReference = Game.GameData.ItemGameData.Empty;
            }
            // A record of another type under this ID also ends in StatusEffectGameData.Empty,
            // because of the as cast.
            SummonDurationEffect = gameDataManager.GetGameDataObject(SummonDurationEffectID) as StatusEffectGameData;
            if (SummonDurationEffect == null)
            {
                SummonDurationEffect = Game.GameData.StatusEffectGameData.Empty;
            }
            // Proficiency display pairs resolve their own links. This loop needs
            // ProfiencyEquippableDisplays to be non-null, which Parse or InitEmptyComponent
            // ensures.
            for (int i = 0; i < ProfiencyEquippableDisplays.Length; ++i)
            {
                ProfiencyEquippableDisplays[i].UpdateReferences(gameDataManager);
            }
        }

        /// <summary>
        /// Sets every record link to its type's Empty and every collection to an empty one, so a
        /// component that is parsed but never updated still has no null links or arrays. ID
        /// properties and DefaultBlood are not reset here.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            SecondWindAbility = Game.GameData.GenericAbilityGameData.Empty;
            EmptyChantAbility = Game.GameData.ChantGameData.Empty;
            UnarmedProficiencyAbility = Game.GameData.GenericAbilityGameData.Empty;
            NormalUnarmedAttack = Game.GameData.AttackBaseGameData.Empty;
            MonkUnarmedAttack = Game.GameData.AttackBaseGameData.Empty;
            FlankedAffliction = Game.GameData.AfflictionGameData.Empty;
            BondedGriefAffliction = Game.GameData.AfflictionGameData.Empty;
            ProneAffliction = Game.GameData.AfflictionGameData.Empty;
            FatigueAffliction = Game.GameData.AfflictionGameData.Empty;
            MaimedAffliction = Game.GameData.AfflictionGameData.Empty;
            SlogZoneAffliction = Game.GameData.AfflictionGameData.Empty;
            DamageTypeInjuries = new InjuryList[0];
            // Both lists start empty, so UpdateReferences can walk InjuryKeywordsIDs even when the
            // data has no such key.
            InjuryKeywordsIDs = new List<Guid>();
            InjuryKeywords = new List<KeywordGameData>();
            SpiritshiftKeyword = Game.GameData.KeywordGameData.Empty;
            InvisibleKeyword = Game.GameData.KeywordGameData.Empty;
            ImmunityKeyword = Game.GameData.KeywordGameData.Empty;
            KithGibs = Game.GameData.GibGameData.Empty;
            KithBlood = Game.GameData.BloodGameData.Empty;
            DefaultKeywordEffects = new KeywordEffect[0];
            NoneSubclass = Game.GameData.CharacterSubClassGameData.Empty;
            EmpowerGlossaryEntry = Game.GameData.GlossaryEntryGameData.Empty;
            MoneyGlossaryEntry = Game.GameData.GlossaryEntryGameData.Empty;
            SevereInjuryKeyword = Game.GameData.KeywordGameData.Empty;
            PlayShipDeepWaterUpgrade = Game.GameData.ShipUpgradeGameData.Empty;
            DefaultGhostMaterialReplacement = Game.GameData.MaterialReplacementGameData.Empty;
            LockpickReference = Game.GameData.ItemGameData.Empty;
            SummonDurationEffect = Game.GameData.StatusEffectGameData.Empty;
            ProfiencyEquippableDisplays = new GlobalDataReferencesProfiencyPairStructure[0];
        }

        /// <summary>
        /// Calls InitEmptyComponent first, so a second parse into the same component drops arrays
        /// and resolved links from the earlier parse. The ID properties, however, keep their
        /// earlier values for keys the new data leaves out.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            // Reads property by property until the EndObject that closes this component.
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("SecondWindAbilityID"))
                    {
                        // new Guid throws ArgumentNullException if the value is JSON null and
                        // FormatException if the string is not a GUID. A bad ID therefore stops
                        // the parse instead of falling back to Empty.
                        SecondWindAbilityID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("EmptyChantAbilityID"))
                    {
                        EmptyChantAbilityID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("UnarmedProficiencyAbilityID"))
                    {
                        UnarmedProficiencyAbilityID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("NormalUnarmedAttackID"))
                    {
                        NormalUnarmedAttackID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("MonkUnarmedAttackID"))
                    {
                        MonkUnarmedAttackID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("FlankedAfflictionID"))
                    {
                        FlankedAfflictionID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("BondedGriefAfflictionID"))
                    {
                        BondedGriefAfflictionID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ProneAfflictionID"))
                    {
                        ProneAfflictionID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("FatigueAfflictionID"))
                    {
                        FatigueAfflictionID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("MaimedAfflictionID"))
                    {
                        MaimedAfflictionID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("SlogZoneAfflictionID"))
                    {
                        SlogZoneAfflictionID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DamageTypeInjuries"))
                    {
                        // Nested arrays are read by GameDataObject.ParseArray. The references
                        // inside their elements are resolved later in UpdateReferences.
                        DamageTypeInjuries = GameDataObject.ParseArray<InjuryList>(jsonReader);
                    }
                    else if (propertyName.Equals("InjuryKeywordsIDs"))
                    {
                        // ParseGuidArray replaces the empty ID list set by InitEmptyComponent.
                        // InjuryKeywords itself is rebuilt only by UpdateReferences.
                        InjuryKeywordsIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("SpiritshiftKeywordID"))
                    {
                        SpiritshiftKeywordID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("InvisibleKeywordID"))
                    {
                        InvisibleKeywordID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ImmunityKeywordID"))
                    {
                        ImmunityKeywordID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("KithGibsID"))
                    {
                        KithGibsID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("KithBloodID"))
                    {
                        KithBloodID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DefaultBlood"))
                    {
                        // Stored as read, with no ID lookup and no fallback.
                        DefaultBlood = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("DefaultKeywordEffects"))
                    {
                        DefaultKeywordEffects = GameDataObject.ParseArray<KeywordEffect>(jsonReader);
                    }
                    else if (propertyName.Equals("NoneSubclassID"))
                    {
                        NoneSubclassID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("EmpowerGlossaryEntryID"))
                    {
                        EmpowerGlossaryEntryID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("MoneyGlossaryEntryID"))
                    {
                        MoneyGlossaryEntryID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("SevereInjuryKeywordID"))
                    {
                        SevereInjuryKeywordID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("PlayShipDeepWaterUpgradeID"))
                    {
                        PlayShipDeepWaterUpgradeID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DefaultGhostMaterialReplacementID"))
                    {
                        DefaultGhostMaterialReplacementID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("LockpickReferenceID"))
                    {
                        LockpickReferenceID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("SummonDurationEffectID"))
                    {
                        SummonDurationEffectID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ProfiencyEquippableDisplays"))
                    {
                        ProfiencyEquippableDisplays = GameDataObject.ParseArray<GlobalDataReferencesProfiencyPairStructure>(jsonReader);
                    }
                    else
                    {
                        // An unknown key does not end the parse, so data with extra fields still
                        // loads.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returns at the EndObject of this component. If the reader runs out first,
                    // the loop ends and the component keeps whatever was read.
                    return;
                }
            }
        }
    }
}

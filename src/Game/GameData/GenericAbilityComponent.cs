/*
 * Holds the data-driven definition of a generic ability. That covers text IDs, icon, usage
 * settings, flags, three prerequisite sets, level scaling, status effects, visual effects and
 * links to other records. Loading runs in two phases. Parse reads plain values and only the GUIDs
 * of linked records, and UpdateReferences later turns those GUIDs into objects through an
 * IGameDataProvider. Each single link falls back to its type's shared Empty when the lookup fails
 * or returns another type, while list links drop IDs that do not resolve. InitEmptyComponent makes
 * every collection and nested structure non-null, so UpdateReferences can iterate without checks.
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
    /// Parsed part of a GenericAbility record: the values its record and references read.
    /// </summary>
    public class GenericAbilityComponent : GameDataComponent
    {
        /// <summary>
        /// Built on first read and shared by every caller; UpgradedFrom links in other components
        /// can point to the ability Empty that owns this.
        /// </summary>
        private static GenericAbilityComponent s_empty;
        public static GenericAbilityComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new GenericAbilityComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public GenericAbilityComponent()
        {
        }

        /// <summary>
        /// Rebuilt from KeywordsIDs in UpdateReferences. Unknown IDs are dropped, so three IDs with
        /// one unknown give two keywords, and the index i here need not match KeywordsIDs[i].
        /// </summary>
        public List<KeywordGameData> Keywords { get; private set; }
        public List<Guid> KeywordsIDs { get; private set; }
        /// <summary>
        /// A string ID in the Abilities table; -1 when the data gives none.
        /// </summary>
        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Abilities; } }
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        /// <summary>
        /// Also looked up in the Abilities table; -1 when absent.
        /// </summary>
        public int Description { get; private set; }
        public StringTableType DescriptionStringTable { get { return StringTableType.Abilities; } }
        public string GetDescription() { return StringTableManager.GetText(DescriptionStringTable, Description); }
        public string GetDescription(Gender gender) { return StringTableManager.GetText(DescriptionStringTable, Description, gender); }
        /// <summary>
        /// Each entry resolves its own references during UpdateReferences.
        /// </summary>
        public AbilityDatabaseString[] UpgradeDescriptions { get; private set; }
        /// <summary>
        /// The ability this one upgrades from, or the ability Empty when UpgradedFromID does not
        /// resolve.
        /// </summary>
        public GenericAbilityGameData UpgradedFrom { get; private set; }
        public Guid UpgradedFromID { get; private set; }
        public ChatterAbilityVocalization Vocalization { get; private set; }
        public string Icon { get; private set; }
        public CooldownType UsageType { get; private set; }
        public int UsageValue { get; private set; }
        public CharacterClass AbilityClass { get; private set; }
        public int AbilityLevel { get; private set; }
        public bool IsPassive { get; private set; }
        public bool TriggerOnHit { get; private set; }
        public bool IsModal { get; private set; }
        public ModalGroupGameData ModalGroup { get; private set; }
        public Guid ModalGroupID { get; private set; }
        public bool IsCombatOnly { get; private set; }
        public bool IsNonCombatOnly { get; private set; }
        public bool HideFromUI { get; private set; }
        public bool HideFromCombatLog { get; private set; }
        public AbilityUniqueSetType UniqueSet { get; private set; }
        public NoiseLevelGameData NoiseLevel { get; private set; }
        public Guid NoiseLevelID { get; private set; }
        /// <summary>
        /// Read as a decimal and then cast to float, so a value like 2.5 arrives as 2.5f.
        /// </summary>
        public float DurationOverride { get; private set; }
        public bool ClearsOnMovement { get; private set; }
        public bool CannotActivateWhileInStealth { get; private set; }
        public bool CannotActivateWhileInvisible { get; private set; }
        /// <summary>
        /// Each of the three prerequisite sets is a blank object unless the data supplies it, so it
        /// is never null.
        /// </summary>
        public PrerequisiteData ActivationPrerequisites { get; private set; }
        public PrerequisiteData ApplicationPrerequisites { get; private set; }
        public PrerequisiteData DeactivationPrerequisites { get; private set; }
        public GenericAbilityLevelScaling PowerLevelScaling { get; private set; }
        /// <summary>
        /// Rebuilt from StatusEffectKeywordsIDs in the same way as Keywords; unresolved IDs are
        /// left out.
        /// </summary>
        public List<KeywordGameData> StatusEffectKeywords { get; private set; }
        public List<Guid> StatusEffectKeywordsIDs { get; private set; }
        public List<StatusEffectGameData> StatusEffects { get; private set; }
        public List<Guid> StatusEffectsIDs { get; private set; }
        /// <summary>
        /// Zero-length when absent; each element resolves its own references.
        /// </summary>
        public GenericAbilityVisualEffect[] VisualEffects { get; private set; }
        public MaterialReplacementGameData SelfMaterialReplacement { get; private set; }
        public Guid SelfMaterialReplacementID { get; private set; }
        public AttackBaseGameData Attack { get; private set; }
        public Guid AttackID { get; private set; }
        /// <summary>
        /// Not set by InitEmptyComponent, so it stays null when the data lacks it; UpdateReferences
        /// does not touch it.
        /// </summary>
        public ConditionalScript AITargetingConditional { get; private set; }
        public AbilityAudioEventListGameData AudioEventList { get; private set; }
        public Guid AudioEventListID { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // A fresh list on each call, so running UpdateReferences again does not duplicate
            // entries.
            Keywords = new List<KeywordGameData>(KeywordsIDs.Count);
            for (int i = 0; i < KeywordsIDs.Count; ++i)
            {
                // The as cast makes both an unknown ID and an object of another type null, and
                // such IDs are skipped.
                KeywordGameData gameDataObject = gameDataManager.GetGameDataObject(KeywordsIDs[i]) as KeywordGameData;
                if (gameDataObject != null)
                {
                    Keywords.Add(gameDataObject);
                }
            }
            // Array elements are updated in place rather than looked up by ID.
            for (int i = 0; i < UpgradeDescriptions.Length; ++i)
            {
                UpgradeDescriptions[i].UpdateReferences(gameDataManager);
            }
            // Same lookup-then-fallback pattern as every single link below: a failed lookup or a
            // wrong type yields the target type's Empty.
            UpgradedFrom = gameDataManager.GetGameDataObject(UpgradedFromID) as GenericAbilityGameData;
            if (UpgradedFrom == null)
            {
                UpgradedFrom = Game.GameData.GenericAbilityGameData.Empty;
            }
            ModalGroup = gameDataManager.GetGameDataObject(ModalGroupID) as ModalGroupGameData;
            if (ModalGroup == null)
            {
                ModalGroup = Game.GameData.ModalGroupGameData.Empty;
            }
            NoiseLevel = gameDataManager.GetGameDataObject(NoiseLevelID) as NoiseLevelGameData;
            if (NoiseLevel == null)
            {
                NoiseLevel = Game.GameData.NoiseLevelGameData.Empty;
            }
            // These four never hold null, because InitEmptyComponent creates them and Parse only
            // replaces them with new instances.
            ActivationPrerequisites.UpdateReferences(gameDataManager);
            ApplicationPrerequisites.UpdateReferences(gameDataManager);
            DeactivationPrerequisites.UpdateReferences(gameDataManager);
            PowerLevelScaling.UpdateReferences(gameDataManager);
            // Same filtering as Keywords: the result can be shorter than the ID list.
            StatusEffectKeywords = new List<KeywordGameData>(StatusEffectKeywordsIDs.Count);
            for (int i = 0; i < StatusEffectKeywordsIDs.Count; ++i)
            {
                KeywordGameData gameDataObject = gameDataManager.GetGameDataObject(StatusEffectKeywordsIDs[i]) as KeywordGameData;
                if (gameDataObject != null)
                {
                    StatusEffectKeywords.Add(gameDataObject);
                }
            }
            // Only objects that really are StatusEffectGameData are kept; other IDs are dropped.
            StatusEffects = new List<StatusEffectGameData>(StatusEffectsIDs.Count);
            for (int i = 0; i < StatusEffectsIDs.Count; ++i)
            {
                StatusEffectGameData gameDataObject = gameDataManager.GetGameDataObject(StatusEffectsIDs[i]) as StatusEffectGameData;
                if (gameDataObject != null)
                {
                    StatusEffects.Add(gameDataObject);
                }
            }
            // Each visual effect resolves its own links.
            for (int i = 0; i < VisualEffects.Length; ++i)
            {
                VisualEffects[i].UpdateReferences(gameDataManager);
            }
            SelfMaterialReplacement = gameDataManager.GetGameDataObject(SelfMaterialReplacementID) as MaterialReplacementGameData;
            if (SelfMaterialReplacement == null)
            {
                SelfMaterialReplacement = Game.GameData.MaterialReplacementGameData.Empty;
            }
            Attack = gameDataManager.GetGameDataObject(AttackID) as AttackBaseGameData;
            if (Attack == null)
            {
                Attack = Game.GameData.AttackBaseGameData.Empty;
            }
            // The last link resolved; its order relative to the others has no effect, since each
            // link is independent.
            AudioEventList = gameDataManager.GetGameDataObject(AudioEventListID) as AbilityAudioEventListGameData;
            if (AudioEventList == null)
            {
                AudioEventList = Game.GameData.AbilityAudioEventListGameData.Empty;
            }
        }

        /// <summary>
        /// Resets only reference-typed members and the two text IDs. Numbers, flags, enums, Icon
        /// and the GUIDs are left unchanged, which on a new instance means their type defaults.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            // Both the ID list and the resolved list are created, so the Empty instance can be
            // iterated before UpdateReferences ever runs.
            KeywordsIDs = new List<Guid>();
            Keywords = new List<KeywordGameData>();
            // -1 is the ID used when there is no text; Description below uses the same value.
            DisplayName = -1;
            Description = -1;
            UpgradeDescriptions = new AbilityDatabaseString[0];
            // The Empty instance links to the ability Empty, so a chain of UpgradedFrom links ends
            // there rather than at null.
            UpgradedFrom = Game.GameData.GenericAbilityGameData.Empty;
            ModalGroup = Game.GameData.ModalGroupGameData.Empty;
            NoiseLevel = Game.GameData.NoiseLevelGameData.Empty;
            // Blank objects, which Parse replaces only when the data includes each property.
            ActivationPrerequisites = new PrerequisiteData();
            ApplicationPrerequisites = new PrerequisiteData();
            DeactivationPrerequisites = new PrerequisiteData();
            PowerLevelScaling = new GenericAbilityLevelScaling();
            StatusEffectKeywordsIDs = new List<Guid>();
            StatusEffectKeywords = new List<KeywordGameData>();
            StatusEffectsIDs = new List<Guid>();
            StatusEffects = new List<StatusEffectGameData>();
            VisualEffects = new GenericAbilityVisualEffect[0];
            SelfMaterialReplacement = Game.GameData.MaterialReplacementGameData.Empty;
            Attack = Game.GameData.AttackBaseGameData.Empty;
            AudioEventList = Game.GameData.AbilityAudioEventListGameData.Empty;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            // Reads tokens until the closing brace of this object; properties can come in any
            // order.
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("KeywordsIDs"))
                    {
                        // Replaces the list made by InitEmptyComponent; the resolved Keywords list
                        // is built later.
                        KeywordsIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("DisplayName"))
                    {
                        // ReadAsInt32 returns a nullable int, and .Value throws
                        // InvalidOperationException on a JSON null.
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Description"))
                    {
                        Description = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("UpgradeDescriptions"))
                    {
                        UpgradeDescriptions = GameDataObject.ParseArray<AbilityDatabaseString>(jsonReader);
                    }
                    else if (propertyName.Equals("UpgradedFromID"))
                    {
                        // The Guid constructor throws FormatException on malformed text, which
                        // ends the parse.
                        UpgradedFromID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Vocalization"))
                    {
                        // Enum names must match a member of ChatterAbilityVocalization, or
                        // Enum.Parse throws.
                        Vocalization = (ChatterAbilityVocalization)Enum.Parse(typeof(ChatterAbilityVocalization), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Icon"))
                    {
                        Icon = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("UsageType"))
                    {
                        UsageType = (CooldownType)Enum.Parse(typeof(CooldownType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("UsageValue"))
                    {
                        UsageValue = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("AbilityClass"))
                    {
                        AbilityClass = (CharacterClass)Enum.Parse(typeof(CharacterClass), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AbilityLevel"))
                    {
                        AbilityLevel = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("IsPassive"))
                    {
                        // bool.Parse accepts either letter case, so both "true" and "True" are
                        // read, and any other text throws FormatException; the same holds for
                        // every flag below.
                        IsPassive = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("TriggerOnHit"))
                    {
                        TriggerOnHit = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("IsModal"))
                    {
                        IsModal = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ModalGroupID"))
                    {
                        ModalGroupID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("IsCombatOnly"))
                    {
                        IsCombatOnly = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("IsNonCombatOnly"))
                    {
                        IsNonCombatOnly = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("HideFromUI"))
                    {
                        HideFromUI = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("HideFromCombatLog"))
                    {
                        HideFromCombatLog = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("UniqueSet"))
                    {
                        UniqueSet = (AbilityUniqueSetType)Enum.Parse(typeof(AbilityUniqueSetType), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("NoiseLevelID"))
                    {
                        NoiseLevelID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DurationOverride"))
                    {
                        // A JSON null would make .Value throw before the cast.
                        DurationOverride = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("ClearsOnMovement"))
                    {
                        ClearsOnMovement = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("CannotActivateWhileInStealth"))
                    {
                        CannotActivateWhileInStealth = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("CannotActivateWhileInvisible"))
                    {
                        CannotActivateWhileInvisible = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ActivationPrerequisites"))
                    {
                        // A new object replaces the blank from InitEmptyComponent, and
                        // GameDataStructure.Parse fills it from the nested JSON object.
                        ActivationPrerequisites = new PrerequisiteData();
                        GameDataStructure.Parse(jsonReader, ActivationPrerequisites);
                    }
                    else if (propertyName.Equals("ApplicationPrerequisites"))
                    {
                        ApplicationPrerequisites = new PrerequisiteData();
                        GameDataStructure.Parse(jsonReader, ApplicationPrerequisites);
                    }
                    else if (propertyName.Equals("DeactivationPrerequisites"))
                    {
                        DeactivationPrerequisites = new PrerequisiteData();
                        GameDataStructure.Parse(jsonReader, DeactivationPrerequisites);
                    }
                    else if (propertyName.Equals("PowerLevelScaling"))
                    {
                        // Same pattern: a fresh scaling object filled from the nested data.
                        PowerLevelScaling = new GenericAbilityLevelScaling();
                        GameDataStructure.Parse(jsonReader, PowerLevelScaling);
                    }
                    else if (propertyName.Equals("StatusEffectKeywordsIDs"))
                    {
                        StatusEffectKeywordsIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("StatusEffectsIDs"))
                    {
                        StatusEffectsIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("VisualEffects"))
                    {
                        // Each element is parsed by its own type; the references inside are
                        // resolved in UpdateReferences.
                        VisualEffects = GameDataObject.ParseArray<GenericAbilityVisualEffect>(jsonReader);
                    }
                    else if (propertyName.Equals("SelfMaterialReplacementID"))
                    {
                        SelfMaterialReplacementID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AttackID"))
                    {
                        AttackID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AITargetingConditional"))
                    {
                        // Parsed straight into a script object; nothing in UpdateReferences
                        // touches it.
                        AITargetingConditional = GameDataObject.ParseConditionalScript(jsonReader);
                    }
                    else if (propertyName.Equals("AudioEventListID"))
                    {
                        AudioEventListID = new Guid(jsonReader.ReadAsString());
                    }
                    else
                    {
                        // Consumes the whole value of any unrecognised property, so new fields in
                        // the data do not break parsing.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returns at this component's closing brace, leaving the reader for the
                    // caller.
                    return;
                }
            }
        }
    }
}

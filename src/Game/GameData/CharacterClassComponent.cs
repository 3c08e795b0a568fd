/*
 * Describes a character class: its enum Type, many Gui string-table ids with plain and gendered
 * lookups, icons, flags, skills, a base-stats link, pro and god tier attribute lists, two colors
 * and a default AI decision tree reference. Parse first calls InitEmptyComponent, so text ids
 * start at -1 and lists and arrays start empty, and then overwrites whatever the JSON object
 * holds. UpdateReferences must follow Parse: it lets each SkillValue resolve its own links, sets
 * BaseStats to the looked-up record or BaseStatsGameData.Empty, and rebuilds both attribute lists
 * from their ids. Records lacking this component share the lazily built Empty instance.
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
    /// Parsed part of a CharacterClass record: the values its record and references read.
    /// </summary>
    public class CharacterClassComponent : GameDataComponent
    {
        private static CharacterClassComponent s_empty;
        /// <summary>
        /// Built on first access through InitEmptyComponent, then returned as the same shared
        /// instance.
        /// </summary>
        public static CharacterClassComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CharacterClassComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CharacterClassComponent()
        {
        }

        /// <summary>
        /// Set from the enum name in the data, and left at the enum's default value when the data
        /// omits Type.
        /// </summary>
        public CharacterClass Type { get; private set; }
        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        /// <summary>
        /// The gendered overloads pass the Gender to StringTableManager.GetText with the same id;
        /// every text table here is Gui.
        /// </summary>
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        public int DisplayNamePlural { get; private set; }
        public StringTableType DisplayNamePluralStringTable { get { return StringTableType.Gui; } }
        public string GetDisplayNamePlural() { return StringTableManager.GetText(DisplayNamePluralStringTable, DisplayNamePlural); }
        public string GetDisplayNamePlural(Gender gender) { return StringTableManager.GetText(DisplayNamePluralStringTable, DisplayNamePlural, gender); }
        public int SummaryText { get; private set; }
        public StringTableType SummaryTextStringTable { get { return StringTableType.Gui; } }
        public string GetSummaryText() { return StringTableManager.GetText(SummaryTextStringTable, SummaryText); }
        public string GetSummaryText(Gender gender) { return StringTableManager.GetText(SummaryTextStringTable, SummaryText, gender); }
        public int DescriptionText { get; private set; }
        public StringTableType DescriptionTextStringTable { get { return StringTableType.Gui; } }
        public string GetDescriptionText() { return StringTableManager.GetText(DescriptionTextStringTable, DescriptionText); }
        public string GetDescriptionText(Gender gender) { return StringTableManager.GetText(DescriptionTextStringTable, DescriptionText, gender); }
        public bool RequireSubclass { get; private set; }
        public string Icon { get; private set; }
        public string PowerPoolIcon { get; private set; }
        public string AccruedResourceIcon { get; private set; }
        /// <summary>
        /// Empty array by default rather than null, so UpdateReferences can loop over it when the
        /// data has no SkillsList.
        /// </summary>
        public SkillValue[] SkillsList { get; private set; }
        public BaseStatsGameData BaseStats { get; private set; }
        public Guid BaseStatsID { get; private set; }
        public bool IsSpellcaster { get; private set; }
        /// <summary>
        /// Spell identifier ids, like the others, start at -1 and read text from the Gui table
        /// whether or not IsSpellcaster is set.
        /// </summary>
        public int SpellIdentifierString { get; private set; }
        public StringTableType SpellIdentifierStringStringTable { get { return StringTableType.Gui; } }
        public string GetSpellIdentifierString() { return StringTableManager.GetText(SpellIdentifierStringStringTable, SpellIdentifierString); }
        public string GetSpellIdentifierString(Gender gender) { return StringTableManager.GetText(SpellIdentifierStringStringTable, SpellIdentifierString, gender); }
        public int SpellIdentifierStringPlural { get; private set; }
        public StringTableType SpellIdentifierStringPluralStringTable { get { return StringTableType.Gui; } }
        public string GetSpellIdentifierStringPlural() { return StringTableManager.GetText(SpellIdentifierStringPluralStringTable, SpellIdentifierStringPlural); }
        public string GetSpellIdentifierStringPlural(Gender gender) { return StringTableManager.GetText(SpellIdentifierStringPluralStringTable, SpellIdentifierStringPlural, gender); }
        /// <summary>
        /// HasAccruedResource is read with the other flags and, like them, isn't reset by
        /// InitEmptyComponent, so a fresh instance keeps false when the data omits it.
        /// </summary>
        public bool HasAccruedResource { get; private set; }
        public int PowerPoolName { get; private set; }
        public StringTableType PowerPoolNameStringTable { get { return StringTableType.Gui; } }
        public string GetPowerPoolName() { return StringTableManager.GetText(PowerPoolNameStringTable, PowerPoolName); }
        public string GetPowerPoolName(Gender gender) { return StringTableManager.GetText(PowerPoolNameStringTable, PowerPoolName, gender); }
        public int AccruedResourceName { get; private set; }
        public StringTableType AccruedResourceNameStringTable { get { return StringTableType.Gui; } }
        public string GetAccruedResourceName() { return StringTableManager.GetText(AccruedResourceNameStringTable, AccruedResourceName); }
        public string GetAccruedResourceName(Gender gender) { return StringTableManager.GetText(AccruedResourceNameStringTable, AccruedResourceName, gender); }
        /// <summary>
        /// The two colors are not reset by InitEmptyComponent and keep their default value when the
        /// data omits them.
        /// </summary>
        public OEIFormats.OEIColor LightColor { get; private set; }
        public OEIFormats.OEIColor DarkColor { get; private set; }
        public List<AttributeGameData> ProTierAttributes { get; private set; }
        /// <summary>
        /// Raw ids from the data; ProTierAttributes holds only those that resolve, so the two lists
        /// can differ in length.
        /// </summary>
        public List<Guid> ProTierAttributesIDs { get; private set; }
        public List<AttributeGameData> GodTierAttributes { get; private set; }
        public List<Guid> GodTierAttributesIDs { get; private set; }
        public AIDecisionTreeReference DefaultDecisionTree { get; private set; }

        /// <summary>
        /// Relies on SkillsList and both id lists being set, which Parse's call to
        /// InitEmptyComponent provides when the data omits them; each call builds new attribute
        /// lists instead of adding to the old ones.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            for (int i = 0; i < SkillsList.Length; ++i)
            {
                // Each skill entry resolves its own references against the same provider; the
                // array is changed in place, not replaced.
                SkillsList[i].UpdateReferences(gameDataManager);
            }
            // The as cast treats an unknown id and a record of another type alike, and both end as
            // the shared BaseStatsGameData.Empty.
            BaseStats = gameDataManager.GetGameDataObject(BaseStatsID) as BaseStatsGameData;
            if (BaseStats == null)
            {
                BaseStats = Game.GameData.BaseStatsGameData.Empty;
            }
            // Unresolved or wrongly typed ids are skipped and the order is kept: ids [p, q, r]
            // with q missing yield [P, R].
            ProTierAttributes = new List<AttributeGameData>(ProTierAttributesIDs.Count);
            for (int i = 0; i < ProTierAttributesIDs.Count; ++i)
            {
                AttributeGameData gameDataObject = gameDataManager.GetGameDataObject(ProTierAttributesIDs[i]) as AttributeGameData;
                if (gameDataObject != null)
                {
                    ProTierAttributes.Add(gameDataObject);
                }
            }
            // Same filtering as for the pro tier, run on the god tier ids.
            GodTierAttributes = new List<AttributeGameData>(GodTierAttributesIDs.Count);
            for (int i = 0; i < GodTierAttributesIDs.Count; ++i)
            {
                AttributeGameData gameDataObject = gameDataManager.GetGameDataObject(GodTierAttributesIDs[i]) as AttributeGameData;
                if (gameDataObject != null)
                {
                    GodTierAttributes.Add(gameDataObject);
                }
            }
            // DefaultDecisionTree is left to resolve when first used: AI decision trees load
            // after game data.
        }

        /// <summary>
        /// Sets every text id to -1 and every collection and link to an empty value, but leaves
        /// Type, the three bool flags, the icons, the colors and BaseStatsID untouched.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            // -1 is the id kept when the data has no text for a field; the Get methods pass it to
            // StringTableManager unchanged.
            DisplayName = -1;
            DisplayNamePlural = -1;
            SummaryText = -1;
            DescriptionText = -1;
            SkillsList = new SkillValue[0];
            BaseStats = Game.GameData.BaseStatsGameData.Empty;
            SpellIdentifierString = -1;
            SpellIdentifierStringPlural = -1;
            PowerPoolName = -1;
            AccruedResourceName = -1;
            ProTierAttributesIDs = new List<Guid>();
            ProTierAttributes = new List<AttributeGameData>();
            GodTierAttributesIDs = new List<Guid>();
            GodTierAttributes = new List<AttributeGameData>();
            // A fresh reference on each call, not shared with other components; Parse replaces it
            // only when the data has DefaultDecisionTree.
            DefaultDecisionTree = new AIDecisionTreeReference();
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("Type"))
                    {
                        // Enum.Parse is case-sensitive here and throws ArgumentException on a name
                        // not in CharacterClass; a numeric string such as "3" is accepted as that
                        // value even when no member has it.
                        Type = (CharacterClass)Enum.Parse(typeof(CharacterClass), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("DisplayName"))
                    {
                        // Text ids are read as JSON integers; a JSON null makes .Value throw
                        // InvalidOperationException.
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("DisplayNamePlural"))
                    {
                        DisplayNamePlural = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("SummaryText"))
                    {
                        SummaryText = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("DescriptionText"))
                    {
                        DescriptionText = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("RequireSubclass"))
                    {
                        // The flag arrives as text and goes through bool.Parse, which accepts
                        // "true" or "false" in any letter case and throws FormatException on
                        // anything else.
                        RequireSubclass = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("Icon"))
                    {
                        Icon = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("PowerPoolIcon"))
                    {
                        PowerPoolIcon = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("AccruedResourceIcon"))
                    {
                        AccruedResourceIcon = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("SkillsList"))
                    {
                        // Replaces the empty array from InitEmptyComponent; the elements get their
                        // references resolved only later, in UpdateReferences.
                        SkillsList = GameDataObject.ParseArray<SkillValue>(jsonReader);
                    }
                    else if (propertyName.Equals("BaseStatsID"))
                    {
                        // Only the GUID is kept here; BaseStats keeps the Empty record until
                        // UpdateReferences looks this id up.
                        BaseStatsID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("IsSpellcaster"))
                    {
                        IsSpellcaster = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("SpellIdentifierString"))
                    {
                        SpellIdentifierString = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("SpellIdentifierStringPlural"))
                    {
                        SpellIdentifierStringPlural = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("HasAccruedResource"))
                    {
                        HasAccruedResource = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("PowerPoolName"))
                    {
                        PowerPoolName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("AccruedResourceName"))
                    {
                        AccruedResourceName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("LightColor"))
                    {
                        LightColor = GameDataObject.ParseColor(jsonReader);
                    }
                    else if (propertyName.Equals("DarkColor"))
                    {
                        DarkColor = GameDataObject.ParseColor(jsonReader);
                    }
                    else if (propertyName.Equals("ProTierAttributesIDs"))
                    {
                        // Replaces the empty id list; the resolved ProTierAttributes list stays
                        // empty until UpdateReferences runs.
                        ProTierAttributesIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("GodTierAttributesIDs"))
                    {
                        GodTierAttributesIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("DefaultDecisionTree"))
                    {
                        // Held as a reference object: { "GuidString": "..." }.
                        DefaultDecisionTree = new AIDecisionTreeReference();
                        DefaultDecisionTree.ID = GameDataObject.ParseReference(jsonReader);
                    }
                    else
                    {
                        // Unrecognized names, including resolved forms such as BaseStats or
                        // ProTierAttributes, go to JsonUtilities.DiscardNextBlock, and the loop
                        // returns at the first EndObject it reads.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}

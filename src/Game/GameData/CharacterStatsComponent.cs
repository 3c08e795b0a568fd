/*
 * Holds the stats of one character record: a display-name index, links to race, culture,
 * progression table and other records, base attributes, skills and starting combat values. Parse
 * resets the references and collections to their empty state, then fills fields from the named
 * JSON properties until the object closes. UpdateReferences must run afterwards to turn each
 * stored Guid into the matching record through the supplied provider. A Guid that finds no record
 * of the expected type yields that type's Empty record instead, while unmatched keyword IDs are
 * dropped.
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
    /// Parsed part of a CharacterStats record: the values its record and references read.
    /// </summary>
    public class CharacterStatsComponent : GameDataComponent
    {
        /// <summary>
        /// Shared empty instance, created on first read. Its InitEmptyComponent call points every
        /// reference at the empty records and gives the keyword lists and skill array zero length,
        /// so it can stand in for a missing component.
        /// </summary>
        private static CharacterStatsComponent s_empty;
        public static CharacterStatsComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CharacterStatsComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CharacterStatsComponent()
        {
        }

        /// <summary>
        /// Index into the Characters string table, and -1 in the empty state. GetDisplayName passes
        /// it with that table to StringTableManager.GetText, and the overload also passes a gender.
        /// </summary>
        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.Characters; } }
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        public Gender Gender { get; private set; }
        /// <summary>
        /// Each record property here is paired with a Guid property. Parse sets only the Guid, and
        /// UpdateReferences later replaces the record with the one that Guid names.
        /// </summary>
        public RaceGameData Race { get; private set; }
        public Guid RaceID { get; private set; }
        public SubraceGameData Subrace { get; private set; }
        public Guid SubraceID { get; private set; }
        public CultureGameData Culture { get; private set; }
        public Guid CultureID { get; private set; }
        /// <summary>
        /// Resolves to a CharacterProgressionTableGameData, whose accessors read through its own
        /// component. An unknown ID gives CharacterProgressionTableGameData.Empty.
        /// </summary>
        public CharacterProgressionTableGameData CharacterProgressionTable { get; private set; }
        public Guid CharacterProgressionTableID { get; private set; }
        /// <summary>
        /// Plain int read as given. Nothing in this component ties it to the progression table.
        /// </summary>
        public int BaseClassLevel { get; private set; }
        public SpeakerGameData Speaker { get; private set; }
        public Guid SpeakerID { get; private set; }
        public ArmorMaterial NakedArmorMaterial { get; private set; }
        public CreatureTypeGameData CreatureTypeGD { get; private set; }
        public Guid CreatureTypeGDID { get; private set; }
        public BestiaryEntryGameData BestiaryEntry { get; private set; }
        public Guid BestiaryEntryID { get; private set; }
        public BackgroundGameData Background { get; private set; }
        public Guid BackgroundID { get; private set; }
        /// <summary>
        /// KeywordsIDs keeps every parsed ID, while Keywords holds only the IDs that resolved to a
        /// KeywordGameData, so the two lists can differ in length and index. For example, three IDs
        /// with the second unknown give Keywords two entries: the first and third.
        /// </summary>
        public List<KeywordGameData> Keywords { get; private set; }
        public List<Guid> KeywordsIDs { get; private set; }
        /// <summary>
        /// InitEmptyComponent does not touch the attributes. When the JSON omits one, it keeps its
        /// previous value, which is 0 on a new component.
        /// </summary>
        public int BaseMight { get; private set; }
        public int BaseConstitution { get; private set; }
        public int BaseDexterity { get; private set; }
        public int BasePerception { get; private set; }
        public int BaseIntellect { get; private set; }
        public int BaseResolve { get; private set; }
        /// <summary>
        /// Each SkillValue links its own references when UpdateReferences runs. The array has zero
        /// length until the JSON supplies one.
        /// </summary>
        public SkillValue[] SkillsList { get; private set; }
        public bool ImmuneToEngagement { get; private set; }
        public bool ImmuneToAttacks { get; private set; }
        /// <summary>
        /// Enum parsed by member name. With no entry it keeps the enum's zero value on a new
        /// component, as NakedArmorMaterial does.
        /// </summary>
        public PerceptionAdjustment PerceptionType { get; private set; }
        public StealthDetectionGameData StealthDetection { get; private set; }
        public Guid StealthDetectionID { get; private set; }
        /// <summary>
        /// Resolved as a ChangeStrengthGameData, a different record type from StealthDetection,
        /// with its own empty fallback.
        /// </summary>
        public ChangeStrengthGameData StealingAdjustment { get; private set; }
        public Guid StealingAdjustmentID { get; private set; }
        /// <summary>
        /// The starting values are not set by InitEmptyComponent, so an omitted multiplier is 0 on
        /// a new component.
        /// </summary>
        public int StartingMaxEngageableEnemyCount { get; private set; }
        public float StartingAttackSpeedMultiplier { get; private set; }
        public float StartingRateOfFireMultiplier { get; private set; }
        public float StartingReloadTimeMultiplier { get; private set; }
        public PersonalityGameData Personality { get; private set; }
        public Guid PersonalityID { get; private set; }
        public AnimationAudioEventListGameData AnimationAudioEventList { get; private set; }
        public Guid AnimationAudioEventListID { get; private set; }
        public int MinLevelAdjustment { get; private set; }
        public int MaxLevelAdjustment { get; private set; }
        /// <summary>
        /// Flags are not reset by InitEmptyComponent and default to false on a new component.
        /// </summary>
        public bool IsNamedCharacter { get; private set; }

        /// <summary>
        /// Each lookup uses an as cast, so a record of a different type counts as missing, just
        /// like an unknown ID, and falls back to Empty. This needs Parse or InitEmptyComponent to
        /// have run first, because KeywordsIDs and SkillsList are dereferenced without a null
        /// check.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            Race = gameDataManager.GetGameDataObject(RaceID) as RaceGameData;
            if (Race == null)
            {
                Race = Game.GameData.RaceGameData.Empty;
            }
            Subrace = gameDataManager.GetGameDataObject(SubraceID) as SubraceGameData;
            if (Subrace == null)
            {
                Subrace = Game.GameData.SubraceGameData.Empty;
            }
            Culture = gameDataManager.GetGameDataObject(CultureID) as CultureGameData;
            if (Culture == null)
            {
                Culture = Game.GameData.CultureGameData.Empty;
            }
            CharacterProgressionTable = gameDataManager.GetGameDataObject(CharacterProgressionTableID) as CharacterProgressionTableGameData;
            if (CharacterProgressionTable == null)
            {
                CharacterProgressionTable = Game.GameData.CharacterProgressionTableGameData.Empty;
            }
            Speaker = gameDataManager.GetGameDataObject(SpeakerID) as SpeakerGameData;
            if (Speaker == null)
            {
                Speaker = Game.GameData.SpeakerGameData.Empty;
            }
            CreatureTypeGD = gameDataManager.GetGameDataObject(CreatureTypeGDID) as CreatureTypeGameData;
            if (CreatureTypeGD == null)
            {
                CreatureTypeGD = Game.GameData.CreatureTypeGameData.Empty;
            }
            BestiaryEntry = gameDataManager.GetGameDataObject(BestiaryEntryID) as BestiaryEntryGameData;
            if (BestiaryEntry == null)
            {
                BestiaryEntry = Game.GameData.BestiaryEntryGameData.Empty;
            }
            Background = gameDataManager.GetGameDataObject(BackgroundID) as BackgroundGameData;
            if (Background == null)
            {
                Background = Game.GameData.BackgroundGameData.Empty;
            }
            // Keywords is rebuilt rather than appended to, so running this twice does not
            // duplicate entries. The capacity is the ID count, an upper bound on what gets added.
            Keywords = new List<KeywordGameData>(KeywordsIDs.Count);
            for (int i = 0; i < KeywordsIDs.Count; ++i)
            {
                KeywordGameData gameDataObject = gameDataManager.GetGameDataObject(KeywordsIDs[i]) as KeywordGameData;
                // An unresolved keyword ID is skipped, not replaced by an empty keyword.
                if (gameDataObject != null)
                {
                    Keywords.Add(gameDataObject);
                }
            }
            // Skill entries link their references in place, and the array itself is kept.
            for (int i = 0; i < SkillsList.Length; ++i)
            {
                SkillsList[i].UpdateReferences(gameDataManager);
            }
            // Each lookup is independent of the others, so the order of these blocks does not
            // change the result.
            StealthDetection = gameDataManager.GetGameDataObject(StealthDetectionID) as StealthDetectionGameData;
            if (StealthDetection == null)
            {
                StealthDetection = Game.GameData.StealthDetectionGameData.Empty;
            }
            StealingAdjustment = gameDataManager.GetGameDataObject(StealingAdjustmentID) as ChangeStrengthGameData;
            if (StealingAdjustment == null)
            {
                StealingAdjustment = Game.GameData.ChangeStrengthGameData.Empty;
            }
            Personality = gameDataManager.GetGameDataObject(PersonalityID) as PersonalityGameData;
            if (Personality == null)
            {
                Personality = Game.GameData.PersonalityGameData.Empty;
            }
            AnimationAudioEventList = gameDataManager.GetGameDataObject(AnimationAudioEventListID) as AnimationAudioEventListGameData;
            if (AnimationAudioEventList == null)
            {
                AnimationAudioEventList = Game.GameData.AnimationAudioEventListGameData.Empty;
            }
        }

        /// <summary>
        /// Resets only the references, the collections and the display-name index. The Guid IDs,
        /// enums, attributes, flags, multipliers and level adjustments keep whatever they held.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            // Uses the same -1 marker that CharacterSubClassGameData.GetFlavorText treats as
            // missing text through its < 0 test.
            DisplayName = -1;
            Race = Game.GameData.RaceGameData.Empty;
            Subrace = Game.GameData.SubraceGameData.Empty;
            Culture = Game.GameData.CultureGameData.Empty;
            CharacterProgressionTable = Game.GameData.CharacterProgressionTableGameData.Empty;
            Speaker = Game.GameData.SpeakerGameData.Empty;
            CreatureTypeGD = Game.GameData.CreatureTypeGameData.Empty;
            BestiaryEntry = Game.GameData.BestiaryEntryGameData.Empty;
            Background = Game.GameData.BackgroundGameData.Empty;
            // Non-null, zero-length collections let UpdateReferences loop over them even when the
            // JSON has no KeywordsIDs or SkillsList.
            KeywordsIDs = new List<Guid>();
            Keywords = new List<KeywordGameData>();
            SkillsList = new SkillValue[0];
            StealthDetection = Game.GameData.StealthDetectionGameData.Empty;
            StealingAdjustment = Game.GameData.ChangeStrengthGameData.Empty;
            Personality = Game.GameData.PersonalityGameData.Empty;
            AnimationAudioEventList = Game.GameData.AnimationAudioEventListGameData.Empty;
        }

        /// <summary>
        /// Reads properties of the current JSON object and returns on its EndObject. Each
        /// recognised name reads the next value with the matching typed reader call, and any other
        /// name is passed to JsonUtilities.DiscardNextBlock.
        /// </summary>
        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            // If the stream ends before an EndObject, Read returns false and the method returns
            // with whatever fields were read so far.
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    // string.Equals is an ordinal, case-sensitive match, so a key that differs
                    // only in case falls through to the discard branch.
                    if (propertyName.Equals("DisplayName"))
                    {
                        // ReadAsInt32 returns a nullable int, and .Value throws
                        // InvalidOperationException when the JSON value is null.
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Gender"))
                    {
                        // Enum.Parse takes the member name as text, and a numeric string also
                        // parses. An unknown name throws ArgumentException.
                        Gender = (Gender)Enum.Parse(typeof(Gender), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("RaceID"))
                    {
                        // new Guid(string) throws FormatException on malformed text and
                        // ArgumentNullException on null, so every ID property that is present must
                        // hold a valid Guid string.
                        RaceID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("SubraceID"))
                    {
                        SubraceID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("CultureID"))
                    {
                        CultureID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("CharacterProgressionTableID"))
                    {
                        CharacterProgressionTableID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("BaseClassLevel"))
                    {
                        BaseClassLevel = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("SpeakerID"))
                    {
                        SpeakerID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("NakedArmorMaterial"))
                    {
                        NakedArmorMaterial = (ArmorMaterial)Enum.Parse(typeof(ArmorMaterial), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("CreatureTypeGDID"))
                    {
                        CreatureTypeGDID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("BestiaryEntryID"))
                    {
                        BestiaryEntryID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("BackgroundID"))
                    {
                        BackgroundID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("KeywordsIDs"))
                    {
                        // Replaces the empty list that InitEmptyComponent set, so keyword IDs from
                        // the data are not merged with earlier ones.
                        KeywordsIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("BaseMight"))
                    {
                        BaseMight = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("BaseConstitution"))
                    {
                        BaseConstitution = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("BaseDexterity"))
                    {
                        BaseDexterity = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("BasePerception"))
                    {
                        BasePerception = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("BaseIntellect"))
                    {
                        BaseIntellect = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("BaseResolve"))
                    {
                        BaseResolve = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("SkillsList"))
                    {
                        // Replaces the zero-length default. The entries' own references are linked
                        // later by UpdateReferences.
                        SkillsList = GameDataObject.ParseArray<SkillValue>(jsonReader);
                    }
                    else if (propertyName.Equals("ImmuneToEngagement"))
                    {
                        // bool.Parse ignores case and surrounding white space, and any other text
                        // throws FormatException.
                        ImmuneToEngagement = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ImmuneToAttacks"))
                    {
                        ImmuneToAttacks = bool.Parse(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("PerceptionType"))
                    {
                        PerceptionType = (PerceptionAdjustment)Enum.Parse(typeof(PerceptionAdjustment), jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("StealthDetectionID"))
                    {
                        StealthDetectionID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("StealingAdjustmentID"))
                    {
                        StealingAdjustmentID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("StartingMaxEngageableEnemyCount"))
                    {
                        StartingMaxEngageableEnemyCount = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("StartingAttackSpeedMultiplier"))
                    {
                        // ReadAsDecimal reads the number as a decimal and the cast narrows it to
                        // float, so 1.25 becomes 1.25f. A JSON null throws at .Value.
                        StartingAttackSpeedMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("StartingRateOfFireMultiplier"))
                    {
                        StartingRateOfFireMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("StartingReloadTimeMultiplier"))
                    {
                        StartingReloadTimeMultiplier = (float)jsonReader.ReadAsDecimal().Value;
                    }
                    else if (propertyName.Equals("PersonalityID"))
                    {
                        PersonalityID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AnimationAudioEventListID"))
                    {
                        AnimationAudioEventListID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("MinLevelAdjustment"))
                    {
                        MinLevelAdjustment = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("MaxLevelAdjustment"))
                    {
                        MaxLevelAdjustment = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("IsNamedCharacter"))
                    {
                        IsNamedCharacter = bool.Parse(jsonReader.ReadAsString());
                    }
                    else
                    {
                        // Properties this component does not read are passed on here, so the data
                        // may carry extra fields.
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // Returns on the first EndObject the loop meets, leaving it as the reader's
                    // current token for the caller.
                    return;
                }
            }
        }
    }
}

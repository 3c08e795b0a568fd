/*
 * Keeps a character's changeable stats (gender, race, subrace, culture, background, name, speaker,
 * six base attributes, skill levels, class levels, personality, animation audio and progression
 * table) in one nested PersistentData object, and writes them to and reads them from binary saves.
 * The first getter or setter call runs Initialize once, which seeds those values from starting
 * overrides, CharacterStatsData and the base class, and later edits go through the Set methods.
 * Saving expects PreSave to copy the base class's class-level data into a list before Save writes
 * it. Load picks a reader by version, and PostLoad then rebuilds class levels and the race and
 * background data objects from the loaded values.
 */
using System.IO;
using Newtonsoft.Json;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using System;

namespace Game
{
    [System.Serializable]
    /// <summary>
    /// A CharacterStats component that is changed in game (modifying resting health, encumbrance, spells, etc.)  
    /// </summary>
    public class CharacterStatsMutable : CharacterStats
    {
        /// <summary>
        /// Single storage object for every override value; the private proxy properties below and
        /// the explicit m_persistentCharacterStatsMutable accesses in Save and the Load readers all
        /// read and write this same instance.
        /// </summary>
        [SerializeField] private PersistentData m_persistentCharacterStatsMutable = new PersistentData();

        /// <summary>
        /// Public fields without NonSerialized are picked up by the engine's field serialization;
        /// the NonSerialized members are persisted only through the binary Save and LoadVersionN
        /// paths in this class.
        /// </summary>
        [System.Serializable]
        private class PersistentData
        {
            // Fields migrated from CharacterStats
            public Race m_characterRaceOverride;
            public Subrace m_subraceOverride;
            public Background m_backgroundOverride;
            public int m_baseDexterity;
            public int m_baseMight;
            public int m_baseResolve;
            public int m_baseIntellect;
            public int m_basePerception;
            public int m_baseConstitution;
            public Gender m_genderOverride = Gender.Neuter;
            public CultureGameData m_cultureOverride = CultureGameData.Empty;
            public string m_nameOverride = string.Empty;
            public SpeakerGameData m_speakerOverride = SpeakerGameData.Empty;

            /// <summary>
            /// Filled by PreSave from the base class's class-level data just before Save, and
            /// filled by the Load readers to be replayed into the base class in PostLoad; between
            /// those points it is not kept in sync.
            /// </summary>
            [System.NonSerialized] public List<CharacterClassLevelData> m_serializedClassLevelDatas = new List<CharacterClassLevelData>();

            // Collection migrated from CharacterStats
            [System.NonSerialized] public Dictionary<SkillGameData, int> m_skillsList = new Dictionary<SkillGameData, int>();

            // Field migrated from CharacterStats
            [System.NonSerialized] public PersonalityGameData m_personalityGameDataOverride = PersonalityGameData.Empty;

            // Field migrated from CharacterStats
            [System.NonSerialized] public AnimationAudioEventListGameData m_animationAudioGameDataOverride = AnimationAudioEventListGameData.Empty;

            // Field migrated from CharacterStats
            [System.NonSerialized] public CharacterProgressionTableGameData m_progressionTableOverride = CharacterProgressionTableGameData.Empty;
        }

        /// <summary>
        /// Type identifier returned by GetTypeID so the save system can tell which persistent type
        /// a record belongs to.
        /// </summary>
        public static readonly Guid TypeID = new Guid("0fa0eab6-af51-4903-b47f-fe5136203a70");
        /// <summary>
        /// Highest format the Load switch accepts; Save always writes the version 4 layout read by
        /// LoadVersion4.
        /// </summary>
        public const int SaveVersion = 4;

        /// <summary>
        /// Holds the version number passed to Load; the switch in Load uses it to pick which
        /// LoadVersionN reader runs.
        /// </summary>
        [System.NonSerialized]
        private int m_loadVersion;
        /// <summary>
        /// Not part of PersistentData and not written by Save; set by Initialize, SetCharacterRace
        /// and PostLoad from the Race enum value.
        /// </summary>
        private RaceGameData m_raceGameDataOverride;
        /// <summary>
        /// Also left out of the save; only m_backgroundOverride (the enum) is written, and PostLoad
        /// looks the data object back up from it.
        /// </summary>
        private BackgroundGameData m_backgroundGameDataOverride;

        // Bool to check if we've already determined our skills and attribute values.
        private bool m_initialized;

        // Used to save typeID, since class does not have its own GameData
        public override Guid GetTypeID()
        {
            return TypeID;
        }

        public override int GetSaveVersion()
        {
            return SaveVersion;
        }

        // Member variables migrated from CharacterStats (now proxy to m_persistentCharacterStatsMutable fields)
        private Gender m_genderOverride { get => m_persistentCharacterStatsMutable.m_genderOverride; set => m_persistentCharacterStatsMutable.m_genderOverride = value; }
        /// <summary>
        /// Each proxy forwards get and set straight to the matching PersistentData field, so
        /// methods that use the short names act on the same stored values that Save writes.
        /// </summary>
        private Race m_characterRaceOverride { get => m_persistentCharacterStatsMutable.m_characterRaceOverride; set => m_persistentCharacterStatsMutable.m_characterRaceOverride = value; }
        private Subrace m_subraceOverride { get => m_persistentCharacterStatsMutable.m_subraceOverride; set => m_persistentCharacterStatsMutable.m_subraceOverride = value; }
        private CultureGameData m_cultureOverride { get => m_persistentCharacterStatsMutable.m_cultureOverride; set => m_persistentCharacterStatsMutable.m_cultureOverride = value; }
        private Background m_backgroundOverride { get => m_persistentCharacterStatsMutable.m_backgroundOverride; set => m_persistentCharacterStatsMutable.m_backgroundOverride = value; }
        private string m_nameOverride { get => m_persistentCharacterStatsMutable.m_nameOverride; set => m_persistentCharacterStatsMutable.m_nameOverride = value; }
        private SpeakerGameData m_speakerOverride { get => m_persistentCharacterStatsMutable.m_speakerOverride; set => m_persistentCharacterStatsMutable.m_speakerOverride = value; }
        private int m_baseDexterity { get => m_persistentCharacterStatsMutable.m_baseDexterity; set => m_persistentCharacterStatsMutable.m_baseDexterity = value; }
        private int m_baseMight { get => m_persistentCharacterStatsMutable.m_baseMight; set => m_persistentCharacterStatsMutable.m_baseMight = value; }
        private int m_baseResolve { get => m_persistentCharacterStatsMutable.m_baseResolve; set => m_persistentCharacterStatsMutable.m_baseResolve = value; }
        private int m_baseIntellect { get => m_persistentCharacterStatsMutable.m_baseIntellect; set => m_persistentCharacterStatsMutable.m_baseIntellect = value; }
        private int m_basePerception { get => m_persistentCharacterStatsMutable.m_basePerception; set => m_persistentCharacterStatsMutable.m_basePerception = value; }
        private int m_baseConstitution { get => m_persistentCharacterStatsMutable.m_baseConstitution; set => m_persistentCharacterStatsMutable.m_baseConstitution = value; }
        /// <summary>
        /// The setter swaps the whole list object inside PersistentData; PreSave and the Load
        /// readers instead clear and refill the existing list.
        /// </summary>
        private List<CharacterClassLevelData> m_serializedClassLevelDatas { get => m_persistentCharacterStatsMutable.m_serializedClassLevelDatas; set => m_persistentCharacterStatsMutable.m_serializedClassLevelDatas = value; }

        // Collection migrated from CharacterStats (now proxy)
        private Dictionary<SkillGameData, int> m_skillsList { get => m_persistentCharacterStatsMutable.m_skillsList; set => m_persistentCharacterStatsMutable.m_skillsList = value; }

        // Field migrated from CharacterStats (now proxy)
        private PersonalityGameData m_personalityGameDataOverride { get => m_persistentCharacterStatsMutable.m_personalityGameDataOverride; set => m_persistentCharacterStatsMutable.m_personalityGameDataOverride = value; }

        // Field migrated from CharacterStats (now proxy)
        private AnimationAudioEventListGameData m_animationAudioGameDataOverride { get => m_persistentCharacterStatsMutable.m_animationAudioGameDataOverride; set => m_persistentCharacterStatsMutable.m_animationAudioGameDataOverride = value; }

        // Field migrated from CharacterStats (now proxy)
        private CharacterProgressionTableGameData m_progressionTableOverride { get => m_persistentCharacterStatsMutable.m_progressionTableOverride; set => m_persistentCharacterStatsMutable.m_progressionTableOverride = value; }

        // Used to save the specific class's data internally, since MonoBehaviour does not have its own GameData
        public override void Save(BinaryWriter writer)
        {
            // base.GetSaveVersion() is called non-virtually, so this writes the base class's
            // version number, not SaveVersion; each LoadVersionN reads that int first and passes
            // it to base.Load.
            PersistentUtils.WriteInt(writer, base.GetSaveVersion());
            base.Save(writer);

            // READ/WRITE ORDER CHANGED!

            PersistentUtils.WriteEnum(writer, m_persistentCharacterStatsMutable.m_genderOverride);

            // From here the write order must match LoadVersion4 field for field: gender, race,
            // subrace, culture, background, name, speaker, six attributes, class levels, skills,
            // personality, animation audio, progression table.
            PersistentUtils.WriteEnum(writer, m_persistentCharacterStatsMutable.m_characterRaceOverride);

            PersistentUtils.WriteEnum(writer, m_persistentCharacterStatsMutable.m_subraceOverride);

            // A null reference is written as Guid.Empty; the readers resolve the GUID through
            // ResourceManager and replace a null lookup with CultureGameData.Empty.
            if (m_persistentCharacterStatsMutable.m_cultureOverride != null)
            {
                PersistentUtils.WriteGuid(writer, m_persistentCharacterStatsMutable.m_cultureOverride.ID);
            }
            else
            {
                PersistentUtils.WriteGuid(writer, Guid.Empty);
            }

            PersistentUtils.WriteEnum(writer, m_persistentCharacterStatsMutable.m_backgroundOverride);

            // Name is written as-is, including an empty string; GetName treats empty as "no
            // override".
            PersistentUtils.WriteString(writer, m_persistentCharacterStatsMutable.m_nameOverride);

            if (m_persistentCharacterStatsMutable.m_speakerOverride != null)
            {
                PersistentUtils.WriteGuid(writer, m_persistentCharacterStatsMutable.m_speakerOverride.ID);
            }
            else
            {
                PersistentUtils.WriteGuid(writer, Guid.Empty);
            }

            // Attribute order is Dexterity, Might, Resolve, Intellect, Perception, Constitution,
            // which differs from the AttributeType order in SetAttributeValue; the readers use
            // this same order.
            PersistentUtils.WriteInt(writer, m_persistentCharacterStatsMutable.m_baseDexterity);
            PersistentUtils.WriteInt(writer, m_persistentCharacterStatsMutable.m_baseMight);
            PersistentUtils.WriteInt(writer, m_persistentCharacterStatsMutable.m_baseResolve);
            PersistentUtils.WriteInt(writer, m_persistentCharacterStatsMutable.m_baseIntellect);
            PersistentUtils.WriteInt(writer, m_persistentCharacterStatsMutable.m_basePerception);
            PersistentUtils.WriteInt(writer, m_persistentCharacterStatsMutable.m_baseConstitution);

            // Write out class level datas:
            PersistentUtils.WriteInt(writer, m_persistentCharacterStatsMutable.m_serializedClassLevelDatas.Count);
            // Each class-level entry is laid out as sub-version int, type GUID, then the entry's
            // own payload, so the reader can create the right subtype and pass the sub-version to
            // its Load.
            for (int i = 0; i < m_persistentCharacterStatsMutable.m_serializedClassLevelDatas.Count; i++)
            {
                PersistentUtils.WriteInt(writer, m_persistentCharacterStatsMutable.m_serializedClassLevelDatas[i].GetSaveVersion());
                PersistentUtils.WriteGuid(writer, m_persistentCharacterStatsMutable.m_serializedClassLevelDatas[i].GetTypeID());
                // Each entry is given its PreSave before being written, in the same way this
                // object's PreSave runs before this Save.
                m_persistentCharacterStatsMutable.m_serializedClassLevelDatas[i].PreSave();
                m_persistentCharacterStatsMutable.m_serializedClassLevelDatas[i].Save(writer);
            }

            // Write out skill levels:
            PersistentUtils.WriteInt(writer, m_persistentCharacterStatsMutable.m_skillsList.Count);
            // Skills are written as the count, then every key GUID, then every value, instead of
            // interleaved pairs; for example two skills give count 2, GUID A, GUID B, value A,
            // value B.
            foreach (SkillGameData key in m_skillsList.Keys)
            {
                PersistentUtils.WriteGuid(writer, key.ID);
            }

            // Values come out in the same order as the keys above because Keys and Values of an
            // unchanged Dictionary enumerate in matching order, so the reader can pair them by
            // index.
            foreach (int value in m_skillsList.Values)
            {
                PersistentUtils.WriteInt(writer, value);
            }

            // m_personalityGameDataOverride
            if (m_persistentCharacterStatsMutable.m_personalityGameDataOverride != null)
            {
                PersistentUtils.WriteGuid(writer, m_persistentCharacterStatsMutable.m_personalityGameDataOverride.ID);
            }
            else
            {
                PersistentUtils.WriteGuid(writer, Guid.Empty);
            }

            // m_animationAudioGameDataOverride
            if (m_persistentCharacterStatsMutable.m_animationAudioGameDataOverride != null)
            {
                PersistentUtils.WriteGuid(writer, m_persistentCharacterStatsMutable.m_animationAudioGameDataOverride.ID);
            }
            else
            {
                PersistentUtils.WriteGuid(writer, Guid.Empty);
            }

            // Written last; only LoadVersion4 reads it back, while LoadVersion3 and earlier stop
            // before this field.
            if (m_persistentCharacterStatsMutable.m_progressionTableOverride != null)
            {
                PersistentUtils.WriteGuid(writer, m_persistentCharacterStatsMutable.m_progressionTableOverride.ID);
            }
            else
            {
                PersistentUtils.WriteGuid(writer, Guid.Empty);
            }
        }

        /// <summary>
        /// Writes the same fields as Save as named JSON members, with a comma between each; no
        /// comma follows the last field.
        /// </summary>
        public override void SaveJson(StringBuilder writer)
        {
            // Base fields go first; no comma is written between the base output and the first
            // field here.
            base.SaveJson(writer);

            PersistentUtils.WriteJsonEnum(writer, "m_genderOverride", m_persistentCharacterStatsMutable.m_genderOverride);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonEnum(writer, "m_characterRaceOverride", m_persistentCharacterStatsMutable.m_characterRaceOverride);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonEnum(writer, "m_subraceOverride", m_persistentCharacterStatsMutable.m_subraceOverride);
            PersistentUtils.WriteJsonComma(writer);

            if (m_persistentCharacterStatsMutable.m_cultureOverride != null)
            {
                PersistentUtils.WriteJsonGuid(writer, "m_cultureOverride", m_persistentCharacterStatsMutable.m_cultureOverride.ID);
            }
            else
            {
                PersistentUtils.WriteJsonGuid(writer, "m_cultureOverride", Guid.Empty);
            }

            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonEnum(writer, "m_backgroundOverride", m_persistentCharacterStatsMutable.m_backgroundOverride);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonString(writer, "m_nameOverride", m_persistentCharacterStatsMutable.m_nameOverride);
            PersistentUtils.WriteJsonComma(writer);

            if (m_persistentCharacterStatsMutable.m_speakerOverride != null)
            {
                PersistentUtils.WriteJsonGuid(writer, "m_speakerOverride", m_persistentCharacterStatsMutable.m_speakerOverride.ID);
            }
            else
            {
                PersistentUtils.WriteJsonGuid(writer, "m_speakerOverride", Guid.Empty);
            }

            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonInt(writer, "m_baseDexterity", m_persistentCharacterStatsMutable.m_baseDexterity);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonInt(writer, "m_baseMight", m_persistentCharacterStatsMutable.m_baseMight);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonInt(writer, "m_baseResolve", m_persistentCharacterStatsMutable.m_baseResolve);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonInt(writer, "m_baseIntellect", m_persistentCharacterStatsMutable.m_baseIntellect);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonInt(writer, "m_basePerception", m_persistentCharacterStatsMutable.m_basePerception);
            PersistentUtils.WriteJsonComma(writer);
            PersistentUtils.WriteJsonInt(writer, "m_baseConstitution", m_persistentCharacterStatsMutable.m_baseConstitution);
            PersistentUtils.WriteJsonComma(writer);

            // Class-level entries become an array of objects, each wrapped around that entry's own
            // SaveJson output after its PreSave.
            PersistentUtils.WriteJsonArrayBegin(writer, "m_serializedClassLevelDatas");
            for (int i = 0; i < m_persistentCharacterStatsMutable.m_serializedClassLevelDatas.Count; i++)
            {
                // A comma goes before every entry except the first, so an empty list gives an
                // empty array.
                if (i != 0) { PersistentUtils.WriteJsonComma(writer); }
                PersistentUtils.WriteJsonObjectBegin(writer);
                m_persistentCharacterStatsMutable.m_serializedClassLevelDatas[i].PreSave();
                m_persistentCharacterStatsMutable.m_serializedClassLevelDatas[i].SaveJson(writer);
                PersistentUtils.WriteJsonObjectEnd(writer);
            }
            PersistentUtils.WriteJsonArrayEnd(writer);
            PersistentUtils.WriteJsonComma(writer);

            PersistentUtils.WriteJsonArrayBegin(writer, "m_skillsList");
            // Same leading-comma rule as the class-level array, using a flag because a Dictionary
            // key loop has no index.
            bool firstJsonObj = true;
            foreach (SkillGameData key in m_skillsList.Keys)
            {
                if (firstJsonObj) { firstJsonObj = false; }
                else { PersistentUtils.WriteJsonComma(writer); }
                // Each skill is written as its GUID with the level turned into a string, for
                // example level 3 is written as "3".
                PersistentUtils.WriteJsonKeyValuePair(writer, key.ID, m_skillsList[key].ToString());
            }
            PersistentUtils.WriteJsonArrayEnd(writer);
            PersistentUtils.WriteJsonComma(writer);

            // m_personalityGameDataOverride
            if (m_persistentCharacterStatsMutable.m_personalityGameDataOverride != null)
            {
                PersistentUtils.WriteJsonGuid(writer, "m_personalityGameDataOverride", m_persistentCharacterStatsMutable.m_personalityGameDataOverride.ID);
            }
            else
            {
                PersistentUtils.WriteJsonGuid(writer, "m_personalityGameDataOverride", Guid.Empty);
            }

            PersistentUtils.WriteJsonComma(writer);

            // m_animationAudioGameDataOverride
            if (m_persistentCharacterStatsMutable.m_animationAudioGameDataOverride != null)
            {
                PersistentUtils.WriteJsonGuid(writer, "m_animationAudioGameDataOverride", m_persistentCharacterStatsMutable.m_animationAudioGameDataOverride.ID);
            }
            else
            {
                PersistentUtils.WriteJsonGuid(writer, "m_animationAudioGameDataOverride", Guid.Empty);
            }

            PersistentUtils.WriteJsonComma(writer);

            if (m_persistentCharacterStatsMutable.m_progressionTableOverride != null)
            {
                PersistentUtils.WriteJsonGuid(writer, "m_progressionTableOverride", m_persistentCharacterStatsMutable.m_progressionTableOverride.ID);
            }
            else
            {
                PersistentUtils.WriteJsonGuid(writer, "m_progressionTableOverride", Guid.Empty);
            }
        }

        // Used to load the specific class's save data internally, since MonoBehaviour does not have its own GameData
        public override void Load(BinaryReader reader, int version)
        {
            // The version comes from the caller and selects the reader; each reader then takes a
            // second version int from the stream for the base class.
            m_loadVersion = version;
            // Each case reads a prefix of the version 4 layout: version 3 omits the progression
            // table, version 2 also omits animation audio, and version 1 also omits personality.
            switch (m_loadVersion)
            {
                case 4:
                    LoadVersion4(reader);
                    break;
                case 3:
                    LoadVersion3(reader);
                    break;
                case 2:
                    LoadVersion2(reader);
                    break;
                case 1:
                    LoadVersion1(reader);
                    break;
                default:
                    // Any value outside 1 to 4, including 0 or negative numbers, stops loading
                    // with an exception before any bytes are read.
                    throw new Exception("Invalid version number " + version + " passed into CharacterStatsMutable.");
            }
        }

        public override void LoadJson(JsonTextReader jsonReader)
        {
        }

        /// <summary>
        /// Reads the full layout written by Save, in the same order; a mismatch in order would
        /// shift every later field.
        /// </summary>
        private void LoadVersion4(BinaryReader reader)
        {
            // This int is the base class's version written by Save through base.GetSaveVersion(),
            // so base.Load parses the base block with its own format.
            int version = PersistentUtils.ReadInt(reader);
            base.Load(reader, version);

            // READ/WRITE CHANGED!

            m_persistentCharacterStatsMutable.m_genderOverride = (Gender)PersistentUtils.ReadEnum(reader, typeof(Gender));

            m_persistentCharacterStatsMutable.m_characterRaceOverride = (Race)PersistentUtils.ReadEnum(reader, typeof(Race));

            m_persistentCharacterStatsMutable.m_subraceOverride = (Subrace)PersistentUtils.ReadEnum(reader, typeof(Subrace));

            // A GUID that resolves to nothing or to another type gives null through the as-cast,
            // and the fallback turns that into the Empty object so later reads never see null
            // here.
            m_persistentCharacterStatsMutable.m_cultureOverride = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as CultureGameData;
            if (m_persistentCharacterStatsMutable.m_cultureOverride == null)
            {
                m_persistentCharacterStatsMutable.m_cultureOverride = CultureGameData.Empty;
            }

            m_persistentCharacterStatsMutable.m_backgroundOverride = (Background)PersistentUtils.ReadEnum(reader, typeof(Background));

            m_persistentCharacterStatsMutable.m_nameOverride = PersistentUtils.ReadString(reader);

            m_persistentCharacterStatsMutable.m_speakerOverride = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as SpeakerGameData;
            if (m_persistentCharacterStatsMutable.m_speakerOverride == null)
            {
                m_persistentCharacterStatsMutable.m_speakerOverride = SpeakerGameData.Empty;
            }

            m_persistentCharacterStatsMutable.m_baseDexterity = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseMight = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseResolve = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseIntellect = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_basePerception = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseConstitution = PersistentUtils.ReadInt(reader);

            // Read in class level:
            m_serializedClassLevelDatas.Clear();
            // Entry count written by Save; zero leaves the list empty and reads no entries.
            int typeIdCount = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < typeIdCount; i++)
            {
                int subVersion = PersistentUtils.ReadInt(reader);
                // Maps the saved type GUID back to a CLR type so the matching
                // CharacterClassLevelData subtype is rebuilt.
                Type t = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                // Activator.CreateInstance needs a public parameterless constructor on that type;
                // the new object then reads its own payload with the saved sub-version.
                CharacterClassLevelData classLevelData = System.Activator.CreateInstance(t) as CharacterClassLevelData;
                classLevelData.Load(reader, subVersion);
                m_persistentCharacterStatsMutable.m_serializedClassLevelDatas.Add(classLevelData);
            }

            // Read in skill levels:
            m_skillsList.Clear();
            // All skill GUIDs are read first and all values after, matching the two separate loops
            // in Save.
            int skillCount = PersistentUtils.ReadInt(reader);
            var skillGuids = new List<SkillGameData>();
            for (int i = 0; i < skillCount; i++)
            {
                skillGuids.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as SkillGameData);
                // Unknown or missing skill GUIDs become SkillGameData.Empty, so the entry is kept
                // under the Empty key instead of being dropped.
                if (skillGuids[i] == null)
                {
                    skillGuids[i] = SkillGameData.Empty;
                }
            }
            var skillValues = new List<int>();
            for (int i = 0; i < skillCount; i++)
            {
                skillValues.Add(PersistentUtils.ReadInt(reader));
            }

            // Dictionary.Add throws if two saved GUIDs resolve to the same key, for example two
            // unknown GUIDs that both fall back to SkillGameData.Empty.
            for (int i = 0; i < skillCount; i++)
            {
                m_skillsList.Add(skillGuids[i], skillValues[i]);
            }

            m_persistentCharacterStatsMutable.m_personalityGameDataOverride = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as PersonalityGameData;
            if (m_persistentCharacterStatsMutable.m_personalityGameDataOverride == null)
            {
                m_persistentCharacterStatsMutable.m_personalityGameDataOverride = PersonalityGameData.Empty;
            }

            m_persistentCharacterStatsMutable.m_animationAudioGameDataOverride = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as AnimationAudioEventListGameData;
            if (m_persistentCharacterStatsMutable.m_animationAudioGameDataOverride == null)
            {
                m_persistentCharacterStatsMutable.m_animationAudioGameDataOverride = AnimationAudioEventListGameData.Empty;
            }

            // m_progressionTableOverride
            m_persistentCharacterStatsMutable.m_progressionTableOverride = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as CharacterProgressionTableGameData;
            if (m_persistentCharacterStatsMutable.m_progressionTableOverride == null)
            {
                m_persistentCharacterStatsMutable.m_progressionTableOverride = CharacterProgressionTableGameData.Empty;
            }
        }

        /// <summary>
        /// Same as LoadVersion4 up to animation audio; the progression table is not in this format,
        /// so that field keeps whatever value it held before Load.
        /// </summary>
        private void LoadVersion3(BinaryReader reader)
        {
            int version = PersistentUtils.ReadInt(reader);
            base.Load(reader, version);

            // READ/WRITE CHANGED!

            m_persistentCharacterStatsMutable.m_genderOverride = (Gender)PersistentUtils.ReadEnum(reader, typeof(Gender));

            m_persistentCharacterStatsMutable.m_characterRaceOverride = (Race)PersistentUtils.ReadEnum(reader, typeof(Race));

            m_persistentCharacterStatsMutable.m_subraceOverride = (Subrace)PersistentUtils.ReadEnum(reader, typeof(Subrace));

            m_persistentCharacterStatsMutable.m_cultureOverride = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as CultureGameData;
            if (m_persistentCharacterStatsMutable.m_cultureOverride == null)
            {
                m_persistentCharacterStatsMutable.m_cultureOverride = CultureGameData.Empty;
            }

            m_persistentCharacterStatsMutable.m_backgroundOverride = (Background)PersistentUtils.ReadEnum(reader, typeof(Background));

            m_persistentCharacterStatsMutable.m_nameOverride = PersistentUtils.ReadString(reader);

            m_persistentCharacterStatsMutable.m_speakerOverride = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as SpeakerGameData;
            if (m_persistentCharacterStatsMutable.m_speakerOverride == null)
            {
                m_persistentCharacterStatsMutable.m_speakerOverride = SpeakerGameData.Empty;
            }

            m_persistentCharacterStatsMutable.m_baseDexterity = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseMight = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseResolve = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseIntellect = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_basePerception = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseConstitution = PersistentUtils.ReadInt(reader);

            // Read in class level:
            m_serializedClassLevelDatas.Clear();
            int typeIdCount = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < typeIdCount; i++)
            {
                int subVersion = PersistentUtils.ReadInt(reader);
                Type t = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                CharacterClassLevelData classLevelData = System.Activator.CreateInstance(t) as CharacterClassLevelData;
                classLevelData.Load(reader, subVersion);
                m_persistentCharacterStatsMutable.m_serializedClassLevelDatas.Add(classLevelData);
            }

            // Read in skill levels:
            m_skillsList.Clear();
            int skillCount = PersistentUtils.ReadInt(reader);
            var skillGuids = new List<SkillGameData>();
            for (int i = 0; i < skillCount; i++)
            {
                skillGuids.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as SkillGameData);
                if (skillGuids[i] == null)
                {
                    skillGuids[i] = SkillGameData.Empty;
                }
            }
            var skillValues = new List<int>();
            for (int i = 0; i < skillCount; i++)
            {
                skillValues.Add(PersistentUtils.ReadInt(reader));
            }

            for (int i = 0; i < skillCount; i++)
            {
                m_skillsList.Add(skillGuids[i], skillValues[i]);
            }

            m_persistentCharacterStatsMutable.m_personalityGameDataOverride = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as PersonalityGameData;
            if (m_persistentCharacterStatsMutable.m_personalityGameDataOverride == null)
            {
                m_persistentCharacterStatsMutable.m_personalityGameDataOverride = PersonalityGameData.Empty;
            }

            m_persistentCharacterStatsMutable.m_animationAudioGameDataOverride = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as AnimationAudioEventListGameData;
            if (m_persistentCharacterStatsMutable.m_animationAudioGameDataOverride == null)
            {
                m_persistentCharacterStatsMutable.m_animationAudioGameDataOverride = AnimationAudioEventListGameData.Empty;
            }
        }

        /// <summary>
        /// Reads through the personality override only; animation audio and progression table keep
        /// their values from before Load.
        /// </summary>
        private void LoadVersion2(BinaryReader reader)
        {
            int version = PersistentUtils.ReadInt(reader);
            base.Load(reader, version);

            // READ/WRITE CHANGED!

            m_persistentCharacterStatsMutable.m_genderOverride = (Gender)PersistentUtils.ReadEnum(reader, typeof(Gender));

            m_persistentCharacterStatsMutable.m_characterRaceOverride = (Race)PersistentUtils.ReadEnum(reader, typeof(Race));

            m_persistentCharacterStatsMutable.m_subraceOverride = (Subrace)PersistentUtils.ReadEnum(reader, typeof(Subrace));

            m_persistentCharacterStatsMutable.m_cultureOverride = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as CultureGameData;
            if (m_persistentCharacterStatsMutable.m_cultureOverride == null)
            {
                m_persistentCharacterStatsMutable.m_cultureOverride = CultureGameData.Empty;
            }

            m_persistentCharacterStatsMutable.m_backgroundOverride = (Background)PersistentUtils.ReadEnum(reader, typeof(Background));

            m_persistentCharacterStatsMutable.m_nameOverride = PersistentUtils.ReadString(reader);

            m_persistentCharacterStatsMutable.m_speakerOverride = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as SpeakerGameData;
            if (m_persistentCharacterStatsMutable.m_speakerOverride == null)
            {
                m_persistentCharacterStatsMutable.m_speakerOverride = SpeakerGameData.Empty;
            }

            m_persistentCharacterStatsMutable.m_baseDexterity = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseMight = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseResolve = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseIntellect = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_basePerception = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseConstitution = PersistentUtils.ReadInt(reader);

            // Read in class level:
            m_serializedClassLevelDatas.Clear();
            int typeIdCount = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < typeIdCount; i++)
            {
                int subVersion = PersistentUtils.ReadInt(reader);
                Type t = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                CharacterClassLevelData classLevelData = System.Activator.CreateInstance(t) as CharacterClassLevelData;
                classLevelData.Load(reader, subVersion);
                m_persistentCharacterStatsMutable.m_serializedClassLevelDatas.Add(classLevelData);
            }

            // Read in skill levels:
            m_skillsList.Clear();
            int skillCount = PersistentUtils.ReadInt(reader);
            var skillGuids = new List<SkillGameData>();
            for (int i = 0; i < skillCount; i++)
            {
                skillGuids.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as SkillGameData);
                if (skillGuids[i] == null)
                {
                    skillGuids[i] = SkillGameData.Empty;
                }
            }
            var skillValues = new List<int>();
            for (int i = 0; i < skillCount; i++)
            {
                skillValues.Add(PersistentUtils.ReadInt(reader));
            }

            for (int i = 0; i < skillCount; i++)
            {
                m_skillsList.Add(skillGuids[i], skillValues[i]);
            }

            m_persistentCharacterStatsMutable.m_personalityGameDataOverride = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as PersonalityGameData;
            if (m_persistentCharacterStatsMutable.m_personalityGameDataOverride == null)
            {
                m_persistentCharacterStatsMutable.m_personalityGameDataOverride = PersonalityGameData.Empty;
            }
        }

        /// <summary>
        /// Oldest format, ending after the skills block; personality, animation audio and
        /// progression table all keep their values from before Load.
        /// </summary>
        private void LoadVersion1(BinaryReader reader)
        {
            int version = PersistentUtils.ReadInt(reader);
            base.Load(reader, version);

            // READ/WRITE CHANGED!

            m_persistentCharacterStatsMutable.m_genderOverride = (Gender)PersistentUtils.ReadEnum(reader, typeof(Gender));

            m_persistentCharacterStatsMutable.m_characterRaceOverride = (Race)PersistentUtils.ReadEnum(reader, typeof(Race));

            m_persistentCharacterStatsMutable.m_subraceOverride = (Subrace)PersistentUtils.ReadEnum(reader, typeof(Subrace));

            m_persistentCharacterStatsMutable.m_cultureOverride = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as CultureGameData;
            if (m_persistentCharacterStatsMutable.m_cultureOverride == null)
            {
                m_persistentCharacterStatsMutable.m_cultureOverride = CultureGameData.Empty;
            }

            m_persistentCharacterStatsMutable.m_backgroundOverride = (Background)PersistentUtils.ReadEnum(reader, typeof(Background));

            m_persistentCharacterStatsMutable.m_nameOverride = PersistentUtils.ReadString(reader);

            m_persistentCharacterStatsMutable.m_speakerOverride = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as SpeakerGameData;
            if (m_persistentCharacterStatsMutable.m_speakerOverride == null)
            {
                m_persistentCharacterStatsMutable.m_speakerOverride = SpeakerGameData.Empty;
            }

            m_persistentCharacterStatsMutable.m_baseDexterity = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseMight = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseResolve = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseIntellect = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_basePerception = PersistentUtils.ReadInt(reader);
            m_persistentCharacterStatsMutable.m_baseConstitution = PersistentUtils.ReadInt(reader);

            // Read in class level:
            m_serializedClassLevelDatas.Clear();
            int typeIdCount = PersistentUtils.ReadInt(reader);
            for (int i = 0; i < typeIdCount; i++)
            {
                int subVersion = PersistentUtils.ReadInt(reader);
                Type t = SaveLoadManager.GetObjectTypeForIPersistentGuid(PersistentUtils.ReadGuid(reader));
                CharacterClassLevelData classLevelData = System.Activator.CreateInstance(t) as CharacterClassLevelData;
                classLevelData.Load(reader, subVersion);
                m_persistentCharacterStatsMutable.m_serializedClassLevelDatas.Add(classLevelData);
            }

            // Read in skill levels:
            m_skillsList.Clear();
            int skillCount = PersistentUtils.ReadInt(reader);
            var skillGuids = new List<SkillGameData>();
            for (int i = 0; i < skillCount; i++)
            {
                skillGuids.Add(ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as SkillGameData);
                if (skillGuids[i] == null)
                {
                    skillGuids[i] = SkillGameData.Empty;
                }
            }
            var skillValues = new List<int>();
            for (int i = 0; i < skillCount; i++)
            {
                skillValues.Add(PersistentUtils.ReadInt(reader));
            }

            for (int i = 0; i < skillCount; i++)
            {
                m_skillsList.Add(skillGuids[i], skillValues[i]);
            }
        }

        /// <summary>
        /// Each getter below calls Initialize first, so the first read of any of them seeds all
        /// stored values before returning one.
        /// </summary>
        public override Gender Gender
        {
            get
            {
                Initialize();
                return m_genderOverride;
            }
        }

        public override Race CharacterRace
        {
            get
            {
                Initialize();
                return m_characterRaceOverride;
            }
        }

        public override Subrace CharacterSubrace
        {
            get
            {
                Initialize();
                return m_subraceOverride;
            }
        }

        public override CultureGameData Culture
        {
            get
            {
                Initialize();
                return m_cultureOverride;
            }
        }

        /// <summary>
        /// Returns the data object, not the saved enum; after a load it comes from PostLoad's
        /// lookup of m_backgroundOverride.
        /// </summary>
        public override BackgroundGameData Background
        {
            get
            {
                Initialize();
                return m_backgroundGameDataOverride;
            }
        }

        /// <summary>
        /// Returns the object chosen by Initialize, SetCharacterRace or PostLoad, not one looked up
        /// from CharacterRace on each call.
        /// </summary>
        public override RaceGameData RaceData
        {
            get
            {
                Initialize();
                return m_raceGameDataOverride;
            }
        }

        public override SpeakerGameData Speaker
        {
            get
            {
                Initialize();
                return m_speakerOverride;
            }
        }

        /// <summary>
        /// These return the stored values seeded from the base getters in Initialize or changed
        /// with SetAttributeValue, not the base values themselves.
        /// </summary>
        public override int BaseDexterity
        {
            get
            {
                Initialize();
                return m_baseDexterity;
            }
        }

        public override int BaseMight
        {
            get
            {
                Initialize();
                return m_baseMight;
            }
        }

        public override int BaseResolve
        {
            get
            {
                Initialize();
                return m_baseResolve;
            }
        }

        public override int BaseIntellect
        {
            get
            {
                Initialize();
                return m_baseIntellect;
            }
        }

        public override int BasePerception
        {
            get
            {
                Initialize();
                return m_basePerception;
            }
        }

        public override int BaseConstitution
        {
            get
            {
                Initialize();
                return m_baseConstitution;
            }
        }

        public override PersonalityGameData PersonalityData
        {
            get
            {
                Initialize();
                return m_personalityGameDataOverride;
            }
        }

        public override AnimationAudioEventListGameData AnimationAudioData
        {
            get
            {
                Initialize();
                return m_animationAudioGameDataOverride;
            }
        }

        /// <summary>
        /// Set in Initialize from CharacterStatsData, and changed by SetProgressionTable or
        /// LoadVersion4.
        /// </summary>
        public override CharacterProgressionTableGameData ProgressionTable 
        { 
            get
            {
                Initialize();
                return m_progressionTableOverride;
            }
        }

        /// <summary>
        /// Runs its body once per instance; the first call overwrites culture, background,
        /// personality, progression table, attributes, skills and speaker, while gender, race and
        /// subrace keep any non-default value already stored, and the name is left alone.
        /// </summary>
        public void Initialize()
        {
            if (!m_initialized)
            {
                // The flag is set before any work because ResetAllSkills and
                // SetCharacterFoleyAudio call Initialize again; those nested calls return at once
                // instead of recursing.
                m_initialized = true;

                // OverrideStartingRace wins if set; otherwise a stored race override is used, else
                // CharacterStatsData.Race. Example: starting override None and stored None gives
                // CharacterStatsData.Race; starting override None and a stored race gives that
                // race's looked-up data.
                m_raceGameDataOverride = OverrideStartingRace == Race.None
                    ? (m_characterRaceOverride == Race.None ? CharacterStatsData.Race : CustomGameDataLookup.GetRaceGameDataObject(m_characterRaceOverride))
                    : CustomGameDataLookup.GetRaceGameDataObject(OverrideStartingRace);

                // Gender.Neuter means "no override" at both levels: a set starting gender wins,
                // else a non-Neuter stored gender, else base.Gender. Example: starting Neuter,
                // stored Female gives Female.
                m_genderOverride = OverrideStartingGender == Gender.Neuter
                    ? (m_genderOverride == Gender.Neuter ? base.Gender : m_genderOverride)
                    : OverrideStartingGender;
                // Keeps the enum in step with the chosen data object, so after this the stored
                // race matches RaceData's Type.
                m_characterRaceOverride = m_raceGameDataOverride.Type;

                // Same three-level choice as gender, with Subrace.None meaning "no override".
                m_subraceOverride = OverrideStartingSubrace == Subrace.None
                    ? (m_subraceOverride == Subrace.None ? base.CharacterSubrace : m_subraceOverride)
                    : OverrideStartingSubrace;

                // Culture, background, personality and progression table are taken from
                // CharacterStatsData with no check of earlier stored values.
                m_cultureOverride = CharacterStatsData.Culture;
                
                // Both the enum, which Save writes, and the data object, which the Background
                // getter returns, are set from the same source.
                m_backgroundOverride = CharacterStatsData.Background.Type;
                m_backgroundGameDataOverride = CharacterStatsData.Background;

                m_personalityGameDataOverride = CharacterStatsData.Personality;
                
                m_progressionTableOverride = CharacterStatsData.CharacterProgressionTable;

                // An explicit audio list in CharacterStatsData wins; with an empty ID the
                // race-based foley list is used instead.
                if (CharacterStatsData.AnimationAudioEventListID != System.Guid.Empty)
                {
                    m_animationAudioGameDataOverride = CharacterStatsData.AnimationAudioEventList;
                }
                else
                {
                    // Uses CharacterStatsData's race, not the race chosen above, so a starting
                    // race override does not change which foley list is picked here.
                    SetCharacterFoleyAudio(CharacterStatsData.Race.Type);
                }                

                // Attributes are copied from the base getters once; after this, only
                // SetAttributeValue or a load changes them.
                m_baseDexterity = base.BaseDexterity;
                m_baseMight = base.BaseMight;
                m_baseResolve = base.BaseResolve;
                m_baseIntellect = base.BaseIntellect;
                m_basePerception = base.BasePerception;
                m_baseConstitution = base.BaseConstitution;

                // Fills the skill dictionary with base levels for every known skill; this works
                // during setup because m_initialized is already true.
                ResetAllSkills();
                // Speaker priority: the direct data override, then the data behind the reference
                // override, then CharacterStatsData.Speaker.
                if (!DataObject.IsNullOrEmpty(OverrideStartingSpeakerData))
                {
                    m_speakerOverride = OverrideStartingSpeakerData;
                }
                else if (!DataReference.IsNullOrEmpty(OverrideStartingSpeaker))
                {
                    m_speakerOverride = OverrideStartingSpeaker.Data;
                }
                else
                {
                    m_speakerOverride = CharacterStatsData.Speaker;
                }
            }
        }

        /// <summary>
        /// Base defaults are set up first so that the base getters read by Initialize return them.
        /// </summary>
        protected override void InitializeDefaultValues()
        {
            base.InitializeDefaultValues();
            Initialize();
        }

        // This gets the name but overwrites gender. All sorts of things need this except simple object setup.
        public override string GetName(Gender gender)
        {
            Initialize();
            // A non-empty name override is returned whatever gender is asked for; only a null or
            // empty override falls back to the gender-aware base name.
            if (!string.IsNullOrEmpty(m_nameOverride))
            {
                return m_nameOverride;
            }
            return base.GetName(gender);
        }

        /// <summary>
        /// Passing null or an empty string clears the override in effect, since GetName then falls
        /// back to the base name.
        /// </summary>
        public void SetName(string nameOverride)
        {
            Initialize();
            m_nameOverride = nameOverride;
        }

        // This just sets the protected gender variable on the CharacterStatsMutable.
        public void SetGender(Gender newGender)
        {
            Initialize();
            m_genderOverride = newGender;
        }

        /// <summary>
        /// Keeps enum, data object and foley audio together; SetCharacterSubrace is separate, so
        /// the subrace is not checked against the new race.
        /// </summary>
        public void SetCharacterRace(Race newRace)
        {
            Initialize();
            m_characterRaceOverride = newRace;
            m_raceGameDataOverride = CustomGameDataLookup.GetRaceGameDataObject(newRace);
            SetCharacterFoleyAudio(newRace);
        }

        /// <summary>
        /// The race enum's integer value indexes the racial audio table in the audio manager's
        /// settings.
        /// </summary>
        public void SetCharacterFoleyAudio(Race newRace)
        {
            Initialize();
            // Races past the end of the table leave the current audio list unchanged.
            if (SingletonBehavior<GameAudioManager>.Instance.settingsData.FoleySettingsAudioComponent.RacialAnimationAudioData.Length > (int)newRace)
            {
                var animationData = SingletonBehavior<GameAudioManager>.Instance.settingsData.FoleySettingsAudioComponent.RacialAnimationAudioData[(int)newRace].AudioEventList;
                // An empty table entry also leaves the current list unchanged.
                if (!DataObject.IsNullOrEmpty(animationData))
                {
                    m_animationAudioGameDataOverride = animationData;

                    // The AnimationAudioPlayer on this object, if any, is reinitialized so it
                    // picks up the new list.
                    var animationPlayer = GetComponent<AnimationAudioPlayer>();
                    if (animationPlayer != null)
                    {
                        animationPlayer.Reinitialize();
                    }
                }
            }
        }

        public void SetCharacterSubrace(Subrace newSubrace)
        {
            Initialize();
            m_subraceOverride = newSubrace;
        }

        public void SetCulture(CultureGameData newCulture)
        {
            Initialize();
            m_cultureOverride = newCulture;
        }

        /// <summary>
        /// Stores both forms: the enum that Save writes and the data object that the Background
        /// getter returns.
        /// </summary>
        public void SetBackground(BackgroundGameData newBackground)
        {
            Initialize();
            m_backgroundOverride = newBackground.Type;
            m_backgroundGameDataOverride = newBackground;
        }

        /// <summary>
        /// The indexer adds the skill if missing and replaces its level if present.
        /// </summary>
        public void SetSkill(SkillGameData skill, int value)
        {
            Initialize();
            m_skillsList[skill] = value;
        }

        /// <summary>
        /// Adds a delta to a skill's level; a skill not yet in the dictionary starts from 0.
        /// Example: absent skill plus 2 gives 2; level 3 plus -1 gives 2.
        /// </summary>
        public void AddToSkill(SkillGameData skill, int value)
        {
            Initialize();
            if (skill == null)
                throw new System.ArgumentNullException("skill");

            // Empty skills are ignored, so no Empty key is created by this method.
            if (skill.IsEmpty())
                return;

            int oldValue;
            // TryGetValue leaves oldValue as 0 when the key is missing, which gives the
            // start-from-zero behaviour.
            m_skillsList.TryGetValue(skill, out oldValue);
            m_skillsList[skill] = oldValue + value;
        }

        /// <summary>
        /// Sets one stored base attribute; the matching Base getter returns it from then on.
        /// </summary>
        public void SetAttributeValue(Game.GameData.AttributeType attribute, int value)
        {
            Initialize();
            switch (attribute)
            {
                case Game.GameData.AttributeType.Dexterity:
                    m_baseDexterity = value;
                    break;
                case Game.GameData.AttributeType.Intellect:
                    m_baseIntellect = value;
                    break;
                case Game.GameData.AttributeType.Constitution:
                    m_baseConstitution = value;
                    break;
                case Game.GameData.AttributeType.Might:
                    m_baseMight = value;
                    break;
                case Game.GameData.AttributeType.Perception:
                    m_basePerception = value;
                    break;
                case Game.GameData.AttributeType.Resolve:
                    m_baseResolve = value;
                    break;
                // Attribute types other than these six are ignored without error.
                default:
                    break;
            }
        }

        /// <summary>
        /// Keeps the conversation manager's active-speaker cache in step with the speaker change
        /// for this game object.
        /// </summary>
        public void SetSpeaker(SpeakerGameData speaker)
        {
            Initialize();
            // Must run before the assignment, so that the old speaker's ID is removed; the Speaker
            // getter reads m_speakerOverride.
            ConversationManager.RemoveObjectFromActiveSpeakerGuidCache(Speaker.ID, gameObject);
            m_speakerOverride = speaker;
            ConversationManager.AddObjectToActiveSpeakerGuidCache(Speaker.ID, gameObject);
        }

        public void SetPersonality(PersonalityGameData personality)
        {
            Initialize();
            m_personalityGameDataOverride = personality;
        }

        /// <summary>
        /// Resets each skill the lookup returns to its base level; keys not in that list stay in
        /// the dictionary unchanged.
        /// </summary>
        public void ResetAllSkills()
        {
            Initialize();
            IList<SkillGameData> allSkills = CustomGameDataLookup.GetAllSkills();
            for (int index = 0; index < allSkills.Count; ++index)
            {
                SkillGameData skill = allSkills[index];
                // Calls the base method directly, because this class's override would return the
                // stored level and leave it unchanged.
                int baseSkillLevel = base.GetBaseSkillLevel(skill, null);
                m_skillsList[skill] = baseSkillLevel;
            }
        }

        // Called when we request skill levels in the base class's save game contents.
        public override int GetBaseSkillLevel(SkillGameData skill, StatBreakdown breakdown = null)
        {
            Initialize();
            int skillLevel;

            // A stored level wins and is passed through StatBreakdown.SetBaseValue with the given
            // breakdown, whose return value is the result.
            if (m_skillsList.TryGetValue(skill, out skillLevel))
            {
                return StatBreakdown.SetBaseValue(breakdown, skillLevel);
            }

            // Skills with no stored entry fall back to the base class's level.
            return base.GetBaseSkillLevel(skill, breakdown);
        }

        /// <summary>
        /// Empty override: calling it on this type runs none of the base class's handling.
        /// </summary>
        public override void HandleLoadGameProgression()
        {
        }

        public void SetProgressionTable(CharacterProgressionTableGameData progressionTable)
        {
            Initialize();
            m_progressionTableOverride = progressionTable;
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made by the caller change the stored
        /// skills and what Save writes.
        /// </summary>
        public Dictionary<SkillGameData, int> GetSkillData()
        {
            Initialize();
            return m_skillsList;
        }

        /// <summary>
        /// Must run before Save so that the class-level list Save writes matches the base class's
        /// current data.
        /// </summary>
        public override void PreSave()
        {
            base.PreSave();
            m_serializedClassLevelDatas.Clear();
            // Clear then AddRange replaces the list contents, so repeated PreSave calls do not add
            // duplicates.
            m_serializedClassLevelDatas.AddRange(m_allClassLevelData.Values);
        }

        /// <summary>
        /// Runs after Load: it rebuilds what Save does not write directly, namely the base class's
        /// class-level data and the race and background data objects.
        /// </summary>
        public override void PostLoad()
        {
            // Base class-level data is cleared first, then each loaded entry is replayed through
            // SetClassData with its class, subclass and level.
            ClearClassLevelData();
            for (int i = 0; i < m_serializedClassLevelDatas.Count; i++)
            {
                SetClassData(m_serializedClassLevelDatas[i].CharacterClass, m_serializedClassLevelDatas[i].CharacterSubClass, m_serializedClassLevelDatas[i].GetClassLevel());
            }
            // Same race choice as Initialize, so a starting race override still wins over the
            // loaded race enum.
            m_raceGameDataOverride = OverrideStartingRace == Race.None
                    ? (m_characterRaceOverride == Race.None ? CharacterStatsData.Race : CustomGameDataLookup.GetRaceGameDataObject(m_characterRaceOverride))
                    : CustomGameDataLookup.GetRaceGameDataObject(OverrideStartingRace);
            // The background data object is looked up from the loaded enum, since only the enum is
            // in the save.
            m_backgroundGameDataOverride = CustomGameDataLookup.GetBackgroundGameDataObject(m_backgroundOverride);
            // Base PostLoad runs last, after this class's values are restored.
            base.PostLoad();
        }
    }
}

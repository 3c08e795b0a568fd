/*
 * Points at one CharacterStatsGameData record by ID and resolves it through ResourceManager on
 * first access, caching the result in a field that is not serialized. Data is the single path for
 * both the typed forwarding properties and GetGameDataObject, so whichever is read first triggers
 * AssignReference. Once cached, the record is returned without another lookup until
 * AssignReference runs again.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Reference to a CharacterStatsGameData record by ID; a missing record resolves to CharacterStatsGameData.Empty.
    /// </summary>
    [Serializable]
    public class CharacterStatsGameDataReference : GameDataReference
    {
        /// <summary>
        /// The only accepted data type, built from CharacterStatsGameData.DataTypeID when the class
        /// is first used. GetDataTypes returns this same array each time.
        /// </summary>
        private static Guid[] s_dataTypeIDs = { new Guid(CharacterStatsGameData.DataTypeID) };

        /// <summary>
        /// Not serialized, so after deserialization it is null and the next read of Data resolves
        /// the ID again.
        /// </summary>
        [NonSerialized]
        private CharacterStatsGameData m_data;

        public CharacterStatsGameDataReference()
        {
        }

        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        protected override GameDataObject GetGameDataObject()
        {
            return Data;
        }

        public CharacterStatsGameData Data
        {
            get
            {
                // After a first resolve m_data is set, because a miss stores
                // CharacterStatsGameData.Empty, so later reads skip the lookup.
                if (m_data != null)
                {
                    return m_data;
                }

                // AssignReference fills m_data, which is then returned.
                AssignReference();
                return m_data;
            }
        }

        public int DisplayName { get { return Data.DisplayName; } }
        public Gender Gender { get { return Data.Gender; } }
        public RaceGameData Race { get { return Data.Race; } }
        public SubraceGameData Subrace { get { return Data.Subrace; } }
        public CultureGameData Culture { get { return Data.Culture; } }
        public CharacterProgressionTableGameData CharacterProgressionTable { get { return Data.CharacterProgressionTable; } }
        public SpeakerGameData Speaker { get { return Data.Speaker; } }
        public Guid SpeakerID { get { return Data.SpeakerID; } }
        public CreatureTypeGameData CreatureTypeGD { get { return Data.CreatureTypeGD; } }
        public BestiaryEntryGameData BestiaryEntry { get { return Data.BestiaryEntry; } }
        public BackgroundGameData Background { get { return Data.Background; } }
        public List<KeywordGameData> Keywords { get { return Data.Keywords; } }
        public int BaseMight { get { return Data.BaseMight; } }
        public int BaseConstitution { get { return Data.BaseConstitution; } }
        public int BaseDexterity { get { return Data.BaseDexterity; } }
        public int BasePerception { get { return Data.BasePerception; } }
        public int BaseIntellect { get { return Data.BaseIntellect; } }
        public int BaseResolve { get { return Data.BaseResolve; } }
        public SkillValue[] SkillsList { get { return Data.SkillsList; } }
        public bool ImmuneToEngagement { get { return Data.ImmuneToEngagement; } }
        public bool ImmuneToAttacks { get { return Data.ImmuneToAttacks; } }
        public StealthDetectionGameData StealthDetection { get { return Data.StealthDetection; } }
        public int StartingMaxEngageableEnemyCount { get { return Data.StartingMaxEngageableEnemyCount; } }
        public float StartingAttackSpeedMultiplier { get { return Data.StartingAttackSpeedMultiplier; } }
        public PersonalityGameData Personality { get { return Data.Personality; } }
        public AnimationAudioEventListGameData AnimationAudioEventList { get { return Data.AnimationAudioEventList; } }
        public Guid AnimationAudioEventListID { get { return Data.AnimationAudioEventListID; } }

        /// <summary>
        /// On a miss Empty is used; clearing the ID only in play keeps editor links intact.
        /// </summary>
        public override void AssignReference()
        {
            // The base behaviour runs first. The as cast then makes a record of another type count
            // as a miss.
            base.AssignReference();

            m_data = ResourceManager.GetGameDataObject(ID) as CharacterStatsGameData;
            if (m_data == null)
            {
                m_data = CharacterStatsGameData.Empty;

                if (UnityEngine.Application.isPlaying)
                {
                    // At run time, a miss also clears ID to Guid.Empty, so later reads of ID show
                    // no link. In the editor the stored ID is left as it was.
                    ID = Guid.Empty;
                }
            }
        }
    }
}

/*
 * Points at an audio settings record by ID and resolves it lazily. The first read of Data calls
 * AssignReference, which asks ResourceManager for the record and caches it, or caches
 * AudioManagerSettingsGameData.Empty if nothing of that type comes back. The getters at the end
 * read through Data, so they resolve the reference on first use as well.
 */
using System;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Reference to the audio settings record that the audio managers hold; a missing record
    /// resolves to AudioManagerSettingsGameData.Empty.
    /// </summary>
    [Serializable]
    public class AudioManagerSettingsGameDataReference : GameDataReference
    {
        private static Guid[] s_dataTypeIDs = { new Guid(AudioManagerSettingsGameData.DataTypeID) };

        /// <summary>
        /// Not serialized, so after loading the cache is null and the next read of Data looks the
        /// ID up again.
        /// </summary>
        [NonSerialized]
        private AudioManagerSettingsGameData m_data;

        public AudioManagerSettingsGameDataReference()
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

        public AudioManagerSettingsGameData Data
        {
            get
            {
                // Empty is non-null, so once a miss has been cached, later reads return it without
                // a new lookup.
                if (m_data != null)
                {
                    return m_data;
                }

                AssignReference();
                return m_data;
            }
        }

        /// <summary>
        /// On a miss Empty is used; clearing the ID only in play keeps editor links intact.
        /// </summary>
        public override void AssignReference()
        {
            base.AssignReference();

            m_data = ResourceManager.GetGameDataObject(ID) as AudioManagerSettingsGameData;
            if (m_data == null)
            {
                m_data = AudioManagerSettingsGameData.Empty;

                if (UnityEngine.Application.isPlaying)
                {
                    ID = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// These forward through Data. On a missing record they return Empty's components and null
        /// music strings.
        /// </summary>
        public AbilityAudioComponent AbilityAudioComponent { get { return Data.AbilityAudioComponent; } }
        public FoleySettingsAudioComponent FoleySettingsAudioComponent { get { return Data.FoleySettingsAudioComponent; } }
        public StatusEffectsAudioComponent StatusEffectsAudioComponent { get { return Data.StatusEffectsAudioComponent; } }
        public string GlobalMusicEvent { get { return Data.GlobalMusicEvent; } }
        public string GlobalMusicStateGroup { get { return Data.GlobalMusicStateGroup; } }
    }
}

/*
 * Resolves a serialized GUID to animation audio event list data and exposes five of its
 * components. These are a general audio event list plus footstep, foley, animation AI and
 * animation audio components. Each component property checks the cached m_data and calls
 * AssignReference only when it is null. AssignReference always leaves m_data set, to the found
 * object or to AnimationAudioEventListGameData.Empty. The four event arrays at the end each read
 * through one of those component properties, so any of them can trigger the lookup.
 */
using System;
using Onyx;

namespace Game.GameData
{
    [Serializable]
    public class AnimationAudioEventListGameDataReference : GameDataReference
    {
        private static Guid[] s_dataTypeIDs = { new Guid( "9e74331c-8a48-4e59-a08c-518c36ecca6f" ) };

        private AnimationAudioEventListGameData m_data;

        public AnimationAudioEventListGameDataReference()
        {}

        public override Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        protected override GameDataObject GetGameDataObject()
        {
            return Data;
        }

        public AnimationAudioEventListGameData Data
        {
            get
            {
                if ( m_data != null )
                {
                    return m_data;
                }

                AssignReference();
                return m_data;
            }
        }

        public override void AssignReference()
        {
            base.AssignReference();

            // The as cast turns a missing object and a wrongly typed object alike into null, and
            // both fall back to Empty.
            m_data = ResourceManager.GetGameDataObject( ID ) as AnimationAudioEventListGameData;
            if ( m_data == null )
            {
                m_data = AnimationAudioEventListGameData.Empty;

                // Only during play is the ID cleared; editor use keeps the stored ID.
                if ( UnityEngine.Application.isPlaying )
                {
                    ID = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// AudioEventListComponent is only passed through; none of the event arrays below read from
        /// it.
        /// </summary>
        public AudioEventListComponent AudioEventListComponent { get {
            if ( m_data != null ) { return m_data.AudioEventListComponent; }
            AssignReference();
            return m_data.AudioEventListComponent; } }
        public FootstepAudioComponent FootstepAudioComponent { get {
            if ( m_data != null ) { return m_data.FootstepAudioComponent; }
            AssignReference();
            return m_data.FootstepAudioComponent; } }
        public FoleyAudioComponent FoleyAudioComponent { get {
            if ( m_data != null ) { return m_data.FoleyAudioComponent; }
            AssignReference();
            return m_data.FoleyAudioComponent; } }
        public AnimationAIAudioComponent AnimationAIAudioComponent { get {
            if ( m_data != null ) { return m_data.AnimationAIAudioComponent; }
            AssignReference();
            return m_data.AnimationAIAudioComponent; } }
        public AnimationAudioComponent AnimationAudioComponent { get {
            if ( m_data != null ) { return m_data.AnimationAudioComponent; }
            AssignReference();
            return m_data.AnimationAudioComponent; } }

        /// <summary>
        /// Each array maps one-to-one to a component: footstep, foley, animation AI and animation
        /// audio.
        /// </summary>
        public FootstepAudioItem[] FootstepAudioEvents => this.FootstepAudioComponent.FootstepAudioEvents; 
        public FoleyAudioItem[] FoleyAudioEvents => this.FoleyAudioComponent.FoleyAudioEvents; 
        public AnimationAIAudioItem[] AnimationAIAudioEvents => this.AnimationAIAudioComponent.AnimationAIAudioEvents; 
        public AnimationAudioItem[] AnimationAudioEvents => this.AnimationAudioComponent.AnimationAudioEvents; 
  }
}

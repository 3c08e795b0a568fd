using OEIFormats.FlowCharts;
using UnityEngine;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// Wrapper to store references to glossary category game data objects
    /// </summary>
    [System.Serializable]
    public class GlossaryCategoryGameDataReference : GameDataReference
    {
        private GlossaryCategoryGameData m_data;

        /// <summary>
        /// Shared by all instances and handed out directly by GetDataTypes, so callers should not
        /// modify it.
        /// </summary>
        private static System.Guid[] s_dataTypeIDs = new System.Guid[1] { new System.Guid("a6a583c5-91f7-4728-8357-294ceb11c565") };
        public GlossaryCategoryGameDataReference() : base()
        {
        }

        public override System.Guid[] GetDataTypes()
        {
            return s_dataTypeIDs;
        }

        /// <summary>
        /// Get the game data object associated with this reference.
        /// </summary>
        protected override GameDataObject GetGameDataObject()
        {
            return Data;
        }

        public GlossaryCategoryGameData Data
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

            // A missing ID and an object of another type both yield null here and use the Empty
            // fallback.
            m_data = ResourceManager.GetGameDataObject(ID) as GlossaryCategoryGameData;

            // if we couldn't find a data object based on our ID, use the empty data obj
            if (m_data == null)
            {
                m_data = GlossaryCategoryGameData.Empty;

                // if we're in the editor and the object wasn't found, set ID to
                // empty guid so we get a consistent experience in the editor
                if (Application.isPlaying)
                {
                    // Only at play time is the ID reset, so later AssignReference calls look up
                    // Guid.Empty. In edit mode the ID is left untouched.
                    ID = System.Guid.Empty;
                }
            }
        }

        #region Convience Accessors
        /// <summary>
        /// The first access on an unresolved reference performs the lookup. The accessors below
        /// depend on this.
        /// </summary>
        public GlossaryCategoryComponent GlossaryCategoryComponent
        {
            get
            {
                // if our data is valid, use it
                // otherwise assign a new reference
                if (m_data != null)
                {
                    return m_data.GlossaryCategoryComponent;
                }

                AssignReference();
                return m_data.GlossaryCategoryComponent;
            }
        }

        /// <summary>
        /// This is an integer value, not text. The readable name comes from GetDisplayName,
        /// optionally gender-specific.
        /// </summary>
        public int DisplayName { get { return GlossaryCategoryComponent.DisplayName; } }
        public string GetDisplayName() { return GlossaryCategoryComponent.GetDisplayName(); }
        public string GetDisplayName(Gender gender) { return GlossaryCategoryComponent.GetDisplayName(gender); }
        public int SortOrder { get { return GlossaryCategoryComponent.SortOrder; } }
        #endregion
    }
}
